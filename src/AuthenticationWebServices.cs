/// <summary>
/// Keeps a single static return message that any caller can set or read, plus a shared internal
/// error code.
/// </summary>
public class AuthenticationWebServices
{
    public const int internalErrorCode = -777;
    private static string returnMessage = "";
    
    public static void SetReturnMessage(string message)
    {
        returnMessage = message;
    }

    public static string GetReturnMessage()
    {
        return returnMessage;
    }
}
