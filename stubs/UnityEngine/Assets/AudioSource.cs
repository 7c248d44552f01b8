// Stand-in for UnityEngine.AudioSource: no sound output. Play starts the clip at the current game
// time; isPlaying stays true until the clip's length of game time has passed, or Stop.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        bool playing;
        float startTime;

        public bool isPlaying
        {
            get { return playing && clip != null && Time.time - startTime < clip.length; }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
