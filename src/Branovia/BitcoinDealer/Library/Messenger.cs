/*
 * Messages by key: listeners added and removed per key, Broadcast calls those registered when it
 * starts; a key without listeners is no error.
 */
using System;
using System.Collections.Generic;

namespace Branovia.BitcoinDealer.Library
{
    public static class Messenger
    {
        private static readonly Dictionary<string, List<Action>> Listeners = new Dictionary<string, List<Action>>();

        public static void AddListener(string key, Action handler)
        {
            List<Action> list;
            if (!Listeners.TryGetValue(key, out list))
                Listeners[key] = list = new List<Action>();
            list.Add(handler);
        }

        public static void RemoveListener(string key, Action handler)
        {
            List<Action> list;
            if (Listeners.TryGetValue(key, out list))
                list.Remove(handler);
        }

        public static void Broadcast(string key)
        {
            List<Action> list;
            if (!Listeners.TryGetValue(key, out list))
                return;
            foreach (var handler in list.ToArray())
                handler();
        }
    }
}
