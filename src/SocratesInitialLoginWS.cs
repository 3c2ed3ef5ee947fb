/*
 * Login variant that reuses SocratesLoginWS request and response handling. It has no fake keys and
 * reports errors from offset 5400 instead of 5100.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using SMKsocratesCOMDLL;

public class SocratesInitialLoginWS : SocratesLoginWS
{
    public SocratesInitialLoginWS() { }
    public SocratesInitialLoginWS(Action<WSResult> responseTarget) : base(responseTarget) { }

    #region SocratesWS
    protected override string GetFakeRequestKey() { return "";}
    protected override string GetFakeResponseKey() { return "";}

    protected override int ErrorOffset() { return 5400; }

    #endregion
    
}
