/*
 * Logout call with no request and no transport: each step returns empty text. ReadResponse always
 * yields code -1, which WSResult stores as 1, and errors use offset 5500.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using SMKsocratesCOMDLL;

public class SocratesLogoutWS : SocratesWS
{
	public SocratesLogoutWS() { }
	public SocratesLogoutWS(Action<WSResult> responseTarget) : base(responseTarget) { }

	#region SocratesWS
	protected override string GetFakeRequestKey() { return "";}
	protected override string GetFakeResponseKey() { return "";}

	protected override string WriteRequest() { return "";}

	protected override string Request(string request) { return "";}

	protected override WSResult ReadResponse(string response)
	{
        return new WSResult(-1, this);
	}

	protected override string RequestSummary() { return "";}

	protected override string ResponseSummary() { return "SESSION XXXX";}

	protected override int ErrorOffset() { return 5500; }

	#endregion
	
}
