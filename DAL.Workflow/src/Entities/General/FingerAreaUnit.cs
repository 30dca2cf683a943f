/*
 * A stored unit with audit columns, keyed by FingerAreaUnitsCode. FingerAreaProjectCode groups the
 * units for the unit-number duplicate check.
 */
using System;

namespace DAL.Workflow.Entities.General
{
    public class FingerAreaUnit
    {
        public int FingerAreaUnitsCode { get; set; }
        public int FingerAreaProjectCode { get; set; }
        public string UnitCode { get; set; }
        public string UnitNumber { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
