/*
 * Writes the isInfraction flag into the InfractionFSM component on the owner, once on entry or
 * every frame when everyFrame is set.
 */
using HutongGames.PlayMaker;
using Sirenix.Serialization;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("Infraction")]
    public class Infraction : FsmStateAction
    {
        private InfractionFSM infractionFsm;

        public FsmBool isInfraction;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame = false;

        public override void Awake()
        {
            // Cached once in Awake; the owner must carry an InfractionFSM, or each set call
            // dereferences null.
            infractionFsm = Owner.GetComponent<InfractionFSM>();
        }

        public override void OnEnter()
        {
            DoSetInfraction();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoSetInfraction();
        }

        private void DoSetInfraction()
        {
            infractionFsm.SetInfraction(isInfraction.Value);
        }
    }
}
