/*
 * Plays the game's short sounds by name through its AudioSource, unless sound is switched off;
 * the switch is kept between runs.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundPlayer : MonoBehaviour
    {
        private const string EnabledPref = "SoundPlayer_enabled";

        public void PlaySound(string soundName, float volume = 1f)
        {
            if (IsEnabled())
                GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>("Sounds/" + soundName), volume);
        }

        public bool IsEnabled()
        {
            return PlayerPrefs.GetInt(EnabledPref, 1) == 1;
        }

        public void SetEnabled(bool enabled)
        {
            PlayerPrefs.SetInt(EnabledPref, enabled ? 1 : 0);
        }
    }
}
