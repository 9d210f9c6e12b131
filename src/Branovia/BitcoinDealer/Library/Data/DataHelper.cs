/*
 * Base of the game's data helper, a component on the static-container object. On Awake it opens
 * its data container and loads the saved state, so the data is ready before any Start. It keeps
 * named long values in the database (GetLong/SetLong/AppendLong, part of the save snapshot) and
 * device-local long values in PlayerPrefs (GetPrefLongValue/SetPrefLong/AppendPrefLong, not saved
 * with the game). Subclasses add their row types, load them and add them to the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleSQL;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Data
{
    public abstract class DataHelper : MonoBehaviour
    {
        private readonly Dictionary<string, LongValue> _longValues = new Dictionary<string, LongValue>();

        protected IDataContainer Data { get; private set; }

        private void Awake()
        {
            Data = GetNewDataContainer();
            Load();
        }

        private void OnApplicationQuit()
        {
            Data.Flush();
        }

        protected virtual List<Type> GetDatabaseTypes()
        {
            return new List<Type> { typeof(LongValue) };
        }

        protected abstract IDataContainer GetNewDataContainer();

        protected virtual void Load()
        {
            _longValues.Clear();
            foreach (var item in Data.GetData<LongValue>())
            {
                _longValues[item.Key] = item;
            }
        }

        public virtual void Clear()
        {
            _longValues.Clear();
            Data.Clear();
        }

        public virtual Dictionary<Type, object[]> GetData()
        {
            return new Dictionary<Type, object[]> { { typeof(LongValue), _longValues.Values.Cast<object>().ToArray() } };
        }

        /// <summary>Replaces the whole state with a snapshot taken by GetData.</summary>
        public virtual void ApplyData(Dictionary<Type, object[]> data)
        {
            Clear();

            if (data.ContainsKey(typeof(LongValue)))
            {
                foreach (var item in data[typeof(LongValue)].Cast<LongValue>())
                {
                    _longValues[item.Key] = item;
                    Data.Save(item);
                }
            }
        }

        public long GetLong(string key)
        {
            return _longValues.ContainsKey(key) ? _longValues[key].Value : 0;
        }

        public void SetLong(string key, long value)
        {
            var item = new LongValue { Key = key, Value = value };
            _longValues[key] = item;
            Data.Save(item);
        }

        public long AppendLong(string key, long value)
        {
            var result = GetLong(key) + value;
            SetLong(key, result);
            return result;
        }

        public long GetPrefLongValue(string key)
        {
            return long.Parse(PlayerPrefs.GetString(key, "0"));
        }

        public void SetPrefLong(string key, long value)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }

        public long AppendPrefLong(string key, long value)
        {
            var result = GetPrefLongValue(key) + value;
            SetPrefLong(key, result);
            return result;
        }

        private class LongValue
        {
            [PrimaryKey]
            public string Key { get; set; }
            public long Value { get; set; }
        }
    }
}
