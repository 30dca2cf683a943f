/*
 * A project's unit; the repository's duplicate check compares UnitNumber within one
 * FingerAreaProjectCode.
 */
namespace Models.Workflow.General
{
    public class FingerAreaUnitModel
    {
        public int FingerAreaProjectCode { get; set; }
        public string UnitCode { get; set; }
        public string UnitNumber { get; set; }
    }
}
