/*
 * Maps SQLite rows to plain objects by reflection: the table name is the row type's name and each
 * column pairs with a public instance field of the same name. One connection is opened at
 * construction and reused by every call. Insert and Update build their SQL from the field list and
 * bind each field as a same-named parameter, and Update needs one field marked as primary key by
 * ColumnAttribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using jalriNor.Datas.Sqlites.Orm.Attributes;
using Microsoft.Data.Sqlite;

namespace jalriNor.Datas.Sqlites.Orm
{
    /// <summary>
    /// Rows of a SQLite database as objects: the table is named after the row class and its columns
    /// after the class's public fields.
    /// </summary>
    public class SqliteOrmModel
    {
        private readonly SqliteConnection connection;

        public SqliteOrmModel(string path)
        {
            connection = new SqliteConnection("Data Source=" + path);
            connection.Open();
        }

        /// <summary>
        /// Every row of T's table, in table order.
        /// </summary>
        public List<T> SelectAll<T>() where T : new()
        {
            List<T> rows = new List<T>();
            using (SqliteCommand command = connection.CreateCommand())
            {
                // ORDER BY rowid returns rows in rowid order rather than whatever order SQLite
                // picks.
                command.CommandText = string.Format("SELECT * FROM [{0}] ORDER BY rowid", typeof(T).Name);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            FieldInfo field = typeof(T).GetField(reader.GetName(i));
                            // Columns with no matching field are skipped and NULL leaves the
                            // field's default; ChangeType turns SQLite's Int64 into the field
                            // type, so an INTEGER 1 read into a bool field such as Got becomes
                            // true.
                            if (field != null && !reader.IsDBNull(i))
                                field.SetValue(row, Convert.ChangeType(reader.GetValue(i), field.FieldType, CultureInfo.InvariantCulture));
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Writes the row's fields to the row with the same primary key; returns the rows changed.
        /// </summary>
        public int Update<T>(T row)
        {
            // First throws when no field carries IsPrimaryKey, so Update cannot run on such a
            // type.
            FieldInfo key = Fields<T>().First(IsKey);
            FieldInfo[] values = Fields<T>().Where(f => !IsKey(f)).ToArray();
            // For CashShop this gives UPDATE [CashShop] SET [num]=@num,[price]=@price WHERE
            // [id]=@id; all fields are bound so @id has a value.
            return Execute(string.Format("UPDATE [{0}] SET {1} WHERE [{2}]=@{2}", typeof(T).Name,
                string.Join(",", values.Select(f => string.Format("[{0}]=@{0}", f.Name))), key.Name), row, Fields<T>());
        }

        /// <summary>
        /// Adds the row to T's table.
        /// </summary>
        public int Insert<T>(T row)
        {
            FieldInfo[] fields = Fields<T>();
            return Execute(string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})", typeof(T).Name,
                string.Join(",", fields.Select(f => "[" + f.Name + "]")), string.Join(",", fields.Select(f => "@" + f.Name))), row, fields);
        }

        private int Execute(string sql, object row, FieldInfo[] fields)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                foreach (FieldInfo f in fields)
                    command.Parameters.AddWithValue("@" + f.Name, f.GetValue(row) ?? DBNull.Value);
                return command.ExecuteNonQuery();
            }
        }

        private static FieldInfo[] Fields<T>()
        {
            return typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
        }

        private static bool IsKey(FieldInfo field)
        {
            ColumnAttribute column = field.GetCustomAttribute<ColumnAttribute>();
            return column != null && column.IsPrimaryKey;
        }
    }
}
