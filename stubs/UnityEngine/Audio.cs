/*
 * Stand-in for Unity's audio and Resources: clips are blank named assets, an AudioSource only
 * holds what it was told to play. There is no sound device.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool loop { get; set; }

        public bool mute { get; set; }

        public bool isPlaying { get; private set; }

        public AudioClip lastOneShot { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { lastOneShot = oneShot; }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>A blank asset standing for the one at the path, named by its last part.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (!Assets.TryGetValue(path, out var asset))
                Assets[path] = asset = new T { name = path.Substring(path.LastIndexOf('/') + 1) };
            return (T) asset;
        }
    }
}
