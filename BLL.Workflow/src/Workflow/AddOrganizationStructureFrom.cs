namespace Models.Workflow
{
    /// <summary>Values of the AddOrganizationStructureFrom setting; Location lies outside Org4..Org9.</summary>
    public enum AddOrganizationStructureFrom
    {
        Org4 = 4,
        Org5 = 5,
        Org6 = 6,
        Org7 = 7,
        Org8 = 8,
        Org9 = 9,
        Location = 10
    }
}
