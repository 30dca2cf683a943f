/*
 * Runs SyncWithPayRollRepo.SyncWithPayRoll with one SQLite database serving as both the workflow
 * and the payroll side, then checks the payroll tables and the IsSynced flags. Helpers insert
 * master requests and monthly-effect details. The seed sets the period start day to 25 and adds
 * employee 100 in section 10. The tests cover routing of fixed and variable items, period
 * calculation, and transfers that move an employee and replace managers. They also cover requests
 * whose payroll entry already exists and the text of a failure.
 */
using DAL.Workflow.Repositories;
using DALTATO.Exceptions;
using SharedKernel.Global;
using System;
using System.Linq;
using Xunit;

namespace Workflow.Tests
{
    public class SyncWithPayRollRepoTests : IDisposable
    {
        /// <summary>
        /// The start value of 25 decides the payroll period: a date after the 25th, such as the
        /// 26th or 30th here, falls into the next month's period.
        /// </summary>
        private readonly TestDatabase _db = new TestDatabase(@"
            INSERT INTO MainParameters VALUES ('Start Period Transaction', 25);
            INSERT INTO Employees (EmployeeCode, Name, SectionCode) VALUES (100, 'Ali', 10);");

        public void Dispose() => _db.Dispose();

        private void Sync()
        {
            // A fresh repository is created per run and disposed after it, so a second Sync starts
            // only from what the first left in the tables.
            using var repo = new SyncWithPayRollRepo();
            repo.SyncWithPayRoll(_db.ConnectionString, _db.ConnectionString, PayrollSyncRequestMainType.MonthlyEffects);
        }

        /// <summary>
        /// DepartmentApproval defaults to 1; the tests pass 0 for a request that must not be
        /// synced.
        /// </summary>
        private void Request(long code, int type, string date, int approval = 1) =>
            _db.Execute($"INSERT INTO WF_MasterRequests (MasterRequestCode, RequestTypeCode, MainType, EmployeeCode, RequestDate, DepartmentApproval) VALUES ({code}, {type}, 0, 100, '{date}', {approval});");

        private void MonthlyEffect(long code, int band, int amount, int isFixed, string date, int approval = 1)
        {
            Request(code, 1, date, approval);
            // IsFixed picks the target table: 1 goes to FixedTransaction, 0 to WebTransactions or
            // Transactions.
            _db.Execute($"INSERT INTO WF_MonthlyEffectsRequest (MasterRequestCode, BandCode, CalculatedByCode, Amount, CostCenter, IsFixed, ClosingNumber, CurrencyCode) VALUES ({code}, {band}, 1, {amount}, 'CC1', {isFixed}, 3, 0);");
        }

        private long[] Synced() => _db.Query<long>("SELECT MasterRequestCode FROM WF_MasterRequests WHERE IsSynced=1 ORDER BY 1").ToArray();

        [Fact]
        public void MonthlyEffectsAndTimesheetsReachThePayrollTables()
        {
            _db.Execute("INSERT INTO ConfigParameter VALUES ('SyncUsedWebTransaction', 'true');");
            MonthlyEffect(1, 11, 100, 1, "2026-01-26");
            MonthlyEffect(2, 12, 50, 0, "2026-01-26");
            // Request 4 is not approved, so it is neither copied nor flagged.
            MonthlyEffect(4, 14, 70, 0, "2026-01-26", approval: 0);
            Request(3, 2, "2026-01-10");
            // Request 3 is a timesheet of type 2 whose detail carries band 13 and amount 20.
            _db.Execute("INSERT INTO WF_TimeSheetRequestDetail VALUES (3, 13, 1, 20, 0, NULL, 0);");

            Sync();
            // A second run must add nothing; the counts below are those of a single run.
            Sync();

            Assert.Equal(new[] { "100 11 100.0" }, _db.Query<string>("SELECT EmployeeCode || ' ' || BandCode || ' ' || Amount FROM FixedTransaction"));
            // WebLinkSerial is the request code. 26 January is past day 25, so request 2 lands in
            // period 2, while 10 January stays in period 1.
            Assert.Equal(new[] { "2 12 2026 2 50.0", "3 13 2026 1 20.0" },
                         _db.Query<string>("SELECT WebLinkSerial || ' ' || BandCode || ' ' || PYear || ' ' || Period || ' ' || Amount FROM WebTransactions ORDER BY 1"));
            Assert.Empty(_db.Query<int>("SELECT Serial FROM Transactions"));
            Assert.Equal(new long[] { 1, 2, 3 }, Synced());
        }

        [Fact]
        public void WithoutWebTransactionsAVariableItemGoesToTransactions()
        {
            _db.Execute("INSERT INTO ConfigParameter VALUES ('SyncUsedWebTransaction', 'false');");
            MonthlyEffect(2, 12, 50, 0, "2026-12-30");

            Sync();

            // 30 December is past day 25, so the period rolls into January of the next year: year
            // 2027, period 1.
            Assert.Equal(new[] { "2 2027 1" }, _db.Query<string>("SELECT WebLinkSerial || ' ' || PYear || ' ' || Period FROM Transactions"));
            Assert.Empty(_db.Query<int>("SELECT Serial FROM WebTransactions"));
        }

        [Fact]
        public void TransferMovesTheEmployeeAndReplacesManagers()
        {
            // Division 31 sits under Org4 A4, which sits under Org5 A5 with no parent. Employee
            // 100 manages section 10, A4 and location 41, and the replacements hand section 10 and
            // A4 to 200.
            _db.Execute(@"
                INSERT INTO ConfigParameter VALUES ('AddOrganizationStructureFrom', '6');
                INSERT INTO Divisions (DivisionCode, FatherCode) VALUES (31, 'A4');
                INSERT INTO Org4 (Org4Code, FatherCode, ManagerCode) VALUES ('A4', 'A5', 100);
                INSERT INTO Org5 (Org5Code, FatherCode) VALUES ('A5', NULL);
                INSERT INTO Sections (SectionCode, ManagerCode) VALUES (10, 100);
                INSERT INTO Location (LocationCode, ManagerCode) VALUES (41, 100);
                INSERT INTO WF_TransferRequest (MasterRequestCode, NewSectionCode, NewDivisionCode, NewCostCenter, NewLocationCode, OldSectionCode, TransferType)
                    VALUES (123, 11, 31, 'CC2', 41, 10, 7);
                INSERT INTO WF_ReplacementOrganizationStructures VALUES (123, 5, 1, '10', 200), (123, 5, 4, 'A4', 200);");
            Request(123, 5, "2026-03-01");

            Sync();

            // The transfer is written as a promotion from section 10 to 11, with the TransferType
            // 7 as reason, and 5123 as WebLinkSerial.
            Assert.Equal(new[] { "100 10 11 7 5123" },
                         _db.Query<string>("SELECT EmployeeCode || ' ' || OldSection || ' ' || NewSection || ' ' || PromotionReasonCode || ' ' || WebLinkSerial FROM Promotions"));
            // The employee takes the new section, division, cost center and location, plus A4 and
            // A5, found by walking up from division 31. Org6 stays null because A5 has no parent.
            Assert.Equal(new[] { "11 31 CC2 41 A4 A5" },
                         _db.Query<string>("SELECT SectionCode || ' ' || DivisionCode || ' ' || CostCenter || ' ' || LocationCode || ' ' || Org4Code || ' ' || Org5Code || IFNULL(Org6Code, '') FROM Employees"));
            Assert.Equal(new[] { 200, 200 }, _db.Query<int>("SELECT ManagerCode FROM Sections UNION ALL SELECT ManagerCode FROM Org4"));

            // Location mode: the type-4 replacement names a location.
            _db.Execute(@"
                UPDATE ConfigParameter SET ConfigValue = '10';
                INSERT INTO WF_TransferRequest (MasterRequestCode, NewDivisionCode, NewLocationCode) VALUES (124, 31, 41);
                INSERT INTO WF_ReplacementOrganizationStructures VALUES (124, 5, 4, '41', 300);");
            Request(124, 5, "2026-04-01");

            Sync();

            // In location mode the type-4 replacement changed location 41 and left A4 as the first
            // transfer set it.
            Assert.Equal(new[] { 300 }, _db.Query<int>("SELECT ManagerCode FROM Location"));
            Assert.Equal(new[] { 200 }, _db.Query<int>("SELECT ManagerCode FROM Org4"));
            // Request 124 added a second promotion.
            Assert.Equal(2, _db.Query<int>("SELECT COUNT(*) FROM Promotions").Single());
            Assert.Equal(new long[] { 123, 124 }, Synced());
        }

        [Fact]
        public void ARequestWhosePayrollEntryExistsStaysUnsynced()
        {
            // Entries matching both requests are already in the payroll tables.
            _db.Execute(@"
                INSERT INTO FixedTransaction (Serial, EmployeeCode, Amount, BandCode) VALUES (1, 100, 10, 11);
                ALTER TABLE Promotions ADD WebLinkSerial DECIMAL(18,0) NULL;
                INSERT INTO Promotions (Serial, EmployeeCode, PromotionDate) VALUES (1, 100, '2026-03-01 00:00:00');
                INSERT INTO WF_TransferRequest (MasterRequestCode, NewDivisionCode) VALUES (123, 31);");
            MonthlyEffect(1, 11, 100, 1, "2026-01-26");
            Request(123, 5, "2026-03-01");

            Sync();

            // Neither request is flagged, and no duplicates are written.
            Assert.Empty(Synced());
            Assert.Single(_db.Query<int>("SELECT Serial FROM FixedTransaction"));
            Assert.Single(_db.Query<int>("SELECT Serial FROM Promotions"));
        }

        [Fact]
        public void AFailureNamesTheRequestBeingHandled()
        {
            // Dropping the table makes writing the fixed item fail.
            _db.Execute("DROP TABLE FixedTransaction;");
            MonthlyEffect(42, 11, 100, 1, "2026-01-26");

            var error = Assert.Throws<CustomException>(Sync);

            // The error names the request being copied, 42.
            Assert.Contains("request 42", error.Message);
        }
    }
}
