/*
 * One payroll transaction row that the sync writes or reads. Amount and CurrencyAmount are
 * nullable doubles. LinkType is a byte, the underlying type of ATTLinkTypes. LinkSerial and
 * WebLinkSerial are longs, the type of the request models' MasterRequestCode.
 */
using System;

namespace Models.Workflow.ViewModels
{
    /// <summary>A row of the payroll tables FixedTransaction, Transactions or WebTransactions.</summary>
    public class TransactionsModel
    {
        public int Serial { get; set; }
        public int EmployeeCode { get; set; }
        public short PYear { get; set; }
        public byte Period { get; set; }
        public double? Amount { get; set; }
        public double? CurrencyAmount { get; set; }
        public int BandCode { get; set; }
        public byte PayWay { get; set; }
        public long LinkSerial { get; set; }
        public DateTime TransactionDate { get; set; }
        public string Comment { get; set; }
        public string AddBy { get; set; }
        public int CalculateType { get; set; }
        public DateTime MDT { get; set; }
        public long WebLinkSerial { get; set; }
        public string SpecialCostCenter { get; set; }
        public int? CalculateNumber { get; set; }
        public byte LinkType { get; set; }
        public int CurrencyCode { get; set; }
    }
}
