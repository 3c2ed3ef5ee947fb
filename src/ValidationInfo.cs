using UnityEngine;

/// <summary>
/// Result of a validation: whether it passed, the message that tells what is wrong and the GameObject validated.
/// </summary>
public class ValidationInfo
{
    public bool IsValid { get; private set; }

    public string Message { get; private set; }

    public GameObject GameObject { get; private set; }

    public ValidationInfo(bool isValid, string message, GameObject gameObject)
    {
        IsValid = isValid;
        Message = message;
        GameObject = gameObject;
    }
}
