// Stand-in for SMKCerberusSRA.Net.Cerberus (the maker's registration and licence check: checkSim, getHWID,
// getSerialNumber). A plain licence check that ALWAYS refuses: each call answers its *_RESPONSE with
// RETURN_CODE 2 (a refusal: the callers accept only 0 and 1) and a RETURN_MESSAGE saying that this machine is
// not registered and has no licence; CHECK_SIM_RESPONSE also says ACTIVE false and UPDATE false. It gives no
// hardware id, serial number or licence key, and no request, setting, date or environment variable changes that.
namespace SMKCerberusSRA.Net
{
    public class Cerberus
    {
        private const string Refusal = "<RETURN_CODE>2</RETURN_CODE><RETURN_MESSAGE>This machine is not registered: it has no licence to run the simulator.</RETURN_MESSAGE>";

        public string checkSim(string request)
        {
            return "<CHECK_SIM_RESPONSE>" + Refusal + "<ACTIVE>false</ACTIVE><UPDATE>false</UPDATE></CHECK_SIM_RESPONSE>";
        }

        public string getHWID()
        {
            return "<GET_HWID_RESPONSE>" + Refusal + "</GET_HWID_RESPONSE>";
        }

        public string getSerialNumber()
        {
            return "<GET_SERIAL_NUMBER_RESPONSE>" + Refusal + "</GET_SERIAL_NUMBER_RESPONSE>";
        }
    }
}
