using DAL.Workflow.Entities;

namespace DAL.Workflow.Models
{
    /// <summary>A WF_ReplacementOrganizationStructures row as the payroll sync reads it.</summary>
    public class ReplacementOrganizationStructureModel : ReplacementOrganizationStructure
    {
    }
}
