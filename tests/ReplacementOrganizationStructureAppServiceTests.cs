/*
 * Checks which organization units GetOrganizationStructuresByManager lists for a manager,
 * depending on the AddOrganizationStructureFrom setting. It also checks how a saved replacement
 * request marks those units. The seed gives manager 7 several units and manager 8 one department,
 * which must not appear in manager 7's list.
 */
using BLL.Workflow.AppServices.General;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Workflow.Tests
{
    public class ReplacementOrganizationStructureAppServiceTests : IDisposable
    {
        // Manager 7 heads section 10, division 30, Org5 unit O5, Org7 unit O7 and location 40;
        // manager 8 heads department 20.
        private readonly TestDatabase _db = new TestDatabase(@"
            INSERT INTO Sections (SectionCode, Name, Arabic_Name, ManagerCode) VALUES (10, 'Sales', 'المبيعات', 7);
            INSERT INTO Departments (DepartmentCode, Name, Arabic_Name, ManagerCode) VALUES (20, 'Finance', 'المالية', 8);
            INSERT INTO Divisions (DivisionCode, Name, Arabic_Name, ManagerCode) VALUES (30, 'East', 'الشرق', 7);
            INSERT INTO Org5 (Org5Code, Name, Arabic_Name, ManagerCode) VALUES ('O5', 'Region', 'المنطقة', 7);
            INSERT INTO Org7 (Org7Code, Name, Arabic_Name, ManagerCode) VALUES ('O7', 'Group', 'المجموعة', 7);
            INSERT INTO Location (LocationCode, Name, Arabic_Name, ManagerCode) VALUES (40, 'Jeddah', 'جدة', 7);");
        private readonly ReplacementOrganizationStructureAppService _service;

        public ReplacementOrganizationStructureAppServiceTests()
        {
            _service = new ReplacementOrganizationStructureAppService(_db.UnitOfWork, TestDatabase.Mapper);
        }

        public void Dispose() => _db.Dispose();

        /// <summary>
        /// Stores the AddOrganizationStructureFrom setting that picks which levels are listed; 6
        /// and 10 are the values exercised.
        /// </summary>
        private void Setting(int value) =>
            _db.Execute($"INSERT INTO ConfigParameter (ConfigKey, ConfigValue) VALUES ('AddOrganizationStructureFrom', '{value}')");

        [Fact]
        public async Task UpToOrg6ListsTheManagersUnitsWithTypeNames()
        {
            Setting(6);

            var rows = await _service.GetOrganizationStructuresByManager(7, null, 5, null);

            // With setting 6, manager 7 gets the section, division and Org5 unit as types 1, 3 and
            // 5. Org7, the location and manager 8's department are left out. Names read 'code -
            // name'.
            Assert.Equal(new[] { "1 10 - Sales Section", "3 30 - East Division", "5 O5 - Region Org5" },
                         rows.Select(r => $"{r.OrganizationStructureTypeCode} {r.OrganizationStructureName} {r.OrganizationStructureTypeName}"));
            Assert.All(rows, r => Assert.False(r.IsSelected));

            var culture = CultureInfo.CurrentUICulture;
            // Under an Arabic UI culture the Arabic name is used; the old culture is restored even
            // if the call throws, since later code on the thread shares it.
            CultureInfo.CurrentUICulture = new CultureInfo("ar-SA");
            try
            {
                rows = await _service.GetOrganizationStructuresByManager(7, null, 5, null);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            Assert.Equal("10 - المبيعات", rows[0].OrganizationStructureName);
        }

        [Fact]
        public async Task LocationModeAddsTheLocationAsType4AndNoOrgLevel()
        {
            Setting(10);

            var rows = await _service.GetOrganizationStructuresByManager(7, null, 5, null);

            // Setting 10 drops the Org5 row and lists location 40 as type 4.
            Assert.Equal(new[] { "1:10", "3:30", "4:40" }, rows.Select(r => $"{r.OrganizationStructureTypeCode}:{r.OrganizationStructureCode}"));
        }

        [Fact]
        public async Task ASavedRequestGivesItsSelectionAndReplacement()
        {
            Setting(6);
            // Two saved rows for request 123: one with 5 for division 30 and replacement 55, one
            // with 6 for section 10 and replacement 66.
            _db.Execute(@"INSERT INTO WF_ReplacementOrganizationStructures VALUES (123, 5, 3, '30', 55), (123, 6, 1, '10', 66);");

            var rows = await _service.GetOrganizationStructuresByManager(7, 123, 5, null);
            // Only the saved row whose second value matches the call's third argument, 5, counts.
            // So the division is selected with 55, and the section row saved under 6 is ignored.
            Assert.Equal(new[] { false, true, false }, rows.Select(r => r.IsSelected));
            Assert.Equal(new int?[] { null, 55, null }, rows.Select(r => r.ReplacementEmployeeCode));

            // A replacement given in the call overrides the saved ones on every row, selected or
            // not.
            rows = await _service.GetOrganizationStructuresByManager(7, 123, 5, 77);
            Assert.All(rows, r => Assert.Equal(77, r.ReplacementEmployeeCode));
        }
    }
}
