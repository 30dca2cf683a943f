using DAL.Workflow.Models;

namespace Models.Workflow.General
{
    /// <summary>An employee's plan for one month, with the employee's name.</summary>
    public class VacationPlanDto : VacationPlanModel
    {
    }
}
