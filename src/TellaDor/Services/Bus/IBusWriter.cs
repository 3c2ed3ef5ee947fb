/*
 * Declares a bus writer with a Write operation and Dispose.
 */
namespace TellaDor.Services.Bus
{
    public interface IBusWriter
    {
        void Write();
        void Dispose();
    }
}
