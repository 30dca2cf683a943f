/*
 * Exposes the replacement rows as an unexecuted query on the shared context, so callers' filters
 * are translated when they enumerate it.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities;
using DAL.Workflow.Repository.Interfaces;
using System.Linq;

namespace DAL.Workflow.Repositories
{
    public class ReplacementOrganizationStructureRepo : IReplacementOrganizationStructureRepo
    {
        private readonly WorkflowContext _context;

        public ReplacementOrganizationStructureRepo(WorkflowContext context) => _context = context;

        public IQueryable<ReplacementOrganizationStructure> GetAll() => _context.Set<ReplacementOrganizationStructure>();
    }
}
