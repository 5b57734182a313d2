// Stands in for the Entity Framework 6 provider of SQL Server Compact 4.0 (invariant name
// System.Data.SqlServerCe.4.0): SQL CE store types, SQL written by System.Data.SQLite.EF6, and the
// database (an SQLite file) created from the model's store schema.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        // System.Data.SQLite.EF6 keeps its provider services internal; its public factory cannot hand
        // them out with System.Data.SQLite.Core 1.0.111, so they are taken from the assembly.
        static readonly DbProviderServices Sqlite = (DbProviderServices)typeof(SQLiteProviderFactory).Assembly
            .GetType("System.Data.SQLite.EF6.SQLiteProviderServices").GetField("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Guids are bound as 16-byte blobs, as System.Data.SQLite binds them by default.
        static readonly DbProviderManifest SqliteManifest = Sqlite.GetProviderManifest("BinaryGUID=True");

        protected override string GetDbProviderManifestToken(DbConnection connection) => "4.0";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => new SqlCeProviderManifest();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree) =>
            new SqlCeCommandDefinition(Sqlite.CreateCommandDefinition(SqliteManifest, commandTree));

        // A database exists when its file does; opening never makes one (FailIfMissing).
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection) =>
            File.Exists(((SqlCeConnection)connection).FilePath);

        // Creates the file and one table per entity set of the store model, with its primary key and
        // the foreign keys of the model's referential constraints.
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            SQLiteConnection.CreateFile(((SqlCeConnection)connection).FilePath);
            EntityContainer container = storeItemCollection.GetItems<EntityContainer>().Single();
            using (SqlCeConnection cnn = new SqlCeConnection(connection.ConnectionString))
            {
                cnn.Open();
                foreach (EntitySet set in container.BaseEntitySets.OfType<EntitySet>())
                {
                    List<string> lines = set.ElementType.Properties.Select(p => "[" + p.Name + "] " + p.TypeUsage.EdmType.Name
                        + (p.TypeUsage.Facets.TryGetValue("MaxLength", false, out Facet length) && length.Value is int ? "(" + length.Value + ")" : "")
                        + (p.Nullable ? "" : " NOT NULL")).ToList();
                    lines.Add("PRIMARY KEY (" + Columns(set.ElementType.KeyMembers) + ")");
                    foreach (AssociationSet association in container.BaseEntitySets.OfType<AssociationSet>())
                    {
                        ReferentialConstraint constraint = association.ElementType.ReferentialConstraints.Single();
                        if (association.AssociationSetEnds[constraint.ToRole.Name].EntitySet == set)
                            lines.Add("FOREIGN KEY (" + Columns(constraint.ToProperties) + ") REFERENCES " + Table(association.AssociationSetEnds[constraint.FromRole.Name].EntitySet)
                                + " (" + Columns(constraint.FromProperties) + ")"
                                + (((AssociationEndMember)constraint.FromRole).DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                    }
                    new SqlCeCommand("CREATE TABLE " + Table(set) + " (" + string.Join(", ", lines) + ")", cnn).ExecuteNonQuery();
                }
            }
        }

        static string Table(EntitySet set) => "[" + (set.Table ?? set.Name) + "]";

        static string Columns(IEnumerable<EdmMember> members) => string.Join(", ", members.Select(m => "[" + m.Name + "]"));
    }

    // The store types that SQL CE 4.0 models use, mapped onto EDM's primitive types.
    sealed class SqlCeProviderManifest : DbXmlEnabledProviderManifest
    {
        public SqlCeProviderManifest() : base(XmlReader.Create(typeof(SqlCeProviderManifest).Assembly.GetManifestResourceStream("SqlCeProviderManifest.xml"))) { }

        protected override XmlReader GetDbInformation(string informationType) => null;

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            PrimitiveType edmType = PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind);
            if (edmType.PrimitiveTypeKind == PrimitiveTypeKind.String && storeType.Facets.TryGetValue("MaxLength", false, out Facet length) && length.Value is int)
                return TypeUsage.CreateStringTypeUsage(edmType, true, false, (int)length.Value);
            return TypeUsage.CreateDefaultTypeUsage(edmType);
        }

        public override TypeUsage GetStoreType(TypeUsage edmType) =>
            TypeUsage.CreateDefaultTypeUsage(GetStoreTypes().First(t => t.PrimitiveTypeKind == ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind));
    }

    // Hands EF commands that run through SqlCeConnection.
    sealed class SqlCeCommandDefinition : DbCommandDefinition
    {
        readonly DbCommandDefinition inner;

        public SqlCeCommandDefinition(DbCommandDefinition inner) { this.inner = inner; }

        public override DbCommand CreateCommand() => new SqlCeCommand((SQLiteCommand)inner.CreateCommand(), null);
    }
}
