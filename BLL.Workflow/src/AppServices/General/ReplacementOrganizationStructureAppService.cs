/*
 * Lists the sections, departments, divisions and further organisation levels that a manager heads,
 * each marked with whether a stored replacement request already covers it. The set of levels
 * queried depends on the AddOrganizationStructureFrom configuration parameter. A UNION ALL query
 * is run with Dapper over a branch database connection, and the rows are then enriched in memory
 * with type names from LookupResources and with replacement data from
 * ReplacementOrganizationStructureRepo.
 */
using AutoMapper;
using BLL.Workflow._IAppServices;
using BLL.Workflow._IAppServices.General;
using BLL.Workflow.Helper;
using Dapper;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using DAL.Workflow.Entities;
using Models.Workflow;
using Models.Workflow.BasicData.Dto;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace BLL.Workflow.AppServices.General
{

    public class ReplacementOrganizationStructureAppService : IReplacementOrganizationStructureAppService, ILogData
    {
        private readonly IMapper _mapper;
        private readonly IUnitOfWork _unitOfWork;
        public LogData LogData { get; set; }

        public ReplacementOrganizationStructureAppService(IUnitOfWork unitOfWork, IMapper mapper)
        {
            _unitOfWork = unitOfWork;
            _mapper = mapper;
        }

        public async Task<List<ReplacementOrganizationStructureGridDto>> GetOrganizationStructuresByManager(int managerCode, long? requestCode, int requestTypeCode, int? replacementEmployeeCode)
        {
            using var connection = new SqlConnection(ConnectionManager.BranchConnectionString);
            // The stored setting is converted to a short and then widened to int so it can be
            // compared with the AddOrganizationStructureFrom values.
            int addEmpOrgStructureFrom = Convert.ToInt16(_unitOfWork.ConfigParametersRepo.GetConfigParameterValueByKey(ConfigParametersKeys.AddOrganizationStructureFrom));

            // ISNULL keeps a missing name from turning the whole concatenated display name into
            // NULL.
            var nameExpr = AppConfiguration.CurrentLanguage == Languages.Arabic
                                ? "ISNULL(Arabic_Name,'')"
                                : "ISNULL(Name,'')";

            var selectParts = new List<(HirarchyReplacementOrganization code, string table, string codeCol)>
                                        {
                                            (HirarchyReplacementOrganization.Section, "Sections",   "SectionCode"),
                                            (HirarchyReplacementOrganization.Department, "Departments","DepartmentCode"),
                                            (HirarchyReplacementOrganization.Division,   "Divisions",  "DivisionCode"),
                                        };
            // Location alone is added when the setting selects it; otherwise the Org4 to Org9
            // levels are considered instead.
            if (addEmpOrgStructureFrom == (int)AddOrganizationStructureFrom.Location)
                selectParts.Add((HirarchyReplacementOrganization.Location, "Location", "LocationCode"));
            else
            {
                var additionalParts = new[]
                                                {
                                                    ((int)AddOrganizationStructureFrom.Org4, HirarchyReplacementOrganization.Org4, "Org4", "Org4Code"),
                                                    ((int)AddOrganizationStructureFrom.Org5, HirarchyReplacementOrganization.Org5, "Org5", "Org5Code"),
                                                    ((int)AddOrganizationStructureFrom.Org6, HirarchyReplacementOrganization.Org6, "Org6", "Org6Code"),
                                                    ((int)AddOrganizationStructureFrom.Org7, HirarchyReplacementOrganization.Org7, "Org7", "Org7Code"),
                                                    ((int)AddOrganizationStructureFrom.Org8, HirarchyReplacementOrganization.Org8, "Org8", "Org8Code"),
                                                    ((int)AddOrganizationStructureFrom.Org9, HirarchyReplacementOrganization.Org9, "Org9", "Org9Code"),
                                                };

                // Each OrgN level whose enum value is at most the setting is appended, so the
                // setting works as a threshold that can add several levels at once.
                foreach (var item in additionalParts)
                    if (addEmpOrgStructureFrom >= item.Item1)
                        selectParts.Add((item.Item2, item.Item3, item.Item4));
            }
            // Every branch yields the same three columns, with codes cast to NVARCHAR(50) so the
            // UNION ALL branches agree in type; for Section the name reads as the section code, "
            // - ", then the localized name. Only the manager code is a parameter, while table,
            // column and name expressions come from the fixed lists above.
            var unionSql = string.Join(" UNION ALL ", selectParts.Select(s => @$" SELECT  {(int)s.code} AS OrganizationStructureTypeCode,{CastAsNVarChar(s.codeCol)} + N' - ' + {nameExpr} AS OrganizationStructureName, {CastAsNVarChar(s.codeCol)} AS OrganizationStructureCode FROM {s.table} WHERE ManagerCode = @ManagerCode"));
            var sql = $@" SELECT * FROM ({unionSql} ) X  ORDER BY OrganizationStructureTypeCode, OrganizationStructureName ";

            // Dapper maps the result columns to the DTO's properties by name.
            var organizationStructures = (await connection.QueryAsync<ReplacementOrganizationStructureGridDto>(sql, new { ManagerCode = managerCode })).ToList();
            var organizationStructuresManagerNameLst = LookupResources.GetOrganizationStructuresManagerName();
            var replacementStructureLst = new List<ReplacementOrganizationStructure>();
            // Without a request code the list stays empty, so no row is selected and
            // ReplacementEmployeeCode comes only from the argument.
            if (requestCode != null)
            {
                replacementStructureLst = _unitOfWork.ReplacementOrganizationStructureRepo.GetAll()
                                        .Where(e => e.RequestCode == requestCode && e.RequestTypeCode == requestTypeCode)
                                        .ToList();
            }

            organizationStructures.ForEach(r =>
            {
                r.OrganizationStructureTypeName = organizationStructuresManagerNameLst.FirstOrDefault(x => x.LookupCode == r.OrganizationStructureTypeCode)?.LookupName;
                // A row counts as selected only when both its code and its type code match a
                // stored replacement, since codes can repeat across levels.
                r.IsSelected = replacementStructureLst.Any(e => e.OrganizationStructureCode == r.OrganizationStructureCode && e.OrganizationStructureTypeCode == r.OrganizationStructureTypeCode);
                // An explicit replacementEmployeeCode overrides any stored replacement employee
                // for every row.
                r.ReplacementEmployeeCode = replacementEmployeeCode != null ? replacementEmployeeCode : replacementStructureLst.FirstOrDefault(e => e.OrganizationStructureCode == r.OrganizationStructureCode && e.OrganizationStructureTypeCode == r.OrganizationStructureTypeCode)
                                                                            ?.ReplacementEmployeeCode;
            });

            return organizationStructures;
        }
        internal static string CastAsNVarChar(string col) => "CAST(" + col + " AS NVARCHAR(50))";
    }
}
