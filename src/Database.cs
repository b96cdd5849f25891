/*
 * Keeps one SQLite connection, opened on the first call to any method and reused after that, and
 * creates a row type's table the first time that type passes through ConnectionFor, so callers
 * only read, delete or upsert rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using SQLite;

namespace TigerNutrition.Current
{
    /// <summary>
    /// The local store: one SQLite file in the app's personal folder, with a table for each row
    /// type, made on first use.
    /// </summary>
    public static class Database
    {
        private static SQLiteConnection _Connection;
        private static readonly HashSet<Type> _Tables = new HashSet<Type>();

        private static SQLiteConnection ConnectionFor<T>()
        {
            if (_Connection == null)
                _Connection = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "TigerNutrition.db3"));
            // Add is false for a type already seen, so CreateTable runs once per row type in each
            // run of the app.
            if (_Tables.Add(typeof(T)))
                _Connection.CreateTable<T>();
            return _Connection;
        }

        public static List<T> GetRows<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return ConnectionFor<T>().Table<T>().Where(predicate).ToList();
        }

        public static void DeleteRow<T>(int id)
        {
            ConnectionFor<T>().Delete<T>(id);
        }

        public static void InsertOrReplaceRow<T>(T row)
        {
            // A row whose primary key is already stored is replaced whole; any other row is added.
            ConnectionFor<T>().InsertOrReplace(row);
        }
    }
}
