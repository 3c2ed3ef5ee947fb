namespace TellaDor.Services
{
    /// <summary>
    /// How much a vertex of a deformable mesh zone has been modified (painted): its value now and its value before.
    /// </summary>
    public struct VextexModification
    {
        public float actualValue;
        public float prevValue;
    }
}
