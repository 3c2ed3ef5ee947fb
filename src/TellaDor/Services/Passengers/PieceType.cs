namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Kind of a piece of a passenger's model (PieceDescriptor).
    /// </summary>
    public enum PieceType
    {
    }
}
