using System;
using System.Data;
using System.Data.SqlServerCe;

namespace Dalvevio.DatabaseOperations_SqlCe4_0
{
    /// <summary>
    /// Each method here opens its own short-lived connection. Schema changes are therefore
    /// committed at once and are not part of any transaction started in DataSetToSqlCE.
    /// </summary>
    public class SQLCETasks
    {
        /// <summary>
        /// Creates a connection string that can be passed to a SqlCeConnection object.
        /// </summary>
        /// <param name="Path"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string CreateConnectionString(string Path, string Password)
        {
            //return an encrypted connection string - this is the connection string for all the tables in the sql ce database as it then has the password associated with it.
            return string.Format("DataSource=\"{0}\"; Password='{1}'", Path, Password);
        }

        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Adds a column into the SQLCE database of int type
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Value"></param>
        public static void AddColumn(string TableName, string ColumnName, int Value, string connectionString)
        {
            // ALTER TABLE ... ADD gives every existing row NULL in the new column. The Value
            // argument is only used to choose this overload and is never written to the file.
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                SqlCeCommand command = new SqlCeCommand("ALTER TABLE " + QuoteIdentifier(TableName) + " ADD " + QuoteIdentifier(ColumnName) + " int", CNN);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a column into the sqlce database of float type.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Value"></param>
        public static void AddColumn(string TableName, string ColumnName, float Value, string connectionString)
        {
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                SqlCeCommand command = new SqlCeCommand("ALTER TABLE " + QuoteIdentifier(TableName) + " ADD " + QuoteIdentifier(ColumnName) + " float", CNN);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a column into the sqlce database of bit type.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Value"></param>
        public static void AddColumn(string TableName, string ColumnName, bool Value, string connectionString)
        {
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                SqlCeCommand command = new SqlCeCommand("ALTER TABLE " + QuoteIdentifier(TableName) + " ADD " + QuoteIdentifier(ColumnName) + " bit", CNN);
                command.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Adds a column into the sqlce database of nvarchar(length) type.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Value"></param>
        public static void AddColumn(string TableName, string ColumnName, string Value, int ValueLength, string connectionString)
        {
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                // ValueLength is written straight into the type. SQL Server Compact rejects
                // nvarchar lengths outside 1 to 4000, and a zero or negative length fails when the
                // command is executed.
                SqlCeCommand command = new SqlCeCommand("ALTER TABLE " + QuoteIdentifier(TableName) + " ADD " + QuoteIdentifier(ColumnName) + " nvarchar("+ValueLength.ToString()+")", CNN);
                command.ExecuteNonQuery();
            }


        }

        /// <summary>
        /// Gets the number of rows that are present in a given table.
        /// </summary>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public static int GetRowCount(string TableName, string connectionString)
        {
            int RowCount = 0;

            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                SqlCeCommand command = new SqlCeCommand("SELECT COUNT(*) FROM " + QuoteIdentifier(TableName), CNN);
                // COUNT(*) always returns a single row, so ExecuteScalar is never null here. The
                // conversion is only a cast to int.
                RowCount = Convert.ToInt32(command.ExecuteScalar());
            }
            return RowCount;
        }


        /// <summary>
        /// Executes a sql statement against the database to edit the type of a column in a given table.
        /// This is to be used for a field that needs to be converted from one type to another.
        /// Unfortunatly there is no dynamic aspect to this code - we don't know the datatypes that we should be converting
        /// from and to ahead of time.
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="NewType"></param>
        /// <returns></returns>
        public static void ColumnConvert(string TableName, string ColumnName, string NewType, string connectionString)
        {
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                // NewType is put into the statement as it is and is not quoted, so it must be a
                // valid type name. Existing values have to be convertible to the new type, or the
                // statement fails and the column stays unchanged.
                SqlCeCommand command = new SqlCeCommand("ALTER TABLE " + QuoteIdentifier(TableName) + " ALTER COLUMN " + QuoteIdentifier(ColumnName) + " " + NewType, CNN);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Checks to see if a given column exists in a table in a SqlCE database.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public static bool ColumnExists(string tableName, string columnName, string connectionString)
        {
            using (SqlCeConnection CNN = new SqlCeConnection(connectionString))
            {
                CNN.Open();
                string query = @"
                            SELECT 1
                            FROM INFORMATION_SCHEMA.COLUMNS
                            WHERE TABLE_NAME = @tableName
                            AND COLUMN_NAME = @columnName";

                SqlCeCommand command = CNN.CreateCommand();
                command.CommandText = query;

                // The names are passed as parameters, so they need no quoting here. 128 characters
                // is the longest name these schema columns can hold.
                SqlCeParameter p1 = new SqlCeParameter("@tableName", SqlDbType.NVarChar,128);
                p1.Value = tableName;
                command.Parameters.Add(p1);

                SqlCeParameter p2 = new SqlCeParameter("@columnName", SqlDbType.NVarChar,128);
                p2.Value = columnName;
                command.Parameters.Add(p2);

                // ExecuteScalar returns null when no row matched, so a missing table or column
                // gives false, not an error.
                return command.ExecuteScalar() == null ? false : true;
            }
        }
    }
}
