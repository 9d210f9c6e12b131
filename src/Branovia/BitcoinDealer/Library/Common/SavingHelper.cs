/*
 * Saves the game to a file under Application.persistentDataPath and loads it back. The file holds
 * the data helper's snapshot (its rows by type) and the UTC tick time of the save; loading applies
 * the snapshot and then calls AfterGameLoaded with that time. Each callback hears whether it worked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class SavingHelper
    {
        private const string SaveFileName = "saved_game.json";

        private static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, SaveFileName); }
        }

        public void SaveGame(Action<bool> callback)
        {
            var savedGame = new SavedGame { SaveTime = DateTime.UtcNow.Ticks };
            foreach (var pair in StaticContainer.DataHelper.GetData())
            {
                savedGame.Data[pair.Key.FullName + ", " + pair.Key.Assembly.GetName().Name] = pair.Value;
            }

            var success = true;
            try
            {
                File.WriteAllText(SavePath, JsonConvert.SerializeObject(savedGame));
            }
            catch (IOException e)
            {
                Debug.LogException(e);
                success = false;
            }
            callback(success);
        }

        public void LoadGame(Action<bool> callback)
        {
            if (!File.Exists(SavePath))
            {
                callback(false);
                return;
            }

            var savedGame = JsonConvert.DeserializeObject<SavedGame>(File.ReadAllText(SavePath));
            var readData = new Dictionary<Type, object[]>();
            foreach (var pair in savedGame.Data)
            {
                var type = Type.GetType(pair.Key);
                readData[type] = pair.Value.Select(row => ((JObject) row).ToObject(type)).ToArray();
            }

            AfterGameLoaded(savedGame.SaveTime, readData);
            callback(true);
        }

        /// <summary>Puts the loaded snapshot in place of the current state.</summary>
        protected virtual void AfterGameLoaded(long saveTime, Dictionary<Type, object[]> readData)
        {
            StaticContainer.DataHelper.ApplyData(readData);
        }

        private class SavedGame
        {
            public long SaveTime;
            public Dictionary<string, object[]> Data = new Dictionary<string, object[]>();
        }
    }
}
