// Stand-in for UnityEngine.ParticleSystem: the start size and speed of new particles and the live
// particles as data (Get/SetParticles); nothing emits, moves or draws them.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            [Obsolete("Use startSize")]
            public float size { get; set; }
        }

        Particle[] m_Particles = new Particle[0];

        [Obsolete("Use main.startSize")]
        public float startSize { get; set; } = 1f;
        [Obsolete("Use main.startSpeed")]
        public float startSpeed { get; set; } = 5f;

        public int particleCount { get { return m_Particles.Length; } }

        /// <summary>Copies the live particles into the array (as many as fit); returns how many.</summary>
        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, m_Particles.Length);
            Array.Copy(m_Particles, particles, n);
            return n;
        }

        /// <summary>The first size particles of the array become the live ones.</summary>
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = new Particle[Math.Min(size, particles.Length)];
            Array.Copy(particles, m_Particles, m_Particles.Length);
        }
    }
}
