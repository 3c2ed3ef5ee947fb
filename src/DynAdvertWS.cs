/*
 * Base class for the advertising web service calls built on WS. The calls are enabled only when
 * the web services level is at least 3, and any code that isOK rejects counts as an error. Error
 * details are reported as empty strings without interrupting, and CallInThread returns true.
 */
using System;

public abstract class DynAdvertWS : WS
{
    public DynAdvertWS() : base()
    {
    }

    public DynAdvertWS(Action<WSResult> responseTarget) : base(responseTarget)
    {
    }

    protected override void Init()
    {
    }

    protected override bool IsEnabled()
    {
        if (GetEnableWebServicesLevel() < 3)
        {
            return false;
        }
        return true;
    }

    public override bool IsError(int errorCode)
    {
        return !DynAdvert.isOK(errorCode);
    }

    protected override void GetError(int internalErrorCode, string internalErrorMessage, out string groupErrorCode,
        out string errorCode, out string errorMessage, out bool hasToInterrupt)
    {

        groupErrorCode = string.Empty;
        errorCode = string.Empty;
        errorMessage = string.Empty;
        hasToInterrupt = false;
    }

    protected override bool CallInThread()
    {
        return true;
    }
}
