/*
 * Builds the lookup of organisation structure types whose manager can be replaced. Each entry
 * pairs an enum code with its name from the resource class, from Section through Org9. A new list
 * is built on each call, so a caller may change its copy. No separate Location entry is needed,
 * because HirarchyReplacementOrganization.Location shares code 4 with Org4.
 */
using BLL.Workflow.Resource;
using Models.Workflow;
using System.Collections.Generic;

namespace BLL.Workflow.Helper
{
    /// <summary>
    /// A numeric code with its display name.
    /// </summary>
    public class LookupModel
    {
        public int LookupCode { get; set; }
        public string LookupName { get; set; }
    }

    /// <summary>
    /// Codes are cast from the enum, so they stay in step if the enum values change.
    /// </summary>
    public static class LookupResources
    {
        /// <summary>One name for each organisation structure type code that can have a manager.</summary>
        public static List<LookupModel> GetOrganizationStructuresManagerName() => new List<LookupModel>
        {
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Section, LookupName = WorkflowCommonRes.Section },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Department, LookupName = WorkflowCommonRes.Department },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Division, LookupName = WorkflowCommonRes.Division },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org4, LookupName = WorkflowCommonRes.Org4 },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org5, LookupName = WorkflowCommonRes.Org5 },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org6, LookupName = WorkflowCommonRes.Org6 },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org7, LookupName = WorkflowCommonRes.Org7 },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org8, LookupName = WorkflowCommonRes.Org8 },
            new LookupModel { LookupCode = (int)HirarchyReplacementOrganization.Org9, LookupName = WorkflowCommonRes.Org9 },
        };
    }
}
