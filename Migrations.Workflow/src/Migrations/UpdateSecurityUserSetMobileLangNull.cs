using DAL.Workflow.ApplicationContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Migrations.Workflow.Migrations
{
    [DbContext(typeof(WorkflowContext))]
    [Migration("20230403101722_UpdateSecurityUserSetMobileLangNull")]
    public partial class UpdateSecurityUserSetMobileLangNull : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Clears MobileLang for every user, not just some.
            migrationBuilder.Sql("UPDATE SecurityUsers SET MobileLang = NULL");
        }

        /// <summary>
        /// Empty, so rolling back can't restore the cleared values.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
