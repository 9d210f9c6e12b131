/*
 * Keeps the rows in a SQLite database through SimpleSQL, one table per row type. The tables are
 * created (BeforeThreadStart) before the data thread starts; after that every write is queued to the
 * data thread, which runs the writes in order. A read waits until the queued writes are done, so it
 * always sees them. A queued write holds a copy of its row, taken when it was queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SimpleSQL;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Data
{
    public class SqliteDataContainer : IDataContainer
    {
        private static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly SimpleSQLManager _sqlManager;
        private readonly Type[] _dataTypes;
        private readonly Queue<Action> _writes = new Queue<Action>();

        public SqliteDataContainer(SimpleSQLManager sqlManager, params Type[] dataTypes)
        {
            _sqlManager = sqlManager;
            _dataTypes = dataTypes;

            BeforeThreadStart();

            new Thread(RunWrites) { IsBackground = true, Name = "data thread" }.Start();
        }

        public virtual void BeforeThreadStart()
        {
            foreach (var type in _dataTypes)
            {
                _sqlManager.CreateTable(type);
            }
        }

        protected void AddIntColumnIfNeed(Type table, string column)
        {
            _sqlManager.AddColumnIfMissing(table, column, "INTEGER");
        }

        protected void AddStringColumnIfNeed(Type table, string column)
        {
            _sqlManager.AddColumnIfMissing(table, column, "TEXT");
        }

        public IEnumerable<T> GetData<T>()
        {
            // The lock is held while reading, so the data thread cannot start a write meanwhile.
            lock (_writes)
            {
                WaitForWrites();
                return _sqlManager.Table<T>();
            }
        }

        public void Save(object row)
        {
            var copy = CloneMethod.Invoke(row, null);
            Enqueue(() => _sqlManager.InsertOrReplace(copy));
        }

        public void Delete(object row)
        {
            var copy = CloneMethod.Invoke(row, null);
            Enqueue(() => _sqlManager.Delete(copy));
        }

        public void DeleteAll<T>(T pivot, bool inclusive, List<Collections.Tuple<string, object>> where)
        {
            var key = typeof(T).GetProperties().First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            var sql = "DELETE FROM " + typeof(T).Name + " WHERE " + key.Name + (inclusive ? " <= @p0" : " < @p0");
            var args = new List<object> { key.GetValue(pivot) };
            foreach (var condition in where)
            {
                sql += " AND " + condition.Item1 + " = @p" + args.Count;
                args.Add(condition.Item2);
            }
            Enqueue(() => _sqlManager.Execute(sql, args.ToArray()));
        }

        public void Clear()
        {
            foreach (var type in _dataTypes)
            {
                Enqueue(() => _sqlManager.Execute("DELETE FROM " + type.Name));
            }
        }

        public void Flush()
        {
            lock (_writes)
            {
                WaitForWrites();
            }
        }

        private void Enqueue(Action write)
        {
            lock (_writes)
            {
                _writes.Enqueue(write);
                Monitor.PulseAll(_writes);
            }
        }

        private void WaitForWrites()
        {
            while (_writes.Count > 0)
            {
                Monitor.Wait(_writes);
            }
        }

        private void RunWrites()
        {
            while (true)
            {
                Action write;
                lock (_writes)
                {
                    while (_writes.Count == 0)
                    {
                        Monitor.Wait(_writes);
                    }
                    // The write stays at the head of the queue until it is done, so readers wait for it.
                    write = _writes.Peek();
                }

                try
                {
                    write();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                lock (_writes)
                {
                    _writes.Dequeue();
                    Monitor.PulseAll(_writes);
                }
            }
        }
    }
}
