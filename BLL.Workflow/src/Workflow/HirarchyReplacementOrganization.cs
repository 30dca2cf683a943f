namespace Models.Workflow
{
    /// <summary>
    /// The type code of a unit whose manager can be replaced. Location takes the Org4 slot: in
    /// Location mode the payroll sync updates the Location table for type 4.
    /// </summary>
    public enum HirarchyReplacementOrganization
    {
        Section = 1,
        Department = 2,
        Division = 3,
        Org4 = 4,
        Location = 4,
        Org5 = 5,
        Org6 = 6,
        Org7 = 7,
        Org8 = 8,
        Org9 = 9
    }
}
