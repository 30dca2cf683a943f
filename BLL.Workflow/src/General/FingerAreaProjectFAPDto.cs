/*
 * Project fields plus an Audit block that the mapper flattens onto the entity.
 */
namespace Models.Workflow.General
{
    public class FingerAreaProjectFAPDto : FingerAreaProjectsDto
    {
        public CreateModifyDto Audit { get; set; }
    }
}
