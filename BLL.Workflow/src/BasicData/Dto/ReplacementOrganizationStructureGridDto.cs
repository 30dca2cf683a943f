namespace Models.Workflow.BasicData.Dto
{
    /// <summary>A unit headed by the manager, as the replacement grid shows it.</summary>
    public class ReplacementOrganizationStructureGridDto
    {
        public int OrganizationStructureTypeCode { get; set; }
        public string OrganizationStructureTypeName { get; set; }
        public string OrganizationStructureCode { get; set; }
        public string OrganizationStructureName { get; set; }
        public bool IsSelected { get; set; }
        public int? ReplacementEmployeeCode { get; set; }
    }
}
