/*
 * Runs the simulator installation check as a web-service call and turns its outcome into a
 * WSResult with resolved error details. Request runs InitialChecker.CheckSimulatorInstallation,
 * possibly on a worker thread since CallInThread is true, and stores the authStruct under a lock.
 * ReadResponse later reads that stored value, so Request must run first or ReadResponse sees a
 * default authStruct. GetError asks the ErrorResolver for a group 7 descriptor and copies out its
 * fields. SystemCheck10WS differs only in passing 10 instead of -1.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;


using TellaDor.Configuration;
using TellaDor.Log;
using TellaDor.Exceptions;
using SystemCheckDLL;

using agx;
    /// <summary>
    /// Pop-up data with a flag saying whether the operation has finished.
    /// </summary>
    public class WSPopUpData : TellaDor.HUD.PopUpData
    {
		public bool HasFinished { get; set; }
	}

	public class SystemCheckWS : WS 
    {

	    protected InitialChecker systemcheck = null;
	    protected IConfiguration configuration = null;
	    protected ErrorResolver errorresolver;
	    protected authStruct m_InitialChecking = new authStruct();

	    /// <summary>
	    /// Only this constructor creates the checker and stores the resolver. An instance built
	    /// from a response target has both null, so Request and GetError then throw a
	    /// NullReferenceException.
	    /// </summary>
	    public SystemCheckWS(IConfiguration configuration, ErrorResolver errorresolver)
        {
		    this.configuration = configuration;
		    this.systemcheck = new InitialChecker(configuration);
		    this.errorresolver = errorresolver;
	    }

	    public SystemCheckWS(Action<WSResult> responseTarget) : base (responseTarget) { }

    #region WS
	    protected override void Init() 
        {
		    //No need to initialize
	    }

	    protected override bool IsEnabled() 
        {
		    //Always enabled
		    return true;
	    }

        public override bool IsError(int errorCode)
        {
            // Zero is the only success code, and any other value is an error.
            return (errorCode != 0);
        }

	    protected void GetErrorAux(ErrorDescriptor error, 
                                   out string groupErrorCode,
                                   out string errorCode,
                                   out string errorMessage, 
                                   out bool hasToInterrupt
                                  )
        {
            groupErrorCode = error.GroupCode.ToString();
            errorCode = error.ErrorCode.ToString();
            errorMessage = error.ErrorMessage;
            hasToInterrupt = error.MustInterrupExecution;
        }

        protected override void GetError(int internalErrorCode, 
                                         string internalErrorMessage,
                                         out string groupErrorCode, 
                                         out string errorCode, 
                                         out string errorMessage, 
                                         out bool hasToInterrupt
                                        )
        {
		    //errorCode comes directly from System Check (internalErrorCode)
		    groupErrorCode = (7).ToString();
		    errorCode = internalErrorCode.ToString();
		    ErrorDescriptor errorDescriptor = errorresolver.GetErrorDescriptor(7, internalErrorCode, internalErrorMessage);

            // GetErrorAux sets all four outputs from the resolver's descriptor, replacing the two
            // values assigned above.
            GetErrorAux(errorDescriptor, out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);
        }

	    protected override string GetFakeResponseKey() { return string.Empty; }
	    protected override string GetFakeRequestKey() { return string.Empty; }

	    /// <summary>
	    /// Request ignores this text and returns the same placeholder.
	    /// </summary>
	    protected override string WriteRequest() { return "<Empty/>"; }

	    protected override bool CallInThread() { return true; }

	    protected override string Request(string request) {
		    SetInitialChecking(this.systemcheck.CheckSimulatorInstallation(-1));
		    return "<Empty/>";
	    }

	    protected override WSResult ReadResponse(string response) 
        {
		    authStruct initialCheck = GetInitialChecking();
		    // WSResult stores the absolute value of the result, so -3 and 3 both become 3.
		    return new WSResult(initialCheck.result, initialCheck.message, this);
	    }

	    protected override string RequestSummary() { return string.Empty; }

	    protected override string ResponseSummary() { return string.Empty; }

        protected override int ErrorOffset() { return 5100; }
        #endregion

	    protected void SetInitialChecking(authStruct initialChecking) 
        {
		    // Locking on this guards the struct between the thread that writes it in Request and
		    // the reader in ReadResponse.
		    lock(this) 
            {
			    m_InitialChecking = initialChecking;
		    }
	    }
	    protected authStruct GetInitialChecking() 
        {
            authStruct result;

		    lock (this)
		    {
			    result = m_InitialChecking;
		    }

            return result;
	    }

    }
    #region SystemCheck10WS

    public class SystemCheck10WS : SystemCheckWS
    {
        public SystemCheck10WS(IConfiguration configuration, ErrorResolver errorresolver) : base(configuration, errorresolver) { }

        public SystemCheck10WS(Action<WSResult> responseTarget) : base(responseTarget) { }

        #region WS
        protected override string GetFakeResponseKey() { return string.Empty; }
        protected override string GetFakeRequestKey() { return string.Empty; }
        #endregion

        protected override string Request(string request)
        {
            // Same flow as the base Request, but the check is passed 10 rather than -1.
            authStruct initialCheck = this.systemcheck.CheckSimulatorInstallation(10);
            SetInitialChecking(initialCheck);
            return "<Empty/>";
        }
    }
#endregion
