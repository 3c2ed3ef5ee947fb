/*
 * Picture-saving call that builds no request and sends nothing. Its result always has code -1,
 * stored as 1, and errors use offset 5400, the same as the initial login.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;

public class SocratesSaveStudentPictureWS : SocratesWS
{
    public SocratesSaveStudentPictureWS() { }
    public SocratesSaveStudentPictureWS(Action<WSResult> responseTarget) : base(responseTarget) { }

    #region SocratesWS
    protected override string GetFakeRequestKey() { return ""; }
    protected override string GetFakeResponseKey() { return ""; }

    protected override string WriteRequest() { return ""; }

    protected override string Request(string request)
    {
        return "";
    }

    protected override WSResult ReadResponse(string response)
    {
        WSResult result = new WSResult(-1, this);

        // The message is read from AuthenticationWebServices, and the response text is ignored.
        result.SetResultMessage(AuthenticationWebServices.GetReturnMessage());

        return result;
    }

    protected override string RequestSummary() { return string.Empty; }

    protected override string ResponseSummary() { return string.Empty; }

    protected override int ErrorOffset() { return 5400; }

    #endregion
}
