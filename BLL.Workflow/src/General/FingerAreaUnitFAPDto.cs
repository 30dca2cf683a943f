/*
 * Unit fields plus an Audit block flattened onto FingerAreaUnit's audit columns.
 */
namespace Models.Workflow.General
{
    public class FingerAreaUnitFAPDto : FingerAreaUnitModel
    {
        public CreateModifyDto Audit { get; set; }
    }
}
