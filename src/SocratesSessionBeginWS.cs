/*
 * Session-start call that sends its request through the shared connection manager and parses the
 * reply as a SessionBeginResponseMessage. Its fake keys are fakeBeginRequest and
 * fakeBeginResponse.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using TellaDor.Services;

public class SocratesSessionBeginWS : SocratesWS
{
    public SessionBeginRequestMessage RequestMessage { get; set; }

	public SocratesSessionBeginWS() { }
	public SocratesSessionBeginWS(Action<WSResult> responseTarget) : base(responseTarget) { }

	#region SocratesWS
	protected override string GetFakeRequestKey() { return "fakeBeginRequest"; }
	protected override string GetFakeResponseKey() { return "fakeBeginResponse";}

	/// <summary>
	/// RequestMessage is not serialized, so the request sent is always empty.
	/// </summary>
	protected override string WriteRequest() { return ""; }

	protected override string Request(string request)
	{
        // Here the COM is consulted to start the session
        return InteropService.ConnectionManager.Call(request);
	}

	protected override WSResult ReadResponse(string response)
	{
        int parsedErrorCode;
        SessionBeginResponseMessage responseMessage = XMLUtils.ParseMessage<SessionBeginResponseMessage>(response);

        // A ReturnCode that is missing or not an integer yields -1, which WSResult stores as 1.
        if (!(Int32.TryParse(responseMessage.ReturnCode, out parsedErrorCode)))
        {
            parsedErrorCode = -1;
        }

        WSResult result = new WSResult(parsedErrorCode, this);

        // The result message is read from AuthenticationWebServices, not from the parsed reply.
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());

        return result;
	}

	protected override string RequestSummary() { return ""; }

	protected override string ResponseSummary() { return ""; }

	protected override int ErrorOffset() { return 5200; }

	#endregion

}
