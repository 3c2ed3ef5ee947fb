/*
 * Asks the Cerberus interface for this simulator's serial number, ignoring the request text it
 * receives. The reply is wrapped in a WSResult whose status comes from parsing the response and
 * whose message comes from a separate serial-number return-message call.
 */
using TellaDor.Configuration;
using TellaDor.Exceptions;

namespace TellaDor.Services.Simfleet
{
    /// <summary>
    /// Cerberus GetSerialNumber call: reads the serial number of this simulator (GET_SERIAL_NUMBER_RESPONSE)
    /// </summary>
    public class GetSerialNumberWS : CerberusWS
    {
        public GetSerialNumberWS(ICerberus cerberus, ErrorResolver errorresolver, IConfiguration configuration)
            : base(cerberus, errorresolver, configuration)
        {
        }

        protected override string Request(string request) { return cerberus.GetSerial(); }

        protected override WSResult ReadResponse(string response)
        {
            return new WSResult(cerberus.ReadGetSerialNumberResponse(response), cerberus.GetReturnMessagefromSerialNumber(), this);
        }
    }
}
