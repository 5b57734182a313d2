/*
 * Entity Framework DbContext that exposes one DbSet for each of the eight entity classes in this
 * namespace. The repositories receive it as their DbContext, and SiteRepository also casts its
 * context back to this type.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;


namespace FenveRia.DAL
{
    public partial class FenveRiaDBEntities : DbContext
    {
        /// <summary>
        /// Reads the connection string named FenveRiaDBEntities from the application configuration
        /// file.
        /// </summary>
        public FenveRiaDBEntities()
            : base("name=FenveRiaDBEntities")
        {
        }
    
        /// <summary>
        /// Throwing UnintentionalCodeFirstException stops Entity Framework from building the model
        /// from these classes by convention. The mapping must therefore come from the model
        /// referenced by the configured connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }
    
        /// <summary>
        /// DbContext fills in these DbSet properties when it is constructed, so they are not null
        /// once the constructor has run.
        /// </summary>
        public virtual DbSet<CalibrationEntities> CalibrationEntities { get; set; }
        public virtual DbSet<CalibrationPointEntities> CalibrationPointEntities { get; set; }
        public virtual DbSet<CompanyEntities> CompanyEntities { get; set; }
        public virtual DbSet<SensorCalibrationEntities> SensorCalibrationEntities { get; set; }
        public virtual DbSet<SensorCalibrationPointEntities> SensorCalibrationPointEntities { get; set; }
        public virtual DbSet<SensorEntities> SensorEntities { get; set; }
        public virtual DbSet<SiteEntities> SiteEntities { get; set; }
        public virtual DbSet<UserEntities> UserEntities { get; set; }
    }
}
