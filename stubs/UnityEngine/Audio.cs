// Stand-in for Unity's engine: audio clips and sources, plain (there is no sound device).
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
