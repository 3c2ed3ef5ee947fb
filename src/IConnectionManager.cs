/// <summary>
/// Connection to a training server's web service: sends a request message and returns the response message
/// </summary>
public interface IConnectionManager
{
    /// <summary>
    /// Both the request and the response are whole messages, passed as strings.
    /// </summary>
    string Call(string request);

    /// <summary>
    /// Error group of the failures of this connection
    /// </summary>
    string GetGroupErrorCode();
}
