// Stand-in for Unity's audio (not the engine): sources keep plain state and "play" for their clip's length; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long unless set. Unity takes a clip's length from its audio
        /// data.
        /// </summary>
        public float length = 1f;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
        internal static void Clear() { pause = false; volume = 1f; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true, bypassReverbZones, ignoreListenerVolume;
        bool m_Playing, m_Paused;
        float m_Delay;
        public float time;
        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play() { m_Playing = clip != null && isActiveAndEnabled; m_Paused = false; time = 0; m_Delay = 0; }
        public void PlayDelayed(float delay) { Play(); m_Delay = delay; }
        public void Stop() { m_Playing = m_Paused = false; time = 0; }
        public void Pause() { m_Paused = m_Playing; }
        public void UnPause() { m_Paused = false; }

        internal override void OnEngineEnable() { if (playOnAwake && clip != null) Play(); }
        internal override void OnEngineDisable() { Stop(); }
        internal override void OnEngineFrame()
        {
            if (!isPlaying || AudioListener.pause) return;
            if (m_Delay > 0) { m_Delay -= Time.unscaledDeltaTime; return; }
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length; else Stop();
        }
    }
}
