using System.Collections.Generic;

namespace Models.Workflow.General
{
    public class VacationPlanSearch
    {
        public List<int> SectionCodes { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }

        /// <summary>0 for every employee of the sections.</summary>
        public int EmployeeCode { get; set; }
    }
}
