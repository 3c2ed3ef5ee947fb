namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// What an instructor's request failed on, sent back with an ErrorNetMessage
    /// </summary>
    public enum NetError
    {
        ENVIRONMENT = 0,
        BREAKDOWN = 1,
        NETPHYSICS = 2,
    }
}
