/*
 * Gives every repository the same context, so changes staged through any of them are saved
 * together by SaveChanges or Commit. When LogData is set, Commit saves the changes and then writes
 * a WF_LogData row in a second save. The row names the user and each changed table.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Repositories;
using DAL.Workflow.Repository.Interfaces;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;

namespace DAL.Workflow
{
    public class UnitOfWork : IUnitOfWork
    {
        private readonly WorkflowContext _context;

        public UnitOfWork(WorkflowContext context)
        {
            _context = context;
            // Each repository receives this same context instance, so their staged changes share
            // one change tracker.
            FingerAreaProjectRepo = new FingerAreaProjectRepo(context);
            WfCommenRepo = new WfCommenRepo(context);
            ConfigParametersRepo = new ConfigParametersRepo(context);
            ReplacementOrganizationStructureRepo = new ReplacementOrganizationStructureRepo(context);
            VacationPlanRepo = new VacationPlanRepo(context);
        }

        public IFingerAreaProjectRepo FingerAreaProjectRepo { get; }
        public IWfCommenRepo WfCommenRepo { get; }
        public IConfigParametersRepo ConfigParametersRepo { get; }
        public IReplacementOrganizationStructureRepo ReplacementOrganizationStructureRepo { get; }
        public IVacationPlanRepo VacationPlanRepo { get; }
        public LogData LogData { get; set; }

        /// <summary>
        /// Saves without writing a log row.
        /// </summary>
        public int SaveChanges() => _context.SaveChanges();

        /// <summary>
        /// Saves the pending changes and returns their count. With LogData set, a log row then
        /// records the user and the tables changed.
        /// </summary>
        public int Commit()
        {
            // The action text is read before saving, because SaveChanges resets the entries to
            // Unchanged. Two new projects give "Added FingerAreaProjects, Added
            // FingerAreaProjects". A new row copying only UserCode is built for each commit, so
            // the caller's LogData is never itself added to the context.
            var log = LogData == null ? null : new LogData
            {
                UserCode = LogData.UserCode,
                ActionDate = DateTime.Now,
                Action = string.Join(", ", _context.ChangeTracker.Entries()
                                        .Where(e => e.State == EntityState.Added || e.State == EntityState.Modified || e.State == EntityState.Deleted)
                                        .Select(e => e.State + " " + e.Metadata.GetTableName()))
            };
            // If this save throws, no log row is written.
            var count = SaveChanges();
            if (log != null)
            {
                _context.Add(log);
                // The log row's save is not counted in the returned value.
                SaveChanges();
            }
            return count;
        }
    }
}
