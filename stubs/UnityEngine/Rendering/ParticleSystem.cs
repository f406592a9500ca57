// Stand-in for UnityEngine.ParticleSystem (Unity engine, not rebuilt): the module settings the
// scripts set; module structs write through to their system. No particles are simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private MinMaxGradient startColor = Color.white;
        private MinMaxCurve startLifetime = 5f;
        private MinMaxCurve rateOverTime = 10f;
        private MinMaxGradient lifetimeColor = Color.white;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
            public MinMaxCurve startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime { get { return system.rateOverTime; } set { system.rateOverTime = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient color { get { return system.lifetimeColor; } set { system.lifetimeColor = value; } }
        }

        /// <summary>A constant value (constant and constantMax are the same value, as in Unity).</summary>
        public struct MinMaxCurve
        {
            private float m_ConstantMax;

            /// <summary>
            /// Only the upper constant is kept; Unity's MinMaxCurve also carries a mode, a lower
            /// constant and curves, which this stub lacks.
            /// </summary>
            public MinMaxCurve(float constant)
            {
                m_ConstantMax = constant;
            }

            public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
            public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>A single colour.</summary>
        public struct MinMaxGradient
        {
            private Color m_ColorMax;

            public MinMaxGradient(Color color)
            {
                m_ColorMax = color;
            }

            public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }
    }
}
