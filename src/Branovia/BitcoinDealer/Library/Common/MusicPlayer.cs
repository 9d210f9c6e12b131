/*
 * Loops music by name on two channels, the music and the ambient noise; a clip already playing on
 * its channel goes on with the new volume. Muted while switched off; the switch is kept between runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class MusicPlayer : MonoBehaviour
    {
        private const string EnabledPref = "MusicPlayer_enabled";

        private readonly Dictionary<Channel, AudioSource> _sources = new Dictionary<Channel, AudioSource>();

        public enum Channel
        {
            Music,
            Ambient
        }

        public void PlayMusic(string musicName, Channel channel, float volume)
        {
            AudioSource source;
            if (!_sources.TryGetValue(channel, out source))
                _sources[channel] = source = gameObject.AddComponent<AudioSource>();
            source.volume = volume;
            source.mute = !IsEnabled();
            if (source.clip != null && source.clip.name == musicName && source.isPlaying)
                return;
            source.clip = Resources.Load<AudioClip>("Music/" + musicName);
            source.loop = true;
            source.Play();
        }

        public bool IsEnabled()
        {
            return PlayerPrefs.GetInt(EnabledPref, 1) == 1;
        }

        public void SetEnabled(bool enabled)
        {
            PlayerPrefs.SetInt(EnabledPref, enabled ? 1 : 0);
            foreach (var source in _sources.Values)
                source.mute = !enabled;
        }
    }
}
