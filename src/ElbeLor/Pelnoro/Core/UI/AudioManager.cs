/*
 * Plays the sound effects and the background music from Resources/Audio, muted as the saved
 * settings say until the settings dialogs change it.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    /// <summary>
    /// Plays sound effects and looping background music on two separate AudioSources, loading each
    /// clip by name from Resources/Audio. Awake registers the shared instance and mutes each source
    /// from the saved SoundEnabled and MusicEnabled flags; after that only SetAudioEffectMute and
    /// SetAudioMusicMute change the mute state. Effects use PlayOneShot, so several can overlap on
    /// one source.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public AudioSource musicSource;
        public AudioSource effectSource;

        private static AudioManager instance;

        public static AudioManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            SetAudioEffectMute(!UserData.Instance.GetService().SoundEnabled);
            SetAudioMusicMute(!UserData.Instance.GetService().MusicEnabled);
        }

        public void PlayAudioEffect(string clip)
        {
            effectSource.PlayOneShot(Resources.Load<AudioClip>("Audio/" + clip));
        }

        public void PlayAudioMusic(string track)
        {
            // Swapping the clip and calling Play always restarts the music from its beginning,
            // even when the same track is asked for again.
            musicSource.clip = Resources.Load<AudioClip>("Audio/" + track);
            musicSource.loop = true;
            musicSource.Play();
        }

        public void StopAllBackgroundMusic()
        {
            musicSource.Stop();
        }

        public void SetAudioEffectMute(bool mute)
        {
            Debug.Log("sound effects muted " + mute);
            effectSource.mute = mute;
        }

        public void SetAudioMusicMute(bool mute)
        {
            Debug.Log("music muted " + mute);
            musicSource.mute = mute;
        }
    }
}
