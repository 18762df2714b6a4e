/* Stand-in for the engine's ParticleSystem: keeps its settings, whether it plays, and the
   particles handed to SetParticles; nothing is simulated. */
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        Particle[] particles = new Particle[0];

        public bool isPlaying { get; private set; }

        public Color startColor { get; set; } = Color.white;

        public float time { get; set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    child.isPlaying = true;
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    child.isPlaying = false;
                }
            }
        }

        public void Clear()
        {
            particles = new Particle[0];
        }

        public void Clear(bool withChildren)
        {
            Clear();
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    child.Clear();
                }
            }
        }

        public void Emit(int count)
        {
        }

        public void Simulate(float t)
        {
            Simulate(t, true, true);
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            int count = particles == null ? 0 : System.Math.Min(size, particles.Length);
            this.particles = new Particle[count];
            if (count > 0)
            {
                System.Array.Copy(particles, this.particles, count);
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }

            public Vector3 velocity { get; set; }

            public Color32 color { get; set; }

            public float size { get; set; }

            public float lifetime { get; set; }
        }
    }
}
