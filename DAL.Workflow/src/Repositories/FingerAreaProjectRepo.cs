/*
 * Queries projects and units and stages changes to them on the shared context. Nothing here saves,
 * so callers persist the changes through the unit of work. The duplicate checks leave out the
 * project being checked, by its key, so an edited project is not compared with itself.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities.General;
using DAL.Workflow.ExtensionMethods;
using DAL.Workflow.Models;
using DAL.Workflow.Repository.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DAL.Workflow.Repositories
{
    public class FingerAreaProjectRepo : IFingerAreaProjectRepo
    {
        private readonly WorkflowContext _context;

        public FingerAreaProjectRepo(WorkflowContext context) => _context = context;

        private IQueryable<FingerAreaProject> Projects => _context.Set<FingerAreaProject>();

        /// <summary>
        /// Find returns an instance that is already tracked without running a query; otherwise it
        /// loads the row by key.
        /// </summary>
        public FingerAreaProject GetById(int id) => _context.Set<FingerAreaProject>().Find(id);

        /// <summary>
        /// Returns an unexecuted query that callers can extend before it runs.
        /// </summary>
        public IQueryable<FingerAreaProject> GetAll(int fingerAreaCode) =>
            Projects.WhereIf(fingerAreaCode != 0, x => x.FingerAreaCode == fingerAreaCode);

        public List<FingerAreaProject> GetAll() => Projects.ToList();

        /// <summary>
        /// The two filters combine with AND. For example, Name "or" with ProjectCode "P7" keeps the
        /// projects coded P7 whose English or Arabic name contains "or".
        /// </summary>
        public List<FingerAreaProject> GetAll(FingerAreaProjectsSerchModel search) =>
            Projects.WhereIf(!string.IsNullOrEmpty(search.Name), x => x.Name.Contains(search.Name) || x.ArabicName.Contains(search.Name))
                    .WhereIf(!string.IsNullOrEmpty(search.ProjectCode), x => x.ProjectCode == search.ProjectCode)
                    .ToList();

        /// <summary>
        /// Leaving out the model's own key lets an edited project keep its code without counting as
        /// a duplicate.
        /// </summary>
        public bool IsProjectCodeExist(FingerAreaProject model) =>
            Projects.Any(x => x.ProjectCode == model.ProjectCode && x.FingerAreaProjectsCode != model.FingerAreaProjectsCode);

        /// <summary>
        /// A null or empty cost center returns false without a query, so any number of projects may
        /// have none.
        /// </summary>
        public bool CheckUsedCostCenterInAnotherProject(FingerAreaProject model) =>
            !string.IsNullOrEmpty(model.CostCenterCode)
            && Projects.Any(x => x.CostCenterCode == model.CostCenterCode && x.FingerAreaProjectsCode != model.FingerAreaProjectsCode);

        /// <summary>
        /// Compares UnitNumber, not UnitCode, within the same project.
        /// </summary>
        public bool IsFingerAreaUnitsCodeExist(FingerAreaUnit model) =>
            _context.Set<FingerAreaUnit>().Any(x => x.FingerAreaProjectCode == model.FingerAreaProjectCode && x.UnitNumber == model.UnitNumber);

        public void Add(FingerAreaProject model) => _context.Add(model);

        public void Add(List<FingerAreaProject> models) => _context.AddRange(models);

        public void Add(List<FingerAreaUnit> models) => _context.AddRange(models);

        /// <summary>Copies the values onto the stored project, which may be tracked already.</summary>
        public void Edit(FingerAreaProject model)
        {
            // Find returns the tracked instance if there is one. Copying values onto it avoids
            // attaching a second instance with the same key, which EF Core rejects.
            var stored = GetById(model.FingerAreaProjectsCode);
            // With no stored row, Update marks every property of the model as modified.
            if (stored == null)
                _context.Update(model);
            else
                _context.Entry(stored).CurrentValues.SetValues(model);
        }

        /// <summary>
        /// Stages the delete; the row goes at the next save.
        /// </summary>
        public void Remove(FingerAreaProject model) => _context.Remove(model);
    }
}
