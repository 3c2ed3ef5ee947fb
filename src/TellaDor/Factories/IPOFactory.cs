/*
 * Creates an object of generic type T from a string naming its type.
 */
namespace TellaDor.Factories
{
    public interface IPOFactory
    {
        T Instantiate<T>(string type);

    }
}
