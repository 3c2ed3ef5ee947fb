// Stand-in for UnityEngine.ParticleSystem and its modules (Unity engine): a holder of the play state and
// of the module settings that the code sets; no particles are simulated. The module structs, as in Unity,
// are views that read and write the settings of their system.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool emissionEnabled = true;
        private MinMaxCurve startLifetimeValue = 5f;
        private MinMaxGradient startColorValue = Color.white;
        private MinMaxCurve startSpeedValue = 5f;
        private MinMaxCurve startSizeValue = 1f;
        private Vector3 shapeScale = Vector3.one;

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return system.startLifetimeValue; }
                set { system.startLifetimeValue = value; }
            }

            // For a constant curve, the multiplier is the constant.
            public float startLifetimeMultiplier
            {
                get { return system.startLifetimeValue.constant; }
                set { system.startLifetimeValue = value; }
            }

            public MinMaxGradient startColor
            {
                get { return system.startColorValue; }
                set { system.startColorValue = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return system.startSpeedValue; }
                set { system.startSpeedValue = value; }
            }

            public MinMaxCurve startSize
            {
                get { return system.startSizeValue; }
                set { system.startSizeValue = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Vector3 scale
            {
                get { return system.shapeScale; }
                set { system.shapeScale = value; }
            }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        // The old API: the main module's start lifetime, as a constant.
        public float startLifetime
        {
            get { return startLifetimeValue.constant; }
            set { startLifetimeValue = value; }
        }

        /// <summary>
        /// Starts false and stays so until Play, since there is no play on awake, which Unity turns
        /// on by default.
        /// </summary>
        public bool isPlaying { get; private set; }

        // As in Unity, Play and Stop act on the child particle systems too.
        public void Play()
        {
            foreach (var system in GetComponentsInChildren<ParticleSystem>())
            {
                system.isPlaying = true;
            }
        }

        public void Stop()
        {
            foreach (var system in GetComponentsInChildren<ParticleSystem>())
            {
                system.isPlaying = false;
            }
        }

        // Fast-forwards the system by t seconds and leaves it paused (nothing to simulate here).
        public void Simulate(float t)
        {
            foreach (var system in GetComponentsInChildren<ParticleSystem>())
            {
                system.isPlaying = false;
            }
        }
    }
}
