/*
 * One approved request's employee, band, amount, cost center and payroll period as the sync reads
 * it. Period and PYear have the byte and short types of TransactionsModel. Amount is decimal here
 * and a nullable double there.
 */
using System;

namespace Models.Workflow.ViewModels
{
    /// <summary>An approved monthly-effects or timesheet request as the payroll sync reads it.</summary>
    public class MonthlyEffectsRequestModel
    {
        public long MasterRequestCode { get; set; }
        public int EmployeeCode { get; set; }
        public DateTime RequestDate { get; set; }
        public string RequestDateHijri { get; set; }
        public int BandCode { get; set; }
        public int CalculatedByCode { get; set; }
        public decimal Amount { get; set; }
        public string CostCenter { get; set; }
        public bool IsFixedType { get; set; }
        public int? ClosingNumber { get; set; }
        public byte Period { get; set; }
        public short PYear { get; set; }
        public int CurrencyCode { get; set; }
        public DateTime MDT { get; set; }
    }
}
