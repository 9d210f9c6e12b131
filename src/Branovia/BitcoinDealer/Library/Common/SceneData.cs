/*
 * Objects handed from one scene to the next: an entry added in a scene can be read there and in
 * the scene loaded after it, and is gone once that one is left.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class SceneData
    {
        private Dictionary<string, object> _current = new Dictionary<string, object>();
        private Dictionary<string, object> _previous = new Dictionary<string, object>();

        public SceneData()
        {
            SceneManager.sceneUnloaded += scene =>
            {
                _previous = _current;
                _current = new Dictionary<string, object>();
            };
        }

        public void AddObject(string key, object value)
        {
            _current[key] = value;
        }

        public object GetObject(string key)
        {
            object value;
            if (_current.TryGetValue(key, out value) || _previous.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
