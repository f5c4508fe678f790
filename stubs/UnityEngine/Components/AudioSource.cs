// Stand-in for UnityEngine.AudioSource: playback state only (a loop plays until Stop, a one-shot for its clip's length in Time.unscaledTime); no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private AudioMixerGroup m_Output;
        [SerializeField] private float m_Volume = 1f, m_Pitch = 1f;
        [SerializeField] private bool m_Loop;
        private bool playing;
        private float startTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public AudioMixerGroup outputAudioMixerGroup { get => m_Output; set => m_Output = value; }
        public float volume { get => m_Volume; set => m_Volume = value; }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        /// <summary>
        /// Pitch does not shorten or lengthen playback here, as it does in Unity.
        /// </summary>
        public bool isPlaying => playing && m_Clip != null && (m_Loop || Time.unscaledTime - startTime < m_Clip.length);

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() => playing = false;
    }
}
