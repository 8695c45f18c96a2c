// Stand-in for the SimpleSQL Unity plug-in, a wrapper over sqlite-net: SimpleSQLManager hands on
// to sqlite-net-pcl. The database ships as a plain SQL script; the manager makes its working copy
// under Application.persistentDataPath the first time and keeps it from run to run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace SimpleSQL
{
    /// <summary>SimpleSQL's primary key, on which UpdateTable and Delete find the row.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKey : Attribute { }

    public class SimpleSQLManager : MonoBehaviour
    {
        /// <summary>The SQL script that the database is made from (the asset in Unity).</summary>
        public string databaseFile;

        SQLite.SQLiteConnection connection;

        SQLite.SQLiteConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, Path.GetFileNameWithoutExtension(databaseFile) + ".db");
                    bool fresh = !File.Exists(path);
                    connection = new SQLite.SQLiteConnection(path);
                    if (fresh)
                    {
                        foreach (string statement in SplitStatements(File.ReadAllText(databaseFile)))
                            connection.Execute(statement);
                    }
                }
                return connection;
            }
        }

        static IEnumerable<string> SplitStatements(string script)
        {
            var current = new System.Text.StringBuilder();
            bool quoted = false;
            foreach (char ch in script)
            {
                if (ch == '\'') quoted = !quoted;
                if (ch == ';' && !quoted)
                {
                    if (current.ToString().Trim().Length > 0) yield return current.ToString();
                    current.Clear();
                }
                else current.Append(ch);
            }
            if (current.ToString().Trim().Length > 0) yield return current.ToString();
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            return Connection.Query<T>(sql, args);
        }

        public T QueryFirstRecord<T>(out bool recordExists, string sql, params object[] args) where T : new()
        {
            T first = Connection.Query<T>(sql, args).FirstOrDefault();
            recordExists = first != null;
            return first;
        }

        public int Insert(object obj) { return Connection.Insert(obj); }

        public int InsertAll(System.Collections.IEnumerable objects) { return Connection.InsertAll(objects); }

        public int UpdateTable(object obj)
        {
            PropertyInfo key = Key(obj.GetType());
            PropertyInfo[] rest = obj.GetType().GetProperties().Where(p => p != key).ToArray();
            string sets = string.Join(", ", rest.Select(p => "\"" + p.Name + "\" = ?"));
            object[] args = rest.Select(p => p.GetValue(obj)).Append(key.GetValue(obj)).ToArray();
            return Connection.Execute("update \"" + obj.GetType().Name + "\" set " + sets + " where \"" + key.Name + "\" = ?", args);
        }

        public int Delete<T>(T obj)
        {
            PropertyInfo key = Key(typeof(T));
            return Connection.Execute("delete from \"" + typeof(T).Name + "\" where \"" + key.Name + "\" = ?", key.GetValue(obj));
        }

        static PropertyInfo Key(Type type)
        {
            return type.GetProperties().FirstOrDefault(p => p.GetCustomAttribute<PrimaryKey>() != null)
                ?? throw new InvalidOperationException(type.Name + " has no PrimaryKey");
        }

        void OnDestroy() { Close(); }

        /// <summary>Closes the working copy's connection.</summary>
        public void Close()
        {
            connection?.Close();
            connection = null;
        }
    }
}
