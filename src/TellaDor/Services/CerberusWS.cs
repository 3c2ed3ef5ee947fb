/*
 * Shared base for the WS transactions that call the Cerberus library. It fixes the WS settings
 * that every Cerberus call shares: always enabled, run in a thread, no fake request or response
 * keys, empty summaries, and errors looked up in error group 32 with offset 3200. Subclasses such
 * as CheckSimWS supply the request text, the library call and the response parsing, and may
 * override IsError.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// A call to the Cerberus registration library as a web-service transaction: it runs in a thread, is never
    /// skipped, and its errors are resolved in the Cerberus group (32).
    /// </summary>
    public abstract class CerberusWS : WS
    {
        private const int CERBERUS_ERROR_GROUP = 32;

        protected readonly ICerberus cerberus;
        private readonly ErrorResolver errorresolver;

        protected CerberusWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
        {
            this.cerberus = cerberus;
            this.errorresolver = errorresolver;
            Configuration = configuration;
        }

        #region WS
        protected override void Init()
        {
            //No need to initialize
        }

        protected override bool IsEnabled()
        {
            //Always enabled: the Cerberus call is never skipped
            return true;
        }

        public override bool IsError(int errorCode)
        {
            // Any code the library does not accept through isOKNoActive counts as an error;
            // CheckSimWS narrows this by using isOK instead.
            return !cerberus.isOKNoActive(errorCode);
        }

        protected override void GetError(int internalErrorCode,
                                         string internalErrorMessage,
                                         out string groupErrorCode,
                                         out string errorCode,
                                         out string errorMessage,
                                         out bool hasToInterrupt)
        {
            // The resolver turns the library's code and message into a group code, the code and
            // message to show, and whether execution must stop.
            ErrorDescriptor error = errorresolver.GetErrorDescriptor(CERBERUS_ERROR_GROUP, internalErrorCode, internalErrorMessage);
            groupErrorCode = error.GroupCode.ToString();
            errorCode = error.ErrorCode;
            errorMessage = error.ErrorMessage;
            hasToInterrupt = error.MustInterrupExecution;
        }

        protected override string GetFakeRequestKey() { return string.Empty; }
        protected override string GetFakeResponseKey() { return string.Empty; }

        /// <summary>
        /// Placeholder request for calls that send no data; subclasses with a real request override
        /// it.
        /// </summary>
        protected override string WriteRequest() { return "<Empty/>"; }

        protected override bool CallInThread() { return true; }

        protected override string RequestSummary() { return string.Empty; }

        protected override string ResponseSummary() { return string.Empty; }

        protected override int ErrorOffset() { return 3200; }
        #endregion
    }
}
