/*
 * Holds the outcome of one WS call: a return code stored as its absolute value, a message, and
 * error details filled in by setters after construction. IsError delegates to the owning WS, so
 * the same code can count as success for one call type and as an error for another.
 */
using UnityEngine;

//Information obtained from a WS call
public class WSResult
{
	/// <summary>
	/// The call that produced this result. IsError and ToString dereference it, so it must not be
	/// null.
	/// </summary>
	private WS m_WS;
	private int m_ReturnIntCode;
	private string m_ResultMessage;
	private string m_GroupErrorCode;
	private string m_ErrorCode;
	private string m_ErrorMessage;
	private bool m_HastToInterrupt;

	public WSResult(int returnIntCode, WS ws)
	{
		// For example, -1 is stored as 1 and 0 stays 0.
		this.m_ReturnIntCode = Mathf.Abs(returnIntCode); //return code is negative
		this.m_WS = ws;
	}

	public WSResult(int returnIntCode, string resultMessage, WS ws)
	{
		this.m_ReturnIntCode = Mathf.Abs(returnIntCode); //return code is negative
		this.m_ResultMessage = resultMessage;
		this.m_WS = ws;
	}

	public WS GetWS()
	{
		return this.m_WS;
	}

	public int GetReturnCode()
	{
		return this.m_ReturnIntCode;
	}

    public void SetResultMessage(string resultMessage) { this.m_ResultMessage = resultMessage; }
	public string GetResultMessage() { return m_ResultMessage; }

    public void SetGroupErrorCode(string groupErrorCode) { m_GroupErrorCode = groupErrorCode; }
    public string GetGroupErrorCode() { return m_GroupErrorCode; }

	public void SetErrorCode(string errorCode) { m_ErrorCode = errorCode; }
	public string GetErrorCode() { return m_ErrorCode; }

    public void SetErrorMessage(string errorMessage) { m_ErrorMessage = errorMessage; }
    public string GetErrorMessage() { return m_ErrorMessage; }

    public void SetHasToInterrupt(bool hasToInterrupt) { m_HastToInterrupt = hasToInterrupt; }
    public bool GetHasToInterrupt() { return m_HastToInterrupt; }

	public bool IsError()
	{
		// Passes the stored absolute value, so the WS sees 1 even when the call returned -1.
		return m_WS.IsError(m_ReturnIntCode);
	}

	//Text information about the error
	public override string ToString()
	{
		// Fields that were never set concatenate as empty text.
		return "[" + m_WS + ".WSResult] " + m_ReturnIntCode + ": " +  m_ResultMessage + " " + m_GroupErrorCode + "." + m_ErrorCode + " (" + m_ErrorMessage + ")";
	}
}
