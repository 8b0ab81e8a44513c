// Plain stand-in for Unity's ParticleSystem: no particles are made; the main module's settings are
// kept on the system, so a MainModule copy writes through to it as in Unity.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private MinMaxGradient start_color = new MinMaxGradient(Color.white);
        private MinMaxCurve start_speed = new MinMaxCurve(5f);
        private MinMaxCurve gravity_modifier = new MinMaxCurve(0f);
        private float main_duration = 5f;

        public MainModule main { get { return new MainModule(this); } }

        /// <summary>
        /// Does nothing here, whereas in Unity it starts the system emitting particles.
        /// </summary>
        public void Play()
        {
        }

        public struct MainModule
        {
            private readonly ParticleSystem particle_system;

            internal MainModule(ParticleSystem particle_system)
            {
                this.particle_system = particle_system;
            }

            public MinMaxGradient startColor
            {
                get { return particle_system.start_color; }
                set { particle_system.start_color = value; }
            }

            public MinMaxCurve startSpeed
            {
                get { return particle_system.start_speed; }
                set { particle_system.start_speed = value; }
            }

            public MinMaxCurve gravityModifier
            {
                get { return particle_system.gravity_modifier; }
                set { particle_system.gravity_modifier = value; }
            }

            public float duration
            {
                get { return particle_system.main_duration; }
                set { particle_system.main_duration = value; }
            }
        }

        public struct MinMaxGradient
        {
            private readonly Color constant_color;

            public MinMaxGradient(Color color)
            {
                constant_color = color;
            }

            public Color color { get { return constant_color; } }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>
        /// Only a constant is held here, and it cannot be changed after construction, whereas
        /// Unity's MinMaxCurve also has curve and random modes and a settable constant.
        /// </summary>
        public struct MinMaxCurve
        {
            private readonly float constant_value;

            public MinMaxCurve(float constant)
            {
                constant_value = constant;
            }

            public float constant { get { return constant_value; } }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
