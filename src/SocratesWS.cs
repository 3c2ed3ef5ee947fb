/*
 * Base for the Socrates calls that fixes the WS behaviour they share. These calls run on a thread
 * and are enabled only from web-service level 2 upward. Every error maps to empty codes, with no
 * interruption.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;


using SystemCheckDLL;
using SMKsocratesCOMDLL;

public abstract class SocratesWS : WS
{
    public SocratesWS() {}
    public SocratesWS(Action <WSResult> responseTarget) : base(responseTarget) {}

    #region WS
    protected override void Init()
    {}

    protected override bool IsEnabled()
    {
        // Levels 0 and 1 disable the call; level 2 or higher enables it.
        if (GetEnableWebServicesLevel() < 2)
        {
            return false;
        }
        return true;
    }

    public override bool IsError(int errorCode)
    {
        // True for every code, including 0, so WSResult.IsError is always true for these calls.
        return true;
    }

    protected override void GetError(int internalErrorCode, 
                                     string internalErrorMessage,
                                     out string groupErrorCode, 
                                     out string errorCode, 
                                     out string errorMessage,
                                     out bool hasToInterrupt)
    {
        groupErrorCode = String.Empty;
        errorCode = String.Empty;
        errorMessage = String.Empty;
        hasToInterrupt = false;
    }

    protected override bool CallInThread() { return true; }
    #endregion

}
