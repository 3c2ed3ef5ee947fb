/*
 * Pool that hands out objects by id and takes them back.
 */
namespace TellaDor.Services
{
    public interface IAbstractEntityPool<T>
    {
        T GetObject(string id);
        void ReleaseObject(T obj);
    }
}
