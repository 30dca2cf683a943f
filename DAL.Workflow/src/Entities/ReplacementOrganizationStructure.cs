namespace DAL.Workflow.Entities
{
    /// <summary>A unit whose manager a request replaces, and the employee who replaces him.</summary>
    public class ReplacementOrganizationStructure
    {
        public long RequestCode { get; set; }
        public int RequestTypeCode { get; set; }
        public int OrganizationStructureTypeCode { get; set; }
        public string OrganizationStructureCode { get; set; }
        public int? ReplacementEmployeeCode { get; set; }
    }
}
