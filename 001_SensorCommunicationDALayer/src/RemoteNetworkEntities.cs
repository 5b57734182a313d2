/*
 * Entity Framework context, named by the RemoteNetworkEntities connection string, that every
 * database method in RemoteNetworkActions opens.
 */
namespace SensorCommunication.DALayer
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public class RemoteNetworkEntities : DbContext
    {
        public RemoteNetworkEntities()
            : base("name=RemoteNetworkEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Model building from code classes is refused here.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Network> Networks { get; set; }
    }
}
