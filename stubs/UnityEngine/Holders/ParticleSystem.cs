// Stand-in for UnityEngine.ParticleSystem: holds its settings and the particles set on it; nothing is emitted or simulated.
using System;
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmitting = 1 }

    public class ParticleSystem : Component
    {
        Particle[] particles = new Particle[0];
        public bool enableEmission { get; set; } = true;
        public EmissionModule emission => new EmissionModule(this);
        public int particleCount => particles.Length;
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Stop() { }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { }
        public void Clear() => particles = new Particle[0];
        /// <summary>
        /// Emit adds no particles here, so particleCount changes only through SetParticles or
        /// Clear; in Unity it emits count particles at once.
        /// </summary>
        public void Emit(int count) { }
        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, n);
            return n;
        }
        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new Particle[size];
            Array.Copy(buffer, particles, size);
        }

        // A view on its system, as in Unity: setting it changes the system.
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.enableEmission; set => system.enableEmission = value; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float rotation { get; set; }
            public float remainingLifetime { get; set; }
        }
    }
}
