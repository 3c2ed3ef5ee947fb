/*
 * Records the deformable surface's ThicknessSnowDefault each time the surface raises its
 * environment event. OnEnvEvent stores the new mode in data. HasToRecord compares data with
 * currentData, the last written entry, and DoRecord writes data and makes it the new currentData.
 * The recorder is added only when the product model has a deformable surface and the object
 * carries a ReplayServicesDescriptor.
 */
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplaySnowPlowRecorder : ReplayBaseRecorder
    {
        [Inject]
        IEnvironmentComponents _envComponents;
        [Inject]
        IConfiguration _configuration;

        private IDeformableSurfaceEnvironment _deformableSurfaceEnvironment;
        private float _defaultThickness;

        private ReplayEnumData data;
        private ReplayEnumData currentData;

        public override RecorderID ID { get { return RecorderID.SNOWPLOW; } }

        protected override void WriteDefaultData() 
        { 
            //no default data
        }

        protected override void Init()
        {
            _deformableSurfaceEnvironment = _envComponents.DeformableSurfaceEnvironment;
            _deformableSurfaceEnvironment.OnEnvEvent += OnEnvEvent;
        }

        protected override void Dispose()
        {
            _deformableSurfaceEnvironment.OnEnvEvent -= OnEnvEvent;
        }

        /// <summary>
        /// The event's arguments are ignored. Only the surface's mode at the time of the event is
        /// kept, and a later event before the next record pass replaces it.
        /// </summary>
        private void OnEnvEvent(IEnvironmentEvent environmentEvent, bool isEnabled)
        {
            ReplayEnumData data = new ReplayEnumData((short)_deformableSurfaceEnvironment.ThicknessSnowDefault);
            this.data = data;
        }

        protected override void DoRecord()
        {
            // After this both fields point to the same object, so HasToRecord stays false until
            // OnEnvEvent supplies a new entry with a different value.
            currentData = data;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return !currentData.Value.Equals(data.Value);
        }

        public override bool ShouldAddRecorder()
        {
            return _configuration.ProductModel.HasDeformableSurface &&
                    ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }
    }
}
