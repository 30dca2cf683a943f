/*
 * Checks that the two migrations act on rows seeded before they apply and that they run only once.
 */
using Microsoft.EntityFrameworkCore;
using System.Linq;
using Xunit;

namespace Workflow.Tests
{
    public class MigrationTests
    {
        [Fact]
        public void BothMigrationsApplyOnceInDateOrder()
        {
            // These rows are inserted before TestDatabase applies the migrations, so the
            // migrations act on existing data.
            using var db = new TestDatabase(@"
                INSERT INTO Decisions (DecisionCode, Name) VALUES (1, 'First');
                INSERT INTO SecurityUsers (UserCode, UserName, MobileLang) VALUES (1, 'ali', 'ar'), (2, 'sara', 'en');");

            Assert.Equal(new[] { "20230403101722_UpdateSecurityUserSetMobileLangNull", "20250303105632_AddIsDraftToDecision" },
                         db.Query<string>("SELECT MigrationId FROM __EFMigrationsHistory ORDER BY rowid"));
            // The new IsDraft column reads 0 on the existing decision, and MobileLang is cleared
            // to null for both users.
            Assert.Equal(new[] { 0 }, db.Query<int>("SELECT IsDraft FROM Decisions"));
            Assert.Equal(new string[] { null, null }, db.Query<string>("SELECT MobileLang FROM SecurityUsers"));

            db.Execute("UPDATE SecurityUsers SET MobileLang = 'ar'");
            // A second Migrate finds both migrations in the history and does nothing, so 'ar'
            // stays.
            db.Context.Database.Migrate();
            Assert.Equal(2, db.Query<string>("SELECT MobileLang FROM SecurityUsers").Count(x => x == "ar"));
        }
    }
}
