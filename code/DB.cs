using System;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Npgsql;
using NpgsqlTypes;

namespace Jalsano.TDS.DataLayer.DataObjects
{
    /// <summary>
    /// The TDS database (PostgreSQL, connection string "TDS"). Table and column names are written
    /// in lower case, so a DataTable column matches the table column of the same name in any case.
    /// </summary>
    public static class DB
    {
        /// <summary>
        /// Inserts every row of the table into tableName in one transaction. False, with nothing
        /// inserted, when any row fails.
        /// </summary>
        public static bool BulkInsert(DataTable table, string tableName)
        {
            return Insert(new[] { table }, new[] { tableName });
        }

        /// <summary>
        /// Inserts every table of the set, each into the table its TableName names, in one
        /// transaction.
        /// </summary>
        public static bool BulkInsert(DataSet tables)
        {
            DataTable[] all = tables.Tables.Cast<DataTable>().ToArray();
            return Insert(all, all.Select(table => table.TableName).ToArray());
        }

        /// <summary>
        /// Runs a query whose values are written @p0, @p1 ... in the order given, and returns its
        /// rows.
        /// </summary>
        public static DataTable Query(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(sql, connection, values))
            using (NpgsqlDataAdapter adapter = new NpgsqlDataAdapter(command))
            {
                DataTable table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>
        /// Runs statements whose values are written @p0, @p1 ... and returns the rows they changed.
        /// Several statements in one call run in one transaction.
        /// </summary>
        public static int Execute(string sql, params object[] values)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = Command(sql, connection, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static NpgsqlConnection Open()
        {
            NpgsqlConnection connection = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["TDS"].ConnectionString);
            connection.Open();
            return connection;
        }

        private static NpgsqlCommand Command(string sql, NpgsqlConnection connection, object[] values)
        {
            NpgsqlCommand command = new NpgsqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("p" + i, ToDbValue(values[i]));
            }
            return command;
        }

        private static bool Insert(DataTable[] tables, string[] tableNames)
        {
            try
            {
                using (NpgsqlConnection connection = Open())
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    for (int i = 0; i < tables.Length; i++)
                    {
                        InsertRows(tables[i], tableNames[i], connection, transaction);
                    }
                    transaction.Commit();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Disposing the uncommitted transaction has rolled it back.
                Trace.TraceError("BulkInsert failed: " + ex);
                return false;
            }
        }

        private static void InsertRows(DataTable table, string tableName, NpgsqlConnection connection, NpgsqlTransaction transaction)
        {
            if (table.Rows.Count == 0)
            {
                return;
            }
            DataColumn[] columns = table.Columns.Cast<DataColumn>().ToArray();
            string sql = "INSERT INTO " + Name(tableName)
                + " (" + string.Join(", ", columns.Select(column => Name(column.ColumnName))) + ")"
                + " VALUES (" + string.Join(", ", columns.Select((column, i) => "@p" + i)) + ")";
            using (NpgsqlCommand command = new NpgsqlCommand(sql, connection, transaction))
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    command.Parameters.Add(new NpgsqlParameter("p" + i, DbType(columns[i].DataType)));
                }
                command.Prepare();
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        command.Parameters[i].Value = ToDbValue(row[i]);
                    }
                    command.ExecuteNonQuery();
                }
            }
        }

        private static string Name(string name)
        {
            return "\"" + name.ToLowerInvariant() + "\"";
        }

        /// <summary>
        /// The parameter type of a column, so that a null goes in typed too. Enums are integers and
        /// chars text.
        /// </summary>
        private static NpgsqlDbType DbType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: return NpgsqlDbType.Boolean;
                case TypeCode.Byte:
                case TypeCode.Int16: return NpgsqlDbType.Smallint;
                case TypeCode.Int32: return NpgsqlDbType.Integer;
                case TypeCode.Int64: return NpgsqlDbType.Bigint;
                case TypeCode.Single: return NpgsqlDbType.Real;
                case TypeCode.Double: return NpgsqlDbType.Double;
                case TypeCode.Decimal: return NpgsqlDbType.Numeric;
                case TypeCode.DateTime: return NpgsqlDbType.Timestamp;
                default: return NpgsqlDbType.Text;
            }
        }

        private static object ToDbValue(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                return Convert.ToInt32(value);
            }
            if (value is char)
            {
                return value.ToString();
            }
            return value;
        }
    }
}
