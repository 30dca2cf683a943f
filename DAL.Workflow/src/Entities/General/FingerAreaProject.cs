/*
 * A stored project with audit columns, keyed by FingerAreaProjectsCode. The repository checks
 * ProjectCode and a non-empty CostCenterCode against other projects.
 */
using System;

namespace DAL.Workflow.Entities.General
{
    public class FingerAreaProject
    {
        public int FingerAreaProjectsCode { get; set; }
        public int? FingerAreaCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
        public string ProjectCode { get; set; }
        public string CostCenterCode { get; set; }
        public bool IsActive { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
