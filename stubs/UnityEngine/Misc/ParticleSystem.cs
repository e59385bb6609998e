// Stand-in for UnityEngine.ParticleSystem: data only, no particles.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public void Play() => Play(true);
        /// <summary>
        /// withChildren is ignored here, so child particle systems are not started, unlike Unity's
        /// Play.
        /// </summary>
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => isPlaying = false;
        public void Clear(bool withChildren) { }
        public void Simulate(float t, bool withChildren) { time = t; isPlaying = false; }
    }
}
