using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// Cerberus CheckSim call: asks whether this simulator is registered and allowed to run (CHECK_SIM_RESPONSE).
    /// A response is OK only with an OK return code and ACTIVE
    /// </summary>
    public class CheckSimWS : WS
    {
        private const int CERBERUS_ERROR_GROUP = 32;

        private readonly ICerberus cerberus;
        private readonly ErrorResolver errorresolver;

        public CheckSimWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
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
            return !cerberus.isOK(errorCode);
        }

        protected override void GetError(int internalErrorCode,
                                         string internalErrorMessage,
                                         out string groupErrorCode,
                                         out string errorCode,
                                         out string errorMessage,
                                         out bool hasToInterrupt)
        {
            ErrorDescriptor error = errorresolver.GetErrorDescriptor(CERBERUS_ERROR_GROUP, internalErrorCode, internalErrorMessage);
            groupErrorCode = error.GroupCode.ToString();
            errorCode = error.ErrorCode;
            errorMessage = error.ErrorMessage;
            hasToInterrupt = error.MustInterrupExecution;
        }

        protected override string GetFakeRequestKey() { return string.Empty; }
        protected override string GetFakeResponseKey() { return string.Empty; }

        protected override string WriteRequest() { return cerberus.WriteCheckSimRequest(); }

        protected override bool CallInThread() { return true; }

        protected override string Request(string request) { return cerberus.CheckSim(request); }

        protected override WSResult ReadResponse(string response)
        {
            return new WSResult(cerberus.ReadCheckSimResponse(response), cerberus.GetReturnMessagefromCHECKSIM(), this);
        }

        protected override string RequestSummary() { return string.Empty; }

        protected override string ResponseSummary() { return string.Empty; }

        protected override int ErrorOffset() { return 3200; }
        #endregion
    }
}
