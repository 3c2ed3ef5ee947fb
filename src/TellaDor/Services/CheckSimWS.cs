using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// Cerberus CheckSim call: asks whether this simulator is registered and allowed to run (CHECK_SIM_RESPONSE).
    /// A response is OK only with an OK return code and ACTIVE
    /// </summary>
    public class CheckSimWS : CerberusWS
    {
        public CheckSimWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
            : base(cerberus, errorresolver, configuration)
        {
        }

        public override bool IsError(int errorCode)
        {
            return !cerberus.isOK(errorCode);
        }

        protected override string WriteRequest() { return cerberus.WriteCheckSimRequest(); }

        protected override string Request(string request) { return cerberus.CheckSim(request); }

        protected override WSResult ReadResponse(string response)
        {
            return new WSResult(cerberus.ReadCheckSimResponse(response), cerberus.GetReturnMessagefromCHECKSIM(), this);
        }
    }
}
