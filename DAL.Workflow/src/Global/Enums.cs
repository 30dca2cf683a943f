/*
 * Byte-backed codes for request types, payroll sync main types, attendance link types and
 * organisation structure levels.
 */
namespace SharedKernel.Global
{
    public enum RequestType : byte
    {
        MonthlyEffects = 1,
        TimeSheet = 2,
        BonusRequest = 3,
        /// <summary>
        /// Code 4 is unused, so TransferRequest is 5.
        /// </summary>
        TransferRequest = 5
    }

    public enum PayrollSyncRequestMainType : byte
    {
        MonthlyEffects = 1
    }

    /// <summary>
    /// These are numbered apart from RequestType: BonusRequest is 2 here but 3 there.
    /// </summary>
    public enum ATTLinkTypes : byte
    {
        MonthlyEffect = 1,
        BonusRequest = 2
    }

    /// <summary>Location lies outside Org4..Org9; it equals AddOrganizationStructureFrom.Location.</summary>
    public enum OrganizationStructureTypes : byte
    {
        Section = 1,
        Department = 2,
        Division = 3,
        Org4 = 4,
        Org5 = 5,
        Org6 = 6,
        Org7 = 7,
        Org8 = 8,
        Org9 = 9,
        Location = 10
    }
}
