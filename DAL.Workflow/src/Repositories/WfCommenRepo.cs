/*
 * Exposes the cost center table as an unexecuted query on the shared context for callers to
 * filter.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities;
using DAL.Workflow.Repository.Interfaces;
using System.Linq;

namespace DAL.Workflow.Repositories
{
    public class WfCommenRepo : IWfCommenRepo
    {
        private readonly WorkflowContext _context;

        public WfCommenRepo(WorkflowContext context) => _context = context;

        public IQueryable<CostCenter> GetCostCenterQueryable() => _context.Set<CostCenter>();
    }
}
