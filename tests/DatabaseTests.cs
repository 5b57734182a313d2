using System;
using System.Data.SQLite;
using System.Data.SqlServerCe;
using System.IO;
using Dalvevio.DatabaseOperations_SqlCe4_0;
using Xunit;

namespace FenveRia.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void AddColumnMakesColumnExist()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sdf");
            SQLiteConnection.CreateFile(path);
            string connectionString = SQLCETasks.CreateConnectionString(path, "");
            using (SqlCeConnection connection = new SqlCeConnection(connectionString))
            {
                connection.Open();
                new SqlCeCommand("CREATE TABLE [SiteEntities] ([ID] uniqueidentifier NOT NULL PRIMARY KEY)", connection).ExecuteNonQuery();
            }

            Assert.False(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));
            SQLCETasks.AddColumn("SiteEntities", "DNSIdentity", "DalvevioTest", 100, connectionString);
            Assert.True(SQLCETasks.ColumnExists("SiteEntities", "DNSIdentity", connectionString));
            File.Delete(path);
        }
    }
}
