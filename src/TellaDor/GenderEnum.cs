namespace TellaDor
{
    /// <summary>
    /// Gender of a student (GenderCode "0" male, "1" female)
    /// </summary>
    public enum GenderEnum
    {
        MALE = 0,
        FEMALE = 1,
    }
}
