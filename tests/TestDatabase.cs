/*
 * Builds the per-test database the way the web host does. A throwaway SQLite file gets the schema
 * from Workflow.sql, then the test's seed rows, then the EF migrations, so the migrations run over
 * seeded data. Execute and Query open a new SqlConnection for each call, so no connection outlives
 * the call. Workbook makes spreadsheet bytes for the upload services.
 */
using AutoMapper;
using BLL.Workflow;
using ClosedXML.Excel;
using Dapper;
using DAL.Workflow;
using DAL.Workflow.ApplicationContext;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Workflow.Tests
{
    /// <summary>
    /// What the web host does: a new SQLite file with the schema (and the rows given), the
    /// migrations applied, the mapper and a unit of work over a WorkflowContext.
    /// </summary>
    public sealed class TestDatabase : IDisposable
    {
        /// <summary>
        /// A new file name per instance keeps tests from sharing data.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public TestDatabase(string seedSql = null)
        {
            ConnectionString = "Data Source=" + _file;
            Execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Workflow.sql")));
            if (seedSql != null)
                Execute(seedSql);
            // This is static, so only one database can be live at a time; the assembly attribute
            // above turns off parallel tests, which keeps it from being overwritten mid-test.
            ConnectionManager.BranchConnectionString = ConnectionString;
            Context = new WorkflowContext(new DbContextOptionsBuilder<WorkflowContext>()
                .UseSqlite(ConnectionString, o => o.MigrationsAssembly("Migrations.Workflow")).Options);
            // Migrations are applied only after the seed rows are in.
            Context.Database.Migrate();
            UnitOfWork = new UnitOfWork(Context);
        }

        public static IMapper Mapper { get; } = new MapperConfiguration(cfg => cfg.AddProfile<WorkflowProfile>()).CreateMapper();
        public string ConnectionString { get; }
        public WorkflowContext Context { get; }
        public UnitOfWork UnitOfWork { get; }

        public void Execute(string sql)
        {
            using var connection = new SqlConnection(ConnectionString);
            connection.Execute(sql);
        }

        public List<T> Query<T>(string sql)
        {
            using var connection = new SqlConnection(ConnectionString);
            return connection.Query<T>(sql).ToList();
        }

        /// <summary>An .xlsx whose first sheet holds the rows.</summary>
        public static byte[] Workbook(params string[][] rows)
        {
            using var workbook = new XLWorkbook();
            var sheet = workbook.AddWorksheet("Sheet1");
            // Cells are 1-based, so rows[0] becomes sheet row 1, which the upload services treat
            // as the header.
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    sheet.Cell(r + 1, c + 1).Value = rows[r][c];
            using var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return stream.ToArray();
        }

        public void Dispose()
        {
            Context.Dispose();
            // Pooled SQLite connections keep the file open; clearing the pools first lets Delete
            // remove it.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }
    }
}
