using IntegrationService.DAO.Entity;
using IntegrationService.DataAccess.Entity;
using IntegrationService.DataAccess.Entity.HR;
using System.Data.Entity;

namespace IntegrationService.DataAccess
{
    /// <summary>
    /// Entity Framework context over the database of the "Logo" connection string. The tables and
    /// views come from the SH_Scripts and SH_Views_* scripts, so the context creates nothing.
    /// </summary>
    public class IntegrationServiceContext : DbContext
    {
        static IntegrationServiceContext()
        {
            Database.SetInitializer<IntegrationServiceContext>(null);
        }

        public IntegrationServiceContext() : base("name=Logo")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.Ignore<NEntity>();
            modelBuilder.Entity<CompanyEntity>();
            modelBuilder.Entity<LocationEntity>();
            modelBuilder.Entity<ProfessionEntity>();
            modelBuilder.Entity<PositionEntity>();
            modelBuilder.Entity<DepartmentEntity>();
            modelBuilder.Entity<DepartmentUnitEntity>();
            modelBuilder.Entity<EmployeeEntity>();
            modelBuilder.Entity<LogEntity>();
            modelBuilder.Entity<TransformChangeEntity>();
            modelBuilder.Entity<TransformChangeHistoryEntity>();
        }
    }
}
