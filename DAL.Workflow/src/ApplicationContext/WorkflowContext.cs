/*
 * Maps the workflow entities to their tables, keys and renamed columns in EF Core. The unit of
 * work gives one instance of this context to every repository, so they all see and save the same
 * tracked changes.
 */
using DAL.Workflow.Entities;
using DAL.Workflow.Entities.General;
using Microsoft.EntityFrameworkCore;

namespace DAL.Workflow.ApplicationContext
{
    /// <summary>The workflow database; the host passes the provider and connection in the options.</summary>
    public class WorkflowContext : DbContext
    {
        public WorkflowContext(DbContextOptions<WorkflowContext> options) : base(options)
        {
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<FingerAreaProject>(e =>
            {
                e.ToTable("FingerAreaProjects");
                e.HasKey(x => x.FingerAreaProjectsCode);
            });
            modelBuilder.Entity<FingerAreaUnit>(e =>
            {
                e.ToTable("FingerAreaUnits");
                e.HasKey(x => x.FingerAreaUnitsCode);
            });
            modelBuilder.Entity<WfVacationPlan>(e =>
            {
                e.ToTable("WF_VacationPlan");
                // The key order EmployeeCode, Year, Month is the order in which
                // VacationPlanRepo.Edit passes values to Find. The key allows one plan per
                // employee per month.
                e.HasKey(x => new { x.EmployeeCode, x.Year, x.Month });
            });
            modelBuilder.Entity<CostCenter>(e =>
            {
                e.ToTable("CostCenter");
                // The CLR property is CostCenter1 because a C# member cannot share its class's
                // name; the column keeps the name CostCenter.
                e.HasKey(x => x.CostCenter1);
                e.Property(x => x.CostCenter1).HasColumnName("CostCenter");
            });
            modelBuilder.Entity<ConfigParameter>(e =>
            {
                e.ToTable("ConfigParameter");
                e.HasKey(x => x.ConfigKey);
            });
            modelBuilder.Entity<Employee>(e =>
            {
                e.ToTable("Employees");
                e.HasKey(x => x.EmployeeCode);
                e.Property(x => x.ArabicName).HasColumnName("Arabic_Name");
            });
            modelBuilder.Entity<ReplacementOrganizationStructure>(e =>
            {
                e.ToTable("WF_ReplacementOrganizationStructures");
                // One row for each request, request type, unit type and unit code, so a request
                // names each unit only once.
                e.HasKey(x => new { x.RequestCode, x.RequestTypeCode, x.OrganizationStructureTypeCode, x.OrganizationStructureCode });
            });
            // No key is configured, so EF Core uses the Id property by convention.
            modelBuilder.Entity<LogData>().ToTable("WF_LogData");
        }
    }
}
