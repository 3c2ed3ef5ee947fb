// Stand-in for SMKsocratesCOMDLL.socratesSOAP (the maker's SMKsocratesCOM.dll): the SOAP client of the
// PRO/Socrates training server. Plain stand-in: it connects nowhere; SocratesServer, a server in process,
// answers each request, and the answer is handed back at once (returned, or passed to the callback before
// sendSOAPMessage returns).
namespace SMKsocratesCOMDLL
{
    public delegate void SocratesRequestCompleted(string response);

    public class socratesSOAP
    {
        public string sendSOAPMessage(string request)
        {
            return SocratesServer.Answer(request);
        }

        public void sendSOAPMessage(string request, SocratesRequestCompleted completed)
        {
            var response = SocratesServer.Answer(request);
            if (completed != null)
            {
                completed(response);
            }
        }
    }
}
