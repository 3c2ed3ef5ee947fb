using TellaDor.Services.Infraction;

namespace TellaDor.PlayMaker
{
    /// <summary>
    /// An infraction judged by a PlayMaker FSM on the same GameObject: its Infraction actions set whether the
    /// user is infringing; each start of an infringement counts one infraction event.
    /// </summary>
    public class InfractionFSM : InfractionMonobehaviour
    {
        private bool infringing;

        public override void Init()
        {
            _initialized = true;
        }

        public void SetInfraction(bool isInfraction)
        {
            bool started = isInfraction && !infringing;
            infringing = isInfraction;
            if (started && _initialized)
            {
                FireInfractionEvent();
            }
        }

        public override bool IsInfringing()
        {
            return infringing;
        }
    }
}
