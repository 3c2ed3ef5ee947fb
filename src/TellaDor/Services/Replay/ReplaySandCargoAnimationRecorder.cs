/*
 * Records the sand cargo animation as the normalized time of the Cargo state on animator layer 0.
 * Init caches the descriptor and the starting value. HasToRecord asks for a record only when the
 * live value differs from the cached one and the animator is in Cargo. DoRecord refreshes the
 * cache and writes it. While the animator is in another state, the last recorded value is reused,
 * so leaving Cargo writes nothing.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplaySandCargoAnimationRecorder : ReplayBaseRecorder
    {
        private SandCargoDescriptor _descriptor;

        private ReplayAnimationFloatData _currentStatus;

        public override RecorderID ID { get { return RecorderID.SANDCARGO_ANIMATION; } }

        protected override void WriteDefaultData()
        {
            //no default data
        }

        protected override void Init()
        {
            _descriptor = GetComponent<SandCargoDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.SandAnimator);
             _currentStatus = GetAnimatorStatus();
        }

        private ReplayAnimationFloatData GetAnimatorStatus()
        {
            return new ReplayAnimationFloatData(GetAnimatorValue());
        }

        private float GetAnimatorValue()
        {
            // With no animator the value reads as 0.
            if(ObjectUtil.IsNull(_descriptor.SandAnimator))
                return 0f;

            if (_descriptor.SandAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cargo"))
            {
                return _descriptor.SandAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
            }
            else
            {
                // Outside Cargo the previous value is reused so that HasToRecord sees no change,
                // and before Init has assigned _currentStatus it falls back to 0.
                if (ObjectUtil.IsNotNull(_currentStatus))
                    return _currentStatus.Value;
                else
                    return 0f;
            }
        }

        protected override void DoRecord()
        {
            _currentStatus = GetAnimatorStatus();
            _currentStatus.Write(Writer);
        }


        protected override bool HasToRecord()
        {
            // The comparison goes through MathUtils.AreEquals rather than ==. A changed value
            // still records only while the Cargo state is playing.
            if (MathUtils.AreEquals(_currentStatus.Value, GetAnimatorValue()))
                return false;
            else
                return _descriptor.SandAnimator.GetCurrentAnimatorStateInfo(0).IsName("Cargo");
            
        }


        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<SandCargoDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }

        protected override void Dispose()
        {
            _currentStatus.Clear();
            _currentStatus = null;
            base.Dispose();
        }
    }
}
