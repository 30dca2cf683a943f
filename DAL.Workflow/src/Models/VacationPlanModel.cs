/*
 * One employee's plan for a month, with the name in the chosen language.
 */
namespace DAL.Workflow.Models
{
    public class VacationPlanModel
    {
        public int EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int PlannedDays { get; set; }
    }
}
