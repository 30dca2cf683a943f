#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Migrations.Workflow.Migrations
{
    /// <inheritdoc />
    public partial class AddIsDraftToDecision : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Not null, with default false, so existing rows become non-draft without a separate
            // data step.
            migrationBuilder.AddColumn<bool>(name: "IsDraft", table: "Decisions", nullable: false, defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The flags are lost. Running Up again sets every row to false.
            migrationBuilder.DropColumn(name: "IsDraft", table: "Decisions");
        }
    }
}
