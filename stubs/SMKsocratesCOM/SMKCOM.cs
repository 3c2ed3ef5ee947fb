// Stand-in for SMKCOM.LOG (the maker's SMKsocratesCOM.dll): sends an error log line to the maker's server.
// Plain stand-in: the line is kept in SocratesServer.Logs; nothing is sent over the network.
namespace SMKCOM
{
    public static class LOG
    {
        public static void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag, bool asynchronous)
        {
            SMKsocratesCOMDLL.SocratesServer.Log(string.Join(";", serialNumber, hwid, title, message, timeStamp, tag));
        }
    }
}
