/*
 * Telemetry connection manager that sends each request string through a proSimSOAP client, created
 * on the first Call and reused afterwards, and reports group error code "3".
 */
using UnityEngine;
using ProSimuladorDLL;
using TellaDorTelemetry.Telemetry.Sender.ConnectionManager;
using TellaDorTelemetry.Services.Dependencies.Webservices;
using TellaDorTelemetry.Telemetry.Logger;


public class ProsimuladorConnectionManager : IConnectionManager
{
    private proSimSOAP prosimulador;

    public string Call(string request)
    {
        if (prosimulador == null)
        {
            prosimulador = new proSimSOAP();
        }
        return prosimulador.sendSOAPMessage(request);
    }

    public string GetGroupErrorCode()
    {
        return 3.ToString();
    }
}
