// Stands in for System.Data.SqlServerCe.SqlCeDataAdapter and SqlCeCommandBuilder (SQL Server
// Compact 4.0): the builder lets System.Data.SQLite's command builder write the commands.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            SelectCommand = new SqlCeCommand(selectCommandText, selectConnection);
        }
    }

    public sealed class SqlCeCommandBuilder
    {
        readonly SqlCeCommand select;
        readonly SQLiteCommandBuilder builder;

        public SqlCeCommandBuilder(SqlCeDataAdapter adapter)
        {
            select = (SqlCeCommand)adapter.SelectCommand;
            // This builder is tied to a separate SQLite adapter, so unlike SQL Server Compact's
            // builder it gives this adapter's Update no commands.
            builder = new SQLiteCommandBuilder(new SQLiteDataAdapter(select.Inner));
        }

        public SqlCeCommand GetInsertCommand() => new SqlCeCommand(builder.GetInsertCommand(), (SqlCeConnection)select.Connection);
        public SqlCeCommand GetUpdateCommand() => new SqlCeCommand(builder.GetUpdateCommand(), (SqlCeConnection)select.Connection);
        public SqlCeCommand GetDeleteCommand() => new SqlCeCommand(builder.GetDeleteCommand(), (SqlCeConnection)select.Connection);
    }
}
