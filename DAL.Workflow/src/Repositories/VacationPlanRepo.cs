/*
 * Reads a month's plans for the employees of given sections, and adds or updates single plans.
 * Edits are only staged on the shared context and are saved by the unit of work.
 */
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities;
using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using DAL.Workflow.Repository.Interfaces;
using Models.Workflow;
using System.Collections.Generic;
using System.Linq;

namespace DAL.Workflow.Repositories
{
    public class VacationPlanRepo : IVacationPlanRepo
    {
        private readonly WorkflowContext _context;

        public VacationPlanRepo(WorkflowContext context) => _context = context;

        public List<VacationPlanModel> Get(List<int> sectionCodes, int year, int month, int employeeCode, int lang)
        {
            // lang is compared with Languages.Arabic (1); any other value selects the English
            // name.
            var arabic = lang == (int)Languages.Arabic;
            // The nested from with DefaultIfEmpty is a left join: an employee with no plan for
            // that year and month still gets a row, with PlannedDays 0.
            return (from employee in _context.Set<Employee>()
                    where sectionCodes.Contains(employee.SectionCode.Value) && (employeeCode == 0 || employee.EmployeeCode == employeeCode)
                    from plan in _context.Set<WfVacationPlan>()
                                 .Where(p => p.EmployeeCode == employee.EmployeeCode && p.Year == year && p.Month == month)
                                 .DefaultIfEmpty()
                    orderby employee.EmployeeCode
                    select new VacationPlanModel
                    {
                        // Year and Month come from the arguments, not from the plan row, so they
                        // are filled even when plan is null. For example, employee 12 with no row
                        // for month 5 yields 12, month 5, 0 days.
                        EmployeeCode = employee.EmployeeCode,
                        EmployeeName = arabic ? employee.ArabicName : employee.Name,
                        Year = year,
                        Month = month,
                        PlannedDays = plan == null ? 0 : plan.PlannedDays
                    }).ToList();
        }

        public void Edit(WfVacationPlan model)
        {
            // The key values given to Find must follow the key order EmployeeCode, Year, Month set
            // in WorkflowContext.
            var stored = _context.Set<WfVacationPlan>().Find(model.EmployeeCode, model.Year, model.Month);
            if (stored == null)
                _context.Add(model);
            else
                _context.Entry(stored).CurrentValues.SetValues(model);
        }
    }
}
