/*
 * Keeps particle systems visually consistent with the lossy scale of their transforms by rescaling
 * start size, start speed and the particles already alive. Add stores per-unit start values, which
 * are the current values divided by the scale magnitude at registration. Start creates the
 * dictionary and registers DefaultParticleList, so Add, Remove and OnChangeScale all need Start to
 * have run first. OnChangeScale, for one system or all of them, rebuilds the start values from the
 * current scale. It multiplies live particles by the ratio of the new scale to the last scale
 * recorded, then records the new one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BelteMex.PropertyDrawerLib;

namespace BelteMex.GUITool
{
    public class ParticleSystemScaler : MonoBehaviour
    {
        [System.Serializable]
        public class ScalerInitItem
        {
            public ParticleSystem ParticleSystem;
            public Transform ParticleScale;
            public bool UseWorld;
        }

        public class ScalerItem
        {
            public ParticleSystem Particle;
            public float startSize;
            public float startSpeed;
            public float lengthScale;
            public float velocityScale;
            public float scale;
            public Transform ParticleScale;
            public bool UseWorld;
        }

        public ScalerInitItem[] DefaultParticleList;

        private Dictionary<ParticleSystem, ScalerItem> list;

        /// <summary>
        /// Shared read and write buffer for live particles, reused by every system. It starts at
        /// 1024 entries and only grows.
        /// </summary>
        private ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1024];
        public void Add(ParticleSystem particle, Transform particleScale = null, bool useWorld = false)
        {
            // A system that is already registered is ignored, so the first registration keeps its
            // stored values.
            if (!list.ContainsKey(particle))
            {
                if (particleScale == null)
                    particleScale = particle.transform;
                ScalerItem item = new ScalerItem();
                item.Particle = particle;
                list.Add(item.Particle, item);
                float scale = particleScale.lossyScale.magnitude;
                // Worked example: a startSize of 2 under a lossy scale of (1,1,1), whose magnitude
                // is about 1.732, stores about 1.155 per unit of scale.
                item.startSize = item.Particle.startSize / scale;
                item.startSpeed = item.Particle.startSpeed / scale;
                item.scale = scale;
                item.ParticleScale = particleScale;
                item.UseWorld = useWorld;
            }
        }

        /// <summary>
        /// Same as the other Add, except it first writes the given start size and speed to the
        /// system and only then divides them by the scale.
        /// </summary>
        public void Add(ParticleSystem particle, float startSize, float startSpeed, Transform particleScale = null, bool useWorld = false)
        {
            if (!list.ContainsKey(particle))
            {
                if (particleScale == null)
                    particleScale = particle.transform;
                ScalerItem item = new ScalerItem();
                item.Particle = particle;
                item.Particle.startSize = startSize;
                item.Particle.startSpeed = startSpeed;
                list.Add(item.Particle, item);
                float scale = particleScale.lossyScale.magnitude;
                item.startSize = item.Particle.startSize / scale;
                item.startSpeed = item.Particle.startSpeed / scale;
                item.scale = scale;
                item.ParticleScale = particleScale;
                item.UseWorld = useWorld;
            }
        }

        public void Remove(ParticleSystem particle)
        {
            // Removing a system that was never added does nothing.
            if (list.ContainsKey(particle))
            {
                list.Remove(particle);
            }
        }

        void Start()
        {
            list = new Dictionary<ParticleSystem, ScalerItem>();
            foreach (var item in DefaultParticleList)
            {
                Add(item.ParticleSystem, item.ParticleScale, item.UseWorld);
            }
        }

        public void OnChangeScale(ParticleSystem particle)
        {
            ScalerItem item;
            if (list.TryGetValue(particle, out item))
            {
                _OnChangeScale(item);
            }
        }

        void _OnChangeScale(ScalerItem item)
        {
            ParticleSystem particle = item.Particle;

            float scale = item.ParticleScale.lossyScale.magnitude;

            particle.startSize = item.startSize * scale;
            particle.startSpeed = item.startSpeed * scale;

            int n = particle.particleCount;
            int m = particles.Length;
            if (m < n)
            {
                // The buffer doubles until it fits: with 1024 entries and 3000 live particles it
                // grows to 2048, then 4096.
                for (; m < n; m *= 2) ;
                particles = new ParticleSystem.Particle[m];
            }
            particle.GetParticles(particles);

            // Ratio to the last applied scale. If the recorded scale is 2 and it is now 3,
            // positions, sizes and velocities are all multiplied by 1.5.
            float ratio = scale / item.scale;
            Vector3 pos = item.ParticleScale.position;

            // World-space particles are scaled about ParticleScale's world position. Local ones
            // are scaled about the system's own origin.
            if (item.UseWorld)
            {
                for (int i = 0; i < n; i++)
                {
                    particles[i].position = (particles[i].position - pos) * ratio + pos;
                    particles[i].size *= ratio;
                    particles[i].velocity *= ratio;
                }
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    particles[i].position *= ratio;
                    particles[i].size *= ratio;
                    particles[i].velocity *= ratio;
                }
            }
            particle.SetParticles(particles, n);
            // Recording the scale applied here makes the next call scale relative to this state,
            // so the ratios don't compound.
            item.scale = scale;
        }

        public void OnChangeScale()
        {
            foreach (var item in list.Values)
            {
                _OnChangeScale(item);
            }
        }
    }
}
