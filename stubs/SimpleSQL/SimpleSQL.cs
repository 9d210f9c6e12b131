/*
 * Stands in for the SimpleSQL plugin: SimpleSQLManager, a component over a SQLite database file under
 * Application.persistentDataPath (worked by Microsoft.Data.Sqlite), with the operations the game's data
 * container calls, and PrimaryKeyAttribute, which marks the key of a row class. A table is named after
 * its row class, its columns after the public read/write properties; enums are stored as integers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    public class SimpleSQLManager : MonoBehaviour
    {
        private const string DatabaseFileName = "database.db";

        private SqliteConnection _connection;

        private SqliteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    var path = Path.Combine(Application.persistentDataPath, DatabaseFileName);
                    _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
                    _connection.Open();
                }
                return _connection;
            }
        }

        private static PropertyInfo[] GetColumns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetGetMethod() != null && p.GetSetMethod() != null).ToArray();
        }

        private static PropertyInfo GetPrimaryKey(Type type)
        {
            return GetColumns(type).First(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
        }

        private static string GetSqlType(Type type)
        {
            return type == typeof(string) ? "TEXT" : "INTEGER";
        }

        private static object ToSqlValue(object value)
        {
            if (value == null)
                return DBNull.Value;
            return value is Enum ? Convert.ToInt64(value) : value;
        }

        public void CreateTable(Type type)
        {
            var columns = GetColumns(type).Select(p => p.Name + " " + GetSqlType(p.PropertyType)
                + (p.IsDefined(typeof(PrimaryKeyAttribute), true) ? " PRIMARY KEY" : ""));
            Execute("CREATE TABLE IF NOT EXISTS " + type.Name + " (" + string.Join(", ", columns) + ")");
        }

        public void AddColumnIfMissing(Type type, string column, string sqlType)
        {
            var names = new List<string>();
            using (var command = Connection.CreateCommand())
            {
                command.CommandText = "PRAGMA table_info(" + type.Name + ")";
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        names.Add(reader.GetString(1));
            }
            if (!names.Contains(column))
                Execute("ALTER TABLE " + type.Name + " ADD COLUMN " + column + " " + sqlType);
        }

        public void InsertOrReplace(object row)
        {
            var columns = GetColumns(row.GetType());
            Execute("INSERT OR REPLACE INTO " + row.GetType().Name + " (" + string.Join(", ", columns.Select(p => p.Name))
                + ") VALUES (" + string.Join(", ", columns.Select((p, i) => "@p" + i)) + ")",
                columns.Select(p => p.GetValue(row)).ToArray());
        }

        public void Delete(object row)
        {
            var key = GetPrimaryKey(row.GetType());
            Execute("DELETE FROM " + row.GetType().Name + " WHERE " + key.Name + " = @p0", key.GetValue(row));
        }

        public List<T> Table<T>()
        {
            var rows = new List<T>();
            using (var command = Connection.CreateCommand())
            {
                command.CommandText = "SELECT * FROM " + typeof(T).Name;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = Activator.CreateInstance<T>();
                        foreach (var property in GetColumns(typeof(T)))
                        {
                            var value = reader[property.Name];
                            if (value is DBNull)
                                continue;
                            var type = property.PropertyType;
                            property.SetValue(row, type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>Runs a statement; the arguments are bound to the parameters @p0, @p1, ...</summary>
        public void Execute(string sql, params object[] args)
        {
            using (var command = Connection.CreateCommand())
            {
                command.CommandText = sql;
                for (var i = 0; i < args.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, ToSqlValue(args[i]));
                command.ExecuteNonQuery();
            }
        }
    }
}
