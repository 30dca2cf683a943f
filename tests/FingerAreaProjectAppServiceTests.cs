/*
 * Drives FingerAreaProjectAppService against a fresh SQLite database per test, seeded with cost
 * centers CC1 to CC3. The tests cover saving, editing, lookups, removal and the two spreadsheet
 * uploads. Each test builds project DTOs through Project and saves them through the service. It
 * then checks the service's answers and reads the stored rows directly through TestDatabase.Query.
 * The upload tests build .xlsx bytes with TestDatabase.Workbook, whose first row is a header. For
 * bad files they check both the CustomException text and that nothing of the file was stored.
 */
using BLL.Workflow.AppServices.General;
using DAL.Workflow;
using DAL.Workflow.Models;
using DALTATO.Exceptions;
using Models.Workflow.General;
using System;
using System.Linq;
using Xunit;

namespace Workflow.Tests
{
    public class FingerAreaProjectAppServiceTests : IDisposable
    {
        /// <summary>
        /// A fixed date lets CreationDate be compared exactly after a round trip through the
        /// database.
        /// </summary>
        private static readonly DateTime Today = new DateTime(2026, 12, 14);
        /// <summary>
        /// Only CC1 to CC3 exist, which is why an upload naming CC9 is rejected.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase("INSERT INTO CostCenter (CostCenter) VALUES ('CC1'), ('CC2'), ('CC3');");
        private readonly FingerAreaProjectAppService _service;

        public FingerAreaProjectAppServiceTests()
        {
            // UserCode 9 marks the log rows this service writes, and SaveAndLookups counts those
            // rows at the end.
            _service = new FingerAreaProjectAppService(_db.UnitOfWork, TestDatabase.Mapper) { LogData = new LogData { UserCode = 9 } };
        }

        public void Dispose() => _db.Dispose();

        /// <summary>
        /// The Arabic name is the name with ع in front, so 'North' gives 'عNorth';
        /// FingerAreaProjectsCode is left unset for Save to fill in.
        /// </summary>
        private FingerAreaProjectFAPDto Project(string name, string code, string costCenter, int area) => new FingerAreaProjectFAPDto
        {
            Name = name, ArabicName = "ع" + name, ProjectCode = code, CostCenterCode = costCenter, FingerAreaCode = area, IsActive = true,
            Audit = new CreateModifyDto { CreatedBy = 1, CreationDate = Today }
        };

        [Fact]
        public void SaveAndLookups()
        {
            var north = Project("North", "P7", "CC1", 1);
            var south = Project("South", "P8", "CC2", 2);
            // Save returns 1 here and writes the new key back into the DTO, which the later
            // lookups and the edit rely on.
            Assert.Equal(1, _service.Save(north));
            Assert.Equal(1, _service.Save(south));
            Assert.NotEqual(north.FingerAreaProjectsCode, south.FingerAreaProjectsCode);

            // GetAll appends '-' and the project code to Name, so 'North' with P7 reads
            // 'North-P7'. With 0 both projects come back; with 2 only the one in finger area 2.
            Assert.Equal(new[] { "North-P7", "South-P8" }, _service.GetAll(0).Select(x => x.Name));
            Assert.Equal("عSouth-P8", Assert.Single(_service.GetAll(2)).ArabicName);
            Assert.Equal(2, _service.GetAll().Count);
            // The search's Name matches the start of the Arabic name, so 'عSou' finds only South;
            // an empty model returns every project.
            Assert.Equal("P8", Assert.Single(_service.GetAllSearch(new FingerAreaProjectsSerchModel { Name = "عSou" })).ProjectCode);
            Assert.Equal("North", Assert.Single(_service.GetAllSearch(new FingerAreaProjectsSerchModel { ProjectCode = "P7" })).Name);
            Assert.Equal(2, _service.GetAllSearch(new FingerAreaProjectsSerchModel()).Count);

            var renamed = Project("Northern", "P7", "CC3", 1);
            renamed.FingerAreaProjectsCode = north.FingerAreaProjectsCode;
            // Passing the existing key edits in place: the name and cost center change, and CC3 is
            // unused, so no cost-center clash arises.
            _service.Save(renamed, north.FingerAreaProjectsCode);
            // Clearing the tracker makes GetById read the row from the database instead of
            // returning the tracked entity.
            _db.Context.ChangeTracker.Clear();
            var stored = _service.GetById(north.FingerAreaProjectsCode);
            Assert.Equal(("Northern", "CC3"), (stored.Name, stored.CostCenterCode));
            // Two inserts and one edit give three log rows with UserCode 9.
            Assert.Equal(3, _db.Query<int>("SELECT UserCode FROM WF_LogData").Count(x => x == 9));
        }

        [Fact]
        public void SaveRejectsUsedProjectCodeOrCostCenter()
        {
            _service.Save(Project("North", "P7", "CC1", 1));

            // Code P7 is reused under a free cost center, so the code check fails.
            var code = Assert.Throws<CustomException>(() => _service.Save(Project("Other", "P7", "CC2", 1)));
            Assert.Equal("Project code already exists", code.Message);
            // P9 is a new code, but CC1 is already used by North.
            var costCenter = Assert.Throws<CustomException>(() => _service.Save(Project("Other", "P9", "CC1", 1)));
            Assert.Equal("This cost center is used in another project", costCenter.Message);
            // Neither rejected save left a row behind.
            Assert.Single(_db.Query<string>("SELECT ProjectCode FROM FingerAreaProjects"));
        }

        [Fact]
        public void RemoveDeletesTheProjectAndRejectsAnUnknownId()
        {
            var north = Project("North", "P7", "CC1", 1);
            _service.Save(north);
            _service.Save(Project("South", "P8", "CC2", 1));

            // Remove returns 1 here; an unknown key such as 999 throws instead of returning 0.
            Assert.Equal(1, _service.Remove(north.FingerAreaProjectsCode));
            Assert.Equal(new[] { "P8" }, _db.Query<string>("SELECT ProjectCode FROM FingerAreaProjects"));
            Assert.Equal("The data does not exist", Assert.Throws<CustomException>(() => _service.Remove(999)).Message);
        }

        [Fact]
        public void UploadProjectFileStoresEveryRowWithItsOwnNames()
        {
            var file = TestDatabase.Workbook(
                new[] { "Name", "Arabic name", "Cost center", "Project code" },
                new[] { "North", "الشمال", "CC1", "P7" },
                new[] { "South", "الجنوب", "CC2", "P8" });

            // The header row is skipped, so three sheet rows give 2 stored projects.
            Assert.Equal(2, _service.UploadProjectFile(file, 5, Today));

            var rows = _db.Context.Set<DAL.Workflow.Entities.General.FingerAreaProject>().OrderBy(x => x.ProjectCode).ToList();
            // Names are stored as given; the '-code' suffix seen in GetAll is added only when
            // reading.
            Assert.Equal(new[] { "North", "South" }, rows.Select(x => x.Name));
            Assert.Equal(new[] { "الشمال", "الجنوب" }, rows.Select(x => x.ArabicName));
            // Creator and date come from the upload's arguments, 5 and Today, and every row is
            // marked active.
            Assert.All(rows, x => Assert.True(x.IsActive && x.CreatedBy == 5 && x.CreationDate == Today));
        }

        [Fact]
        public void UploadProjectFileStoresNothingWhenARowIsBad()
        {
            // P1 exists beforehand so that the third case can clash with it.
            _service.Save(Project("Old", "P1", "CC3", 1));
            var header = new[] { "Name", "Arabic name", "Cost center", "Project code" };
            var good = new[] { "North", "الشمال", "CC1", "P7" };

            var cases = new (string[] row, string message)[]
            {
                (new[] { "South", "", "CC2", "P8" }, "Arabic name is required"),
                (new[] { "South", "الجنوب", "CC9", "P8" }, "Cost center CC9 does not exist"),
                (new[] { "South", "الجنوب", "CC2", "P1" }, "Project code already exists (P1) "),
            };
            // Each file puts a good row ahead of the bad one, to show the good row is not kept
            // either; some messages end with a space and are compared exactly.
            foreach (var (row, message) in cases)
            {
                var error = Assert.Throws<CustomException>(() => _service.UploadProjectFile(TestDatabase.Workbook(header, good, row), 5, Today));
                Assert.Equal(message, error.Message);
            }
            // After three failed uploads, only the project stored by Save remains.
            Assert.Equal(new[] { "P1" }, _db.Query<string>("SELECT ProjectCode FROM FingerAreaProjects"));
        }

        [Fact]
        public void UploadProjectUnitFileStoresUnitsUnderTheirProject()
        {
            var north = Project("North", "P7", "CC1", 1);
            _service.Save(north);
            // The first column is a project code, resolved to that project's key; the second row's
            // empty unit code is accepted.
            var file = TestDatabase.Workbook(new[] { "Project", "Unit code", "Unit number" }, new[] { "P7", "U1", "101" }, new[] { "P7", "", "102" });

            Assert.Equal(2, _service.UploadProjectUnitFile(file, 5, Today));

            Assert.Equal(new[] { north.FingerAreaProjectsCode, north.FingerAreaProjectsCode },
                         _db.Query<int>("SELECT FingerAreaProjectCode FROM FingerAreaUnits"));
            // Existence is checked by project key and unit number: 102 was uploaded, 103 was not.
            Assert.True(_service.IsFingerAreaUnitsCodeExist(new FingerAreaUnitModel { FingerAreaProjectCode = north.FingerAreaProjectsCode, UnitNumber = "102" }));
            Assert.False(_service.IsFingerAreaUnitsCodeExist(new FingerAreaUnitModel { FingerAreaProjectCode = north.FingerAreaProjectsCode, UnitNumber = "103" }));
        }

        [Fact]
        public void UploadProjectUnitFileStoresNothingWhenARowIsBad()
        {
            _service.Save(Project("North", "P7", "CC1", 1));
            var header = new[] { "Project", "Unit code", "Unit number" };
            // Unit 101 is stored first so that the third case collides with it.
            _service.UploadProjectUnitFile(TestDatabase.Workbook(header, new[] { "P7", "U1", "101" }), 5, Today);
            var good = new[] { "P7", "U2", "102" };

            var cases = new (string[] row, string message)[]
            {
                (new[] { "P9", "U3", "103" }, "Project code P9 was not found"),
                (new[] { "P7", "U3", "" }, "Unit number is required"),
                (new[] { "P7", "U3", "101" }, "The unit already exists in the project (P7) "),
            };
            foreach (var (row, message) in cases)
            {
                var error = Assert.Throws<CustomException>(() => _service.UploadProjectUnitFile(TestDatabase.Workbook(header, good, row), 5, Today));
                Assert.Equal(message, error.Message);
            }
            // Only the unit from the first upload remains.
            Assert.Equal(new[] { "101" }, _db.Query<string>("SELECT UnitNumber FROM FingerAreaUnits"));
        }
    }
}
