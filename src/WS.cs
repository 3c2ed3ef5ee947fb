/*
 * Abstract base for a single request/response exchange: subclasses write the request text, send
 * it, parse the reply into a WSResult and translate error codes. AsynchronousExecution writes the
 * request, loads optional fake request and reply text, and sends either on a background thread or
 * on the first CheckResponse. CheckResponse is then polled until a reply, a stored error or the
 * timeout yields a result, which goes to the callback once and is then cleared. Request, reply,
 * fake texts and result pass between threads through accessors that lock the instance.
 */
using System.IO;
using UnityEngine;
using System.Threading;
using System.Text;
using System;
using System.Xml;

using TellaDor.Logging;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;

public abstract class WS
{
	/// <summary>
	/// Codes for each failure stage are added to ErrorOffset() so each subclass gets its own range:
	/// with an offset of 100, a timeout becomes 115. Success, 0, is the only code used without the
	/// offset.
	/// </summary>
	private	static int		m_OkReturnCode															= 0;
	private	static int		m_UnknownErrorReturnCode												= 1;
	private	static int		m_RequestArgumentNullExceptionReturnCode								= 2;
	private	static int		m_RequestInvalidOperationExceptionReturnCode							= 3;
	private	static int		m_RequestEncoderFallbackExceptionReturnCode								= 4;
	private	static int		m_CallArgumentNullExceptionReturnCode									= 5;
	private	static int		m_CallArgumentExceptionReturnCode										= 6;
	private	static int		m_CallArgumentOutOfRangeExceptionReturnCode								= 7;
	private	static int		m_ResponseArgumentNullExceptionReturnCode								= 8;
	private	static int		m_ResponseArgumentExceptionReturnCode									= 9;
	private	static int		m_ResponseXmlExceptionReturnCode										= 10;
	private	static int		m_ResponseInvalidOperationExceptionReturnCode							= 11;
	private	static int		m_ResponseFormatExceptionReturnCode										= 12;
	private	static int		m_ResponseOverflowExceptionReturnCode									= 13;
	private	static int		m_RequestEmptyReturnCode												= 14;
	private	static int		m_CallTimeoutReturnCode													= 15;
	private	static int		m_RequestUnknownErrorReturnCode											= 16;
	private	static int		m_CallUnknownErrorReturnCode											= 17;
	private	static int		m_ResponseUnknownErrorReturnCode										= 18;
	private	static int 		m_RequestNullReferenceExceptionReturnCode								= 19;
 	private	static int 		m_CallNullReferenceExceptionReturnCode									= 20;
 	private	static int 		m_ResponseNullReferenceExceptionReturnCode								= 21;


	/// <summary>
	/// Element names whose contents Censor masks before request and reply text is written to the
	/// log.
	/// </summary>
	private static readonly string[]	m_CensorStrings													= {"AGXLicense", "STUDENT_PICTURE", "INSTRUCTOR_PICTURE",
																											"STUDENT_FINGERPRINT", "INSTRUCTOR_FINGERPRINT", "ALUMN_BIO", "ALUMN_CPF",
																											"INSTRUCTOR_BIO", "INSTRUCTOR_CPF", "SERIAL_NUMBER", "SVN_EXT_USERNAME",
																											"SVN_EXT_PASSWORD", "TOKEN_ID", "STUDENT_WSQ", "INSTRUCTOR_WSQ"};

	[Inject]
	protected IConfiguration				Configuration;
	[Inject]
	protected IInteropService				InteropService;
	protected ILocalizationService          _localization;

	/// <summary>
	/// Seconds, compared in CheckResponse with the Time.time elapsed since dispatch.
	/// </summary>
	private float							m_Timeout 			= 120f;

	/// <summary>
	/// Callback of the current execution; CheckResponse nulls it after calling it, so a result is
	/// delivered once.
	/// </summary>
	private Action<WSResult>				m_ResponseTarget;
	private string							m_FakeRequest		= string.Empty;
	private string							m_Request			= string.Empty;
	/// <summary>
	/// Filled by SynchronousExecutionCallBack; SynchronousExecution polls until it is non-null.
	/// </summary>
	private WSResult						m_SyncrhonousWSResult;
	private string							m_FakeResponse		= string.Empty;
	private string							m_Response			= string.Empty;
	private float							m_StartingTime;
	private WSResult						m_WSResult;
    /// <summary>
    /// Status for a popup: message holds the key of the current transaction stage, and HasFinished
    /// is set once the call returns.
    /// </summary>
    private WSPopUpData m_WSPopUpData;

	protected abstract void																Init								();
	protected abstract bool																IsEnabled							();
	protected abstract string															GetFakeRequestKey					();
	protected abstract string															GetFakeResponseKey					();
	protected abstract string															WriteRequest						();
	protected abstract bool																CallInThread						();
	protected abstract string															Request								(string request);
	protected abstract WSResult															ReadResponse						(string response);
	protected abstract string 															RequestSummary								();
	protected abstract string 															ResponseSummary								();
	protected abstract int 																ErrorOffset									();
	public abstract bool																IsError								(int errorCode);
	/// <summary>
	/// Maps an internal code and message to the group code, error code, message and interrupt flag
	/// that SetWSResult copies onto every error result.
	/// </summary>
	protected abstract void																GetError							(int internalErrorCode,
																																					 string internalErrorMessage, out string groupErrorCode,
																																					 out string errorCode, out string errorMessage, out bool hasToInterrupt);
	#region Constructors

	/// <summary>
	/// Init is a virtual call from the base constructor, so an override runs before the derived
	/// constructor's body; the popup data already exists by then.
	/// </summary>
	public WS()
	{
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();

        Init();
	}

	/// <summary>
	/// Builds the instance and starts an asynchronous execution that reports to responseTarget.
	/// </summary>
	public WS(Action<WSResult> responseTarget)
	{
        m_WSPopUpData = ScriptableObject.CreateInstance<WSPopUpData>();
        m_WSPopUpData.message = GetNotStartedTransactionStateMessage();
        Init();
		AsynchronousExecution(responseTarget);
		GetNotStartedTransactionStateMessage();
	}

	#endregion

	#region Public functions

	public WSPopUpData GetPopUpData()
	{
		return m_WSPopUpData;
	}

	/// <summary>
	/// Blocks the calling thread, calling CheckResponse every 500 ms until a result arrives through
	/// SynchronousExecutionCallBack. The field is reset after being copied, so a later synchronous
	/// run waits again rather than returning the old result.
	/// </summary>
	public WSResult SynchronousExecution()
	{
		AsynchronousExecution(SynchronousExecutionCallBack);

		while (m_SyncrhonousWSResult == null)
		{
			CheckResponse();
			Thread.Sleep(500);
		}

		WSResult ret = m_SyncrhonousWSResult;
		m_SyncrhonousWSResult = null;

		return ret;
	}

	private void SynchronousExecutionCallBack(WSResult wsResult)
	{
		m_SyncrhonousWSResult = wsResult;
	}

	private bool firstCheckResponseCalling = true;
	public void AsynchronousExecution(Action<WSResult> responseTarget)
	{
		firstCheckResponseCalling = true;
		m_ResponseTarget = responseTarget;

		// Delegates compare by target and method, so a synchronous run, which polls itself, is not
		// registered with the interop service.
		if(responseTarget != SynchronousExecutionCallBack && InteropService != null)
        {
			InteropService.Register(this);
        }
        
		// When disabled, a success result is stored, and no request is written, no fake text is
		// loaded and no thread is started.
		if (!IsEnabled())
		{
			this.SetWSResult(new WSResult(m_OkReturnCode, this));
			return;
		}

		WriteRequestCatchingExceptions();
		
		// A result is set here only when WriteRequest threw or returned empty; the error result is
		// kept for CheckResponse and no thread is started.
		if (this.GetWSResult() != null)
		{
			return;
		}

		// Fake text is reloaded for every execution and cleared again as soon as
		// RequestWithCodedErrors reads it.
		this.SetFakeRequest(this.ReadFakeRequest());
		this.SetFakeResponse(this.ReadFakeResponse());

		this.m_StartingTime = Time.time;

		Debug.Log(this.GetType().ToString()+"["+this.GetHashCode()+"]"+Censor(this.GetRequest())+": "+this.RequestSummary());
        Debug.Log(this.GetType().ToString() + "[" + this.GetHashCode() + "]" + Censor(this.GetRequest()) + ": " + this.RequestSummary());
		// Otherwise nothing is sent here: the first CheckResponse makes the call inline on the
		// polling thread.
		if (this.CallInThread())
		{
			new Thread(this.Call) { IsBackground = true }.Start();
		}
	}

	/// <summary>
	/// Produces the reply and publishes it for CheckResponse; if sending stored an error result,
	/// the reply is dropped so the error is what CheckResponse delivers.
	/// </summary>
	protected void Call()
	{
		string response = this.RequestWithCodedErrors();
		if (this.GetWSResult() != null)
		{
			return;
		}

		this.SetResponse(response);
	}

	/// <summary>
	/// Returns false while waiting, and true once a result has gone to the callback. A stored
	/// result wins over a pending reply, which wins over the timeout check: starting at Time.time
	/// 10 with no reply, a call at 130 or later yields ErrorOffset()+15.
	/// </summary>
	public bool CheckResponse()
	{
		// Non-threaded services are called here once per execution; AsynchronousExecution resets
		// the flag.
		if(!CallInThread() && firstCheckResponseCalling)
        {
			Call();
			firstCheckResponseCalling = false;
        }

		WSResult wsResult = this.GetWSResult();
		if (wsResult == null)
		{
			string response = this.GetResponse();
			Debug.Log("Response:\n" + Censor(response));

			// An empty reply reads the same as no reply yet, so a service that answers with empty
			// text ends only at the timeout.
			if (response != string.Empty)
			{
				this.ReadResponseCatchingExceptions(response);
				Debug.Log(Censor(response)+": "+this.ResponseSummary());
				// Clearing the reply keeps it from being parsed again by the next poll.
				this.SetResponse(string.Empty);
				wsResult = this.GetWSResult();
			}
			else
			if (Time.time - this.m_StartingTime >= m_Timeout)
			{
				wsResult = new WSResult(this.ErrorOffset() + m_CallTimeoutReturnCode, "Simulator timeout exceded. Timeout: "+m_Timeout+" sec.\nRequest:\n"+this.GetRequest()+"\nResponse:\n"+this.GetResponse(), this);
				this.SetWSResult(wsResult);
			}
			else
			{
				return false;
			}
		}

		// Reached when ReadResponse returned null without throwing.
		if (wsResult == null)
		{
			wsResult = new WSResult(this.ErrorOffset() + m_UnknownErrorReturnCode, "There is no Response neither WSResult after calling WS.GetWSResult at WS.CheckResponse.\nRequest:\n"+this.GetRequest()+"\nResponse:\n"+this.GetResponse(), this);
			this.SetWSResult(wsResult);
		}

		if (this.m_ResponseTarget != null)
		{
			this.m_ResponseTarget(wsResult);
			this.m_ResponseTarget = null;
		}

		// Cleared after delivery so a later execution of this instance starts without a result.
		this.SetWSResult(null);

		return true;
	}

	#endregion

	#region Protected functions

	/// <summary>
	/// Turns each exception from WriteRequest into a stored error result with its own code; an
	/// empty request is an error too, coded as the offset plus 14.
	/// </summary>
	private void WriteRequestCatchingExceptions()
	{
		try
		{
            m_WSPopUpData.message = GetWrittingRequestStateMessage();
			string request = this.WriteRequest();
			Debug.Log("Request:\n"+Censor(request));
			this.SetRequest(request);
			
			if (request == string.Empty)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestEmptyReturnCode, this));
			}
		}
		catch (ArgumentNullException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestArgumentNullExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (InvalidOperationException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestInvalidOperationExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (System.Text.EncoderFallbackException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestEncoderFallbackExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (NullReferenceException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestNullReferenceExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (Exception e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_RequestUnknownErrorReturnCode, this.GetFormattedException(e), this));
		}

	}

	/// <summary>
	/// A fake reply skips Request entirely; otherwise a fake request, if any, is sent instead of
	/// the written one. Exceptions become stored error results, and the returned reply stays empty.
	/// </summary>
	private string RequestWithCodedErrors()
	{
		string response = string.Empty;

		string fakeRequest = this.GetFakeRequest();
		this.SetFakeRequest(string.Empty);

		string fakeResponse = this.GetFakeResponse();
		this.SetFakeResponse(string.Empty);

		if (fakeResponse !=  string.Empty)
		{
			response = fakeResponse;
		}
		else
		{
			try
			{
                m_WSPopUpData.message = GetWaitingForResponseStateMessage();
				string requestToSend = string.Empty;
				if (fakeRequest != string.Empty)
				{
					requestToSend = fakeRequest;
				}
				else
				{
					requestToSend = this.GetRequest();
				}
				response = Request(requestToSend);
			}
			catch (ArgumentNullException e)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_CallArgumentNullExceptionReturnCode, this.GetFormattedException(e), this));
			}
			catch (ArgumentOutOfRangeException e)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_CallArgumentOutOfRangeExceptionReturnCode, this.GetFormattedException(e), this));
			}
			catch (ArgumentException e)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_CallArgumentExceptionReturnCode, this.GetFormattedException(e), this));
			}
			catch (NullReferenceException e)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_CallNullReferenceExceptionReturnCode, this.GetFormattedException(e), this));
			}
			catch (Exception e)
			{
				this.SetWSResult(new WSResult(this.ErrorOffset() + m_CallUnknownErrorReturnCode, this.GetFormattedException(e), this));
			}
		}

		// Set after every attempt, including failures and fake replies.
		GetPopUpData().HasFinished = true;

		return response;
	}

	/// <summary>
	/// Stores whatever ReadResponse returns and clears the request on success; parser exceptions
	/// become stored error results, one code per exception type.
	/// </summary>
	private void ReadResponseCatchingExceptions(string response)
	{
		try
		{
            m_WSPopUpData.message = GetReadingResponseStateMessage();
			this.SetWSResult(this.ReadResponse(response));
			this.SetRequest(string.Empty);
            m_WSPopUpData.message = GetFinishedTransactionStateMessage();
		}
		catch (ArgumentNullException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseArgumentNullExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (ArgumentException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseArgumentExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (XmlException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseXmlExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (InvalidOperationException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseInvalidOperationExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (FormatException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseFormatExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (OverflowException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseOverflowExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (NullReferenceException e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseNullReferenceExceptionReturnCode, this.GetFormattedException(e), this));
		}
		catch (Exception e)
		{
			this.SetWSResult(new WSResult(this.ErrorOffset() + m_ResponseUnknownErrorReturnCode, this.GetFormattedException(e), this));
		}

	}

	/// <summary>
	/// Every accessor below locks the instance because the worker thread from Call and the polling
	/// thread share these fields.
	/// </summary>
	protected void SetRequest(string request)
	{
		lock (this)
		{
			this.m_Request = request;
		}
	}

	protected string GetRequest()
	{
		string ret = string.Empty;

		lock (this)
		{
			ret = this.m_Request;
		}

		return ret;
	}

	protected void SetResponse(string response)
	{
		lock (this)
		{
			this.m_Response = response;
		}
	}

	protected string GetResponse()
	{
		string ret = string.Empty;

		lock (this)
		{
			ret = this.m_Response;
		}

		return ret;
	}

	protected void SetFakeRequest(string fakeRequest)
	{
		lock (this)
		{
			this.m_FakeRequest = fakeRequest;
		}
	}

	protected string GetFakeRequest()
	{
		string ret = string.Empty;

		lock (this)
		{
			ret = this.m_FakeRequest;
		}

		return ret;
	}

	protected void SetFakeResponse(string fakeResponse)
	{
		lock (this)
		{
			this.m_FakeResponse = fakeResponse;
		}
	}

	protected string GetFakeResponse()
	{
		string ret = string.Empty;

		lock (this)
		{
			ret = this.m_FakeResponse;
		}

		return ret;
	}

	/// <summary>
	/// Error results are completed through GetError before being published under the lock; null and
	/// success results are stored as they are.
	/// </summary>
	protected void SetWSResult(WSResult wsResult)
	{
		if (wsResult != null && wsResult.IsError())
		{
			string groupErrorCode;
			string errorCode;
			string errorMessage;
			bool hasToInterrupt;

			GetError(wsResult.GetReturnCode(), wsResult.GetResultMessage(), out groupErrorCode, out errorCode, out errorMessage, out hasToInterrupt);

			wsResult.SetGroupErrorCode(groupErrorCode);
			wsResult.SetErrorCode(errorCode);
			wsResult.SetErrorMessage(errorMessage);
            wsResult.SetHasToInterrupt(hasToInterrupt);
		}

		lock (this)
		{
			m_WSResult = wsResult;
		}
	}

	protected WSResult GetWSResult()
	{
		WSResult ret = null;

		lock (this)
		{
			ret = this.m_WSResult;
		}

		return ret;
	}

	#endregion

	#region Private functions

	/// <summary>
	/// Applies CensorForNode once per name in m_CensorStrings; if one pass fails, it returns empty
	/// text, so the whole log entry becomes empty.
	/// </summary>
	private static string Censor(string uncensored)
	{
		string censored = uncensored;
		foreach (string censorString in m_CensorStrings)
		{
			censored = CensorForNode(censored, censorString);
		}
		return censored;
	}

	/// <summary>
	/// Replaces each element's text with its length, e.g. &lt;TOKEN_ID&gt;abcd&lt;/TOKEN_ID&gt;
	/// becomes &lt;TOKEN_ID&gt;###(4 characters)###&lt;/TOKEN_ID&gt;. Tags must match exactly,
	/// including case, so an opening tag with attributes is skipped. Empty elements stay as they
	/// are, and an opening tag with no closing tag stops the scan.
	/// </summary>
	private static string CensorForNode(string uncensored, string nodeName)
	{
		try
		{
			string initialTag = "<" + nodeName + ">";
			string finalTag = "</" + nodeName + ">";
			string newStr = uncensored;
			int searchIndex = 0;
			int tagIndex;
			while ((tagIndex = newStr.IndexOf(initialTag, searchIndex)) >= 0)
			{
				int initialIndex = tagIndex + initialTag.Length;
				int finalIndex = newStr.IndexOf(finalTag, initialIndex);
				if (finalIndex < 0)
				{
					break;
				}
				int length = finalIndex - initialIndex;
				if (length > 0)
				{
					string mask = "###(" + length + " characters)###";
					newStr = newStr.Substring(0, initialIndex)
							+ mask
							+ newStr.Substring(finalIndex);
					// The text length changed, so finalIndex is moved to the closing tag's new
					// position before the search resumes past it.
					finalIndex = initialIndex + mask.Length;
				}
				searchIndex = finalIndex + finalTag.Length;
			}

			return newStr;
		}
		catch (Exception e)
		{
			Debug.LogWarning("Error censoring log: " + e);
			return "";
		}
	}

	/// <summary>
	/// The configured level is raised to at least 1: 0 or -3 both give 1, while 2 stays 2.
	/// </summary>
	protected int GetEnableWebServicesLevel()
	{
		return Math.Max(1, Configuration.GetIntValue("Configuration_EnableWebservices"));
	}

	private string GetFormattedException(Exception e)
	{
		return
		"[" + e.GetType() + "]" + e.Message + "\n" +
		"---------Exception details---------\n" +
		"StackTrace:\n" + e.StackTrace + "\n" +
		"Request:\n" + this.GetRequest() + "\n" +
		"Response:\n" + this.GetResponse() + "\n" +
		"-------------";
	}

	/// <summary>
	/// An empty key means no fake. Otherwise a configuration value is used when present; a
	/// JALTALORException is only logged, and a null or empty value falls back to the next
	/// transaction in the key's XML file.
	/// </summary>
	protected virtual string ReadFakeRequest()
	{
		string ret = string.Empty;

		string fakeRequestKey = GetFakeRequestKey();
		if (!string.IsNullOrEmpty(fakeRequestKey))
		{
			try
			{
				ret = Configuration.GetStrValue(fakeRequestKey);
			}
			catch (JALTALORException exception)
			{
				Debug.Log(exception.ToString());
			}

			if (ret == null || ret == string.Empty)
			{
				ret = ReadFake(fakeRequestKey);
			}
		}

		return ret;
	}

	/// <summary>
	/// Same lookup as ReadFakeRequest, using the fake response key.
	/// </summary>
	protected virtual string ReadFakeResponse()
	{
		string ret = string.Empty;

		string fakeResponseKey = GetFakeResponseKey();
		if (!string.IsNullOrEmpty(fakeResponseKey))
		{
			try
			{
				ret = Configuration.GetStrValue(fakeResponseKey);
			}
			catch (JALTALORException exception)
			{
				Debug.Log(exception.ToString());
			}

			if (ret == null || ret == string.Empty)
			{
				ret = ReadFake(fakeResponseKey);
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns the whole file text, or empty on any exception.
	/// </summary>
	public string ReadStringFromFile(string file)
	{
		string ret = string.Empty;

		try
		{
			StreamReader streamReader = new StreamReader(file);
			StringReader stringReader = new StringReader(streamReader.ReadToEnd());
			ret = stringReader.ReadToEnd();
			stringReader.Close();
			streamReader.Close();
		}
		catch (Exception)
		{
			// First time file is not created. No problem...
		}

		return ret;
	}

	/// <summary>
	/// A null XmlResolver stops external resources from being resolved. A parse error is logged,
	/// and the document object is still returned.
	/// </summary>
	public XmlDocument ReadXMLDocumentFromString(string xmlSource)
	{
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;

		try
		{
			xmlDocument.LoadXml(xmlSource);
		}
		catch (Exception e)
		{
			Debug.LogError("WS: ReadXMLDocumentFromString error --> "+e);
		}

		return xmlDocument;
	}

	/// <summary>
	/// Deletes any existing file, then writes the text with StreamWriter's default UTF-8 encoding.
	/// </summary>
	public static void WriteFileFromString(string file, string xmlSource)
	{
		if (File.Exists(file))
		{
			File.Delete(file);
		}

		using (StreamWriter outStream = new StreamWriter(file))
		{
			outStream.Write(xmlSource);
			outStream.Close();
		}
	}

	public static string WriteStringFromXMLDocument(XmlDocument xmlDocument)
	{
		return xmlDocument.OuterXml;
	}

	protected string ReadFake(string file)
	{
		string ret = string.Empty;

		string filePath = Application.dataPath + "/../../" + file + ".xml";
		string xmlSource = ReadStringFromFile(filePath);
		if (!string.IsNullOrEmpty(xmlSource))
		{
			XmlDocument doc = ReadXMLDocumentFromString(xmlSource);

			if (doc != null)
			{
				int index = WSFakeReader.ReadTransactionIndex(doc);
				index++;
				ret = WSFakeReader.ReadTransactionOfIndex(doc, index);
				if (!string.IsNullOrEmpty(ret))
				{
					WSFakeReader.WriteTransactionIndex(ref doc, index);
					WriteFileFromString(filePath, WriteStringFromXMLDocument(doc));
				}
				else
				{
					index = 0;
					ret = WSFakeReader.ReadTransactionOfIndex(doc, index);
					if (!string.IsNullOrEmpty(ret))
					{
						WSFakeReader.WriteTransactionIndex(ref doc, index);
						WriteFileFromString(filePath, WriteStringFromXMLDocument(doc));
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Stage keys stored in the popup message; a subclass may override each one.
	/// </summary>
	protected virtual string GetNotStartedTransactionStateMessage()
	{
		return "ws_generic_NotStarted";
	}

	protected virtual string GetWrittingRequestStateMessage()
	{
		return "ws_generic_WrittingRequest";
	}

	protected virtual string GetWaitingForResponseStateMessage()
	{
		return "ws_generic_WaitingForResponse";
	}

	protected virtual string GetReadingResponseStateMessage()
	{
		return "ws_generic_ReadingResponse";
	}

	protected virtual string GetFinishedTransactionStateMessage()
	{
		return "ws_generic_Finished";
	}

	#endregion
}
