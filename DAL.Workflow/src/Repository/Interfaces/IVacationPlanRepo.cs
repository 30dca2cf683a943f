using DAL.Workflow.Entities.General;
using DAL.Workflow.Models;
using System.Collections.Generic;

namespace DAL.Workflow.Repository.Interfaces
{
    public interface IVacationPlanRepo
    {
        /// <summary>
        /// One row for each employee of the sections (employeeCode 0: all of them), with the name in
        /// the language given and the plan stored for that year and month, if any.
        /// </summary>
        List<VacationPlanModel> Get(List<int> sectionCodes, int year, int month, int employeeCode, int lang);

        /// <summary>Adds the plan, or updates the one stored for that employee, year and month.</summary>
        void Edit(WfVacationPlan model);
    }
}
