// Stands in for System.Data.SqlServerCe.SqlCeConnection (SQL Server Compact 4.0): the .sdf file
// named by the SQL CE connection string is an SQLite file, opened through System.Data.SQLite.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        internal readonly SQLiteConnection Inner = new SQLiteConnection();
        internal string FilePath;
        string connectionString;

        // EF follows the connection's state through StateChange.
        public SqlCeConnection() { Inner.StateChange += (sender, e) => OnStateChange(e); }

        public SqlCeConnection(string connectionString) : this() { ConnectionString = connectionString; }

        // SQL CE keys: "Data Source" (or "DataSource") with |DataDirectory|; the password is not used.
        // As in SQL CE, opening a missing file fails, and foreign keys are enforced.
        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value;
                DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = value };
                object source;
                if (!builder.TryGetValue("Data Source", out source))
                    builder.TryGetValue("DataSource", out source);
                FilePath = ((string)source ?? "").Replace("|DataDirectory|", AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory).Replace('\\', '/');
                Inner.ConnectionString = new SQLiteConnectionStringBuilder { DataSource = FilePath, FailIfMissing = true, ForeignKeys = true }.ConnectionString;
            }
        }

        public override string Database => Inner.Database;
        public override string DataSource => FilePath;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        protected override DbProviderFactory DbProviderFactory => SqlCeProviderFactory.Instance;

        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);

        public new SqlCeCommand CreateCommand() => new SqlCeCommand(new SQLiteCommand(), this);
        protected override DbCommand CreateDbCommand() => CreateCommand();

        // SQLite has Serializable and ReadCommitted only; stronger levels such as RepeatableRead become Serializable.
        public new SqlCeTransaction BeginTransaction(IsolationLevel isolationLevel) =>
            new SqlCeTransaction(this, Inner.BeginTransaction(isolationLevel == IsolationLevel.ReadCommitted ? isolationLevel : IsolationLevel.Serializable));
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => BeginTransaction(isolationLevel);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
