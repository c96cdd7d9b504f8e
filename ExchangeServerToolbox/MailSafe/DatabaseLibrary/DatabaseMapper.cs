using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Npgsql;

namespace Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary
{
    /// <summary>
    /// Maps objects to tables of the archive database: a table per class, named as the class, a
    /// column per public property; the property Id is the generated key.
    /// </summary>
    public static class DatabaseMapper
    {
        private const string cKey = "Id";

        /// <summary>
        /// An open connection to the database of MailSafeEngine.Settings.
        /// </summary>
        public static NpgsqlConnection OpenConnection()
        {
            NpgsqlConnection connection = new NpgsqlConnection(MailSafeEngine.Settings.DatabaseConnectionString);
            try
            {
                connection.Open();
                return connection;
            }
            catch (Exception ex)
            {
                connection.Dispose();
                throw new DatabaseConnectionException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Creates the table of pObject's class; with pUpdate, adds the columns an older table lacks.
        /// </summary>
        public static void AddMappingObject(object pObject, bool pUpdate)
        {
            Type type = pObject.GetType();
            IEnumerable<string> columns = Properties(type).Select(p => Quote(p.Name) + " " + ColumnType(p));
            using (NpgsqlConnection connection = OpenConnection())
            {
                Execute(connection, "CREATE TABLE IF NOT EXISTS " + Quote(type.Name) + " (" + string.Join(", ", columns) + ")");
                if (pUpdate)
                {
                    foreach (string column in columns)
                        Execute(connection, "ALTER TABLE " + Quote(type.Name) + " ADD COLUMN IF NOT EXISTS " + column);
                }
            }
        }

        /// <summary>
        /// Indexes each text and date column of the table pTableName.
        /// </summary>
        public static void CreateIndices(string pTableName)
        {
            using (NpgsqlConnection connection = OpenConnection())
            {
                List<string> columns = new List<string>();
                using (NpgsqlCommand command = new NpgsqlCommand("SELECT column_name FROM information_schema.columns WHERE table_name = @table AND data_type IN ('text', 'timestamp without time zone')", connection))
                {
                    command.Parameters.AddWithValue("table", pTableName);
                    using (NpgsqlDataReader reader = command.ExecuteReader())
                        while (reader.Read())
                            columns.Add(reader.GetString(0));
                }
                foreach (string column in columns)
                    Execute(connection, "CREATE INDEX IF NOT EXISTS " + Quote(pTableName + "_" + column) + " ON " + Quote(pTableName) + " (" + Quote(column) + ")");
            }
        }

        /// <summary>
        /// Inserts pObject as a row of its table and gives its new Id.
        /// </summary>
        public static int Insert(NpgsqlConnection pConnection, object pObject)
        {
            PropertyInfo[] properties = Properties(pObject.GetType()).Where(p => p.Name != cKey).ToArray();
            using (NpgsqlCommand command = new NpgsqlCommand("INSERT INTO " + Quote(pObject.GetType().Name) + " (" + string.Join(", ", properties.Select(p => Quote(p.Name))) + ") VALUES (" + string.Join(", ", properties.Select(p => "@" + p.Name)) + ") RETURNING " + Quote(cKey), pConnection))
            {
                foreach (PropertyInfo property in properties)
                    command.Parameters.AddWithValue(property.Name, property.GetValue(pObject, null) ?? DBNull.Value);
                return (int)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// A table or column name as PostgreSQL keeps its case.
        /// </summary>
        public static string Quote(string pName)
        {
            return "\"" + pName + "\"";
        }

        private static IEnumerable<PropertyInfo> Properties(Type pType)
        {
            return pType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        }

        private static string ColumnType(PropertyInfo pProperty)
        {
            if (pProperty.Name == cKey)
                return "serial PRIMARY KEY";
            if (pProperty.PropertyType == typeof(DateTime))
                return "timestamp";
            if (pProperty.PropertyType == typeof(int))
                return "integer";
            if (pProperty.PropertyType == typeof(byte[]))
                return "bytea";
            return "text";
        }

        private static void Execute(NpgsqlConnection pConnection, string pSql)
        {
            using (NpgsqlCommand command = new NpgsqlCommand(pSql, pConnection))
                command.ExecuteNonQuery();
        }
    }
}
