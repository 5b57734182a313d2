// Stands in for System.Data.SqlServerCe.SqlCeCommand, SqlCeParameter, SqlCeParameterCollection and
// SqlCeDataReader (SQL Server Compact 4.0): the command runs as an SQLite command; SQL CE's
// INFORMATION_SCHEMA.COLUMNS view is answered from SQLite's table list and pragma_table_info.
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        internal readonly SQLiteCommand Inner;
        SqlCeConnection connection;
        SqlCeTransaction transaction;

        public SqlCeCommand(string commandText, SqlCeConnection connection) : this(new SQLiteCommand(), connection)
        {
            CommandText = commandText;
        }

        internal SqlCeCommand(SQLiteCommand inner, SqlCeConnection connection)
        {
            Inner = inner;
            Connection = connection;
        }

        public override string CommandText
        {
            get { return Inner.CommandText; }
            set
            {
                // Unlike SQL Server Compact, where INFORMATION_SCHEMA.COLUMNS is a built-in view
                // with many columns, this stub rewrites that name into an SQLite subquery giving
                // only TABLE_NAME and COLUMN_NAME for each table, and CommandText then reads back
                // the rewritten text.
                Inner.CommandText = value == null ? null : Regex.Replace(value, @"\bINFORMATION_SCHEMA\.COLUMNS\b",
                    "(SELECT t.name AS TABLE_NAME, c.name AS COLUMN_NAME FROM sqlite_master t JOIN pragma_table_info(t.name) c WHERE t.type = 'table') AS COLUMNS",
                    RegexOptions.IgnoreCase);
            }
        }

        public override int CommandTimeout { get { return Inner.CommandTimeout; } set { Inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return Inner.CommandType; } set { Inner.CommandType = value; } }
        public override bool DesignTimeVisible { get { return Inner.DesignTimeVisible; } set { Inner.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return Inner.UpdatedRowSource; } set { Inner.UpdatedRowSource = value; } }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (SqlCeConnection)value;
                Inner.Connection = connection?.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (SqlCeTransaction)value;
                Inner.Transaction = transaction?.Inner;
            }
        }

        public new SqlCeParameterCollection Parameters => new SqlCeParameterCollection(Inner.Parameters);
        protected override DbParameterCollection DbParameterCollection => Inner.Parameters;
        protected override DbParameter CreateDbParameter() => Inner.CreateParameter();

        public override void Cancel() => Inner.Cancel();
        public override void Prepare() => Inner.Prepare();
        /// <summary>
        /// Statements run in SQLite's SQL dialect, not in SQL Server Compact's.
        /// </summary>
        public override int ExecuteNonQuery() => Inner.ExecuteNonQuery();
        public override object ExecuteScalar() => Inner.ExecuteScalar();
        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior) => new SqlCeDataReader(Inner.ExecuteReader(behavior));
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Inner.ExecuteReader(behavior);
    }

    public sealed class SqlCeParameter
    {
        internal readonly SQLiteParameter Inner;

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size)
        {
            Inner = new SQLiteParameter(parameterName, new Data.SqlClient.SqlParameter { SqlDbType = dbType }.DbType, size);
        }

        public object Value { get { return Inner.Value; } set { Inner.Value = value; } }
    }

    public sealed class SqlCeParameterCollection
    {
        readonly SQLiteParameterCollection inner;

        internal SqlCeParameterCollection(SQLiteParameterCollection inner) { this.inner = inner; }

        public SqlCeParameter Add(SqlCeParameter value)
        {
            inner.Add(value.Inner);
            return value;
        }
    }

    public sealed class SqlCeDataReader
    {
        readonly DbDataReader inner;

        internal SqlCeDataReader(DbDataReader inner) { this.inner = inner; }

        public DataTable GetSchemaTable() => inner.GetSchemaTable();
    }
}
