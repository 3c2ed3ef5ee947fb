/*
 * Login call that serializes RequestMessage to XML and sends it through the shared InteropService
 * connection manager. It parses the reply as a LoginResponse and returns a WSResult that holds its
 * ReturnCode and the message AuthenticationWebServices currently stores.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using SMKsocratesCOMDLL;
using TellaDor.Services;

public class SocratesLoginWS : SocratesWS
{
    public LoginRequest RequestMessage;

    public SocratesLoginWS() { }
    public SocratesLoginWS(Action<WSResult> responseTarget) : base(responseTarget) { }

    #region SocratesWS
    protected override string GetFakeRequestKey() { return "";}
    protected override string GetFakeResponseKey() { return "";}

    protected override string WriteRequest() {
        if (RequestMessage != null)
        {
            return XMLUtils.ConvertToString(RequestMessage);
        }
        else
        {
            // With no RequestMessage set, an empty request is sent.
            return "";
        }
        
    }

    protected override string Request(string request) {
        // Here the COM is consulted to perform the login
        return InteropService.ConnectionManager.Call(request);
    }

    protected override WSResult ReadResponse(string response)
    {
        int parsedErrorCode;
        LoginResponse responseMessage = XMLUtils.ParseMessage<LoginResponse>(response);

        // A missing or non-numeric ReturnCode becomes -1, which WSResult stores as 1.
        if (!(Int32.TryParse(responseMessage.ReturnCode, out parsedErrorCode)))
        {
            parsedErrorCode = -1;
        }

        WSResult result = new WSResult(parsedErrorCode, this);

        // The message comes from shared state, not from the parsed response.
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());
   
        return result;
    }

    protected override string RequestSummary()
    {
        return "";
    }

    protected override string ResponseSummary()
    {
        return "CACAFUTI RESPOSE";
    }

    protected override int ErrorOffset() { return 5100; }

    #endregion

}
