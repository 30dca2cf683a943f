/*
 * An approved transfer with old and new values for position, section, division, department, cost
 * center, level, general type and location. Most codes are nullable ints. Org4Code to Org9Code are
 * strings instead.
 */
using System;

namespace Models.Workflow.ViewModels
{
    /// <summary>An approved transfer request; Org4Code to Org9Code are filled by the sync.</summary>
    public class TransferRequestModel
    {
        public long MasterRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime RequestDate { get; set; }
        public string RequestDateHijri { get; set; }
        public int? NewPositionCode { get; set; }
        public int? NewSectionCode { get; set; }
        public int? NewDivisionCode { get; set; }
        public int? NewDepartmentCode { get; set; }
        public string NewCostCenter { get; set; }
        public int? NewLevelCode { get; set; }
        public int? NewGeneralTypeCode { get; set; }
        public int? NewLocationCode { get; set; }
        public int? OldPositionCode { get; set; }
        public int? OldSectionCode { get; set; }
        public int? OldDivisionCode { get; set; }
        public int? OldDepartmentCode { get; set; }
        public string CostCenter { get; set; }
        public int? OldLevelCode { get; set; }
        public int? OldGeneralTypeCode { get; set; }
        public int? OldLocationCode { get; set; }
        public int? TransferType { get; set; }
        /// <summary>
        /// These are strings, the type of OrganizationStructureCode in the replacement rows, while
        /// the section, division and department codes are nullable ints.
        /// </summary>
        public string Org4Code { get; set; }
        public string Org5Code { get; set; }
        public string Org6Code { get; set; }
        public string Org7Code { get; set; }
        public string Org8Code { get; set; }
        public string Org9Code { get; set; }
    }
}
