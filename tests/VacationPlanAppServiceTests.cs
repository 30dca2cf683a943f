/*
 * Checks that VacationPlanAppService lists a section's employees with their planned days for one
 * month, and that Edit writes changed and new plans back.
 */
using BLL.Workflow.AppServices.General;
using DAL.Workflow;
using Models.Workflow.General;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Workflow.Tests
{
    public class VacationPlanAppServiceTests : IDisposable
    {
        /// <summary>
        /// Section 10 holds Ali and Omar, and only Ali has a July 2026 plan; Sara, in section 20,
        /// must not appear.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase(@"
            INSERT INTO Employees (EmployeeCode, Name, Arabic_Name, SectionCode) VALUES (1, 'Ali', 'علي', 10), (2, 'Omar', 'عمر', 10), (3, 'Sara', 'سارة', 20);
            INSERT INTO WF_VacationPlan (EmployeeCode, Year, Month, PlannedDays) VALUES (1, 2026, 7, 5), (1, 2026, 8, 9), (3, 2026, 7, 4);");

        public void Dispose() => _db.Dispose();

        [Fact]
        public void GetAndEditVacationPlans()
        {
            var service = new VacationPlanAppService(_db.UnitOfWork, TestDatabase.Mapper) { LogData = new LogData { UserCode = 9 } };
            var search = new VacationPlanSearch { SectionCodes = new List<int> { 10 }, Year = 2026, Month = 7 };

            var plans = service.GetVacationPlan(search);
            // Omar has no plan row and is listed with 0 days.
            Assert.Equal(new[] { "1 Ali 5", "2 Omar 0" }, plans.Select(p => $"{p.EmployeeCode} {p.EmployeeName} {p.PlannedDays}"));

            plans[0].PlannedDays = 6;
            plans[1].PlannedDays = 3;
            // This updates Ali to 6 and adds a row for Omar with 3. The entry for employee 0 is
            // not stored, as the count of 4 below shows: 3 seeded rows plus Omar's.
            service.Edit(new List<VacationPlanDto>(plans) { new VacationPlanDto { EmployeeCode = 0, Year = 2026, Month = 7, PlannedDays = 1 } });

            // Clearing the tracker forces the next read to come from the database.
            _db.Context.ChangeTracker.Clear();
            var culture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentUICulture = new CultureInfo("ar");
            try
            {
                plans = service.GetVacationPlan(search);
            }
            finally
            {
                CultureInfo.CurrentUICulture = culture;
            }
            // Under an Arabic UI culture the Arabic names come back.
            Assert.Equal(new[] { "1 علي 6", "2 عمر 3" }, plans.Select(p => $"{p.EmployeeCode} {p.EmployeeName} {p.PlannedDays}"));
            Assert.Equal(4, _db.Query<int>("SELECT COUNT(*) FROM WF_VacationPlan").Single());
            // EmployeeCode narrows the list to that one employee.
            Assert.Equal(new[] { 2 }, service.GetVacationPlan(new VacationPlanSearch { SectionCodes = new List<int> { 10 }, Year = 2026, Month = 7, EmployeeCode = 2 })
                                              .Select(p => p.EmployeeCode));
        }
    }
}
