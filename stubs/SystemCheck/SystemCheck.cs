// Stand-in for SystemCheckDLL (the maker's licence check of the installation: SystemCheck.Authorize and its
// authStruct answer). A plain licence check that ALWAYS refuses: Authorize answers result 2 (not authorized;
// 0 would be authorized) with a message saying that this machine has no licence. No argument, setting, date
// or environment variable changes that, and it makes no key.
namespace SystemCheckDLL
{
    public struct authStruct
    {
        public int result;
        public string message;
    }

    public class SystemCheck
    {
        public authStruct Authorize(int model, int memorySize)
        {
            return new authStruct
            {
                result = 2,
                message = "This machine has no licence for product model " + model + ": it is not authorized to run the simulator."
            };
        }
    }
}
