/*
 * Session-end call that sends an empty request through the shared connection manager and ignores
 * the reply. RequestMessage is never serialized.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using TellaDor.Services;

public class SocratesSessionEndWS : SocratesWS
{
    public SessionEndRequestMessage RequestMessage { get; set; }

	public SocratesSessionEndWS() { }
	public SocratesSessionEndWS(Action<WSResult> responseTarget) : base(responseTarget) { }

	#region SocratesWS
	protected override string GetFakeRequestKey() { return "";}
	protected override string GetFakeResponseKey() { return "";}

	protected override string WriteRequest() { return ""; }

	protected override string Request(string request) {
        // Here the COM is consulted to the end of the session
        return InteropService.ConnectionManager.Call(request);
    }

	protected override WSResult ReadResponse(string response)
	{
        // Whatever comes back, the result has code -1, stored as 1, together with the message
        // AuthenticationWebServices holds.
        WSResult result = new WSResult(-1, this);

        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());

        return result;
	}

	protected override string RequestSummary() { return ""; }

	protected override string ResponseSummary() { return ""; }

	protected override int ErrorOffset() { return 5300; }

	#endregion

}
