namespace DAL.Workflow.Entities.General
{
    /// <summary>An employee's planned vacation days in one month.</summary>
    public class WfVacationPlan
    {
        public int EmployeeCode { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public int PlannedDays { get; set; }
    }
}
