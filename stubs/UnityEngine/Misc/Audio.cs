// Stand-in for UnityEngine's AudioSource and AudioClip: nothing is heard; a source plays until Stop, or for its clip's length when not looping.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float end, left;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public bool loop { get; set; }
        public bool isPlaying => playing && !paused && clip != null && (loop || Time.unscaledTime < end);
        public void Play() { playing = true; paused = false; end = Time.unscaledTime + (clip != null ? clip.length : 0f); }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (!paused) left = end - Time.unscaledTime; paused = true; }
        public void UnPause() { if (paused) end = Time.unscaledTime + left; paused = false; }
    }
}
