namespace TellaDor.PlayMaker.Actions
{
    public partial class ContextScreenInformation
    {
        public float posX;
    }
}
