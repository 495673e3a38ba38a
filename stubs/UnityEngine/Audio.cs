// Stand-in for the engine's (Unity's) audio: clips with a length, sources whose time advances while playing; no sound device.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
        /// <summary>A blank clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play() { time = 0; isPlaying = clip != null; }
        public void Stop() { isPlaying = false; time = 0; }

        void Update()
        {
            if (!isPlaying || clip == null) return;
            time += Time.deltaTime * pitch;
            if (time >= clip.length)
            {
                if (loop && clip.length > 0) time %= clip.length;
                else { time = clip.length; isPlaying = false; }
            }
        }
    }
}
