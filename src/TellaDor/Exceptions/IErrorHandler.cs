/*
 * Reports an error by group, code and message through a single call.
 */
using TellaDor.Services;

namespace TellaDor.Exceptions
{
    public interface IErrorHandler
    {
        void RaiseError(int errGroup, int errCode, string exceptionMessage);
    }
}
