namespace TellaDor.Services.Passengers
{
    /// <summary>
    /// Pose of a passenger in its place: seated, or standing (a standing passenger grabs the handrail).
    /// </summary>
    public enum Pose
    {
        Sit,
        Stand
    }
}
