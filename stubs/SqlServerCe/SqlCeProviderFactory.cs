// Stands in for System.Data.SqlServerCe.SqlCeProviderFactory (SQL Server Compact 4.0), the ADO.NET
// factory registered under invariant name System.Data.SqlServerCe.4.0.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() => new SqlCeConnection();
    }
}
