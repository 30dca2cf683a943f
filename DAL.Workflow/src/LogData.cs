using System;

namespace DAL.Workflow
{
    /// <summary>A row of WF_LogData: who committed a change, when, and to which tables.</summary>
    public class LogData
    {
        public int Id { get; set; }
        public int UserCode { get; set; }
        public DateTime ActionDate { get; set; }
        public string Action { get; set; }
    }
}
