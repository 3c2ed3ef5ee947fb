/*
 * Asks the Cerberus interface for this machine's hardware id, ignoring the request text it is
 * given. The reply is wrapped in a WSResult whose status comes from parsing the response and whose
 * message comes from a separate HWID return-message call.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// Cerberus GetHWID call: reads the hardware id of this simulator (GET_HWID_RESPONSE)
    /// </summary>
    public class GetHWIDWS : CerberusWS
    {
        public GetHWIDWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
            : base(cerberus, errorresolver, configuration)
        {
        }

        protected override string Request(string request) { return cerberus.GetHWID(); }

        protected override WSResult ReadResponse(string response)
        {
            return new WSResult(cerberus.ReadGetHWIDResponse(response), cerberus.GetReturnMessagefromHWID(), this);
        }
    }
}
