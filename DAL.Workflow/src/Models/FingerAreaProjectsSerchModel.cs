namespace DAL.Workflow.Models
{
    /// <summary>Project search; an empty field does not filter.</summary>
    public class FingerAreaProjectsSerchModel
    {
        /// <summary>Part of the name, in either language.</summary>
        public string Name { get; set; }
        public string ProjectCode { get; set; }
    }
}
