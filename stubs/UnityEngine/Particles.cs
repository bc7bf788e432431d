// Stand-in for the game engine (UnityEngine): particle systems and emitters keep their play state
// and emission only; particles are placed at random inside the system's box when asked for.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
        }

        bool playing = true;
        public float duration = 5f;
        public float emissionRate = 10f;
        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        public void Clear() { }
        public void Simulate(float t) { }

        /// <summary>Fills the array with particles spread over a unit box around the system.</summary>
        public int GetParticles(Particle[] particles)
        {
            for (int i = 0; i < particles.Length; i++)
                particles[i].position = transform.TransformPoint(new Vector3(Random.Range(-0.5f, 0.5f), 0, Random.Range(-0.5f, 0.5f)));
            return particles.Length;
        }
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit;
    }

    public struct BoneWeight { }

    public class ScriptableObject : Object { }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
}
