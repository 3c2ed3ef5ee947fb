// Stand-in for ProSimuladorDLL.proSimSOAP (the maker's ProSimuladorDLL): the SOAP client of the PRO training
// server. Plain stand-in: it connects nowhere; the in-process server stand-in SMKsocratesCOMDLL.SocratesServer
// answers each request (see its rules) and the answer is returned at once.
namespace ProSimuladorDLL
{
    public class proSimSOAP
    {
        public string sendSOAPMessage(string request)
        {
            return SMKsocratesCOMDLL.SocratesServer.Answer(request);
        }
    }
}
