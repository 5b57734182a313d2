/*
 * Entity Framework context bound to the RemoteNetworkEntitiesEntities connection string, exposing
 * Networks rows.
 */
namespace SensorCommunication.DALayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class RemoteNetworkEntitiesEntities : DbContext
    {
        public RemoteNetworkEntitiesEntities()
            : base("name=RemoteNetworkEntitiesEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing stops Entity Framework from building a model from code classes.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Networks> Networks { get; set; }
    }
}
