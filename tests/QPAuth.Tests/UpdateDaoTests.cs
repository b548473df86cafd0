/*
 * Checks UpdateDao on the seeded run database. QryForOperIcInfo filters OperIcInfo by card code,
 * with an empty or missing code meaning every row. The transaction flag of Update decides whether
 * a failing batch rolls back the statements before it.
 */
using System;
using com.obvolor.qpauth.dao;
using Xunit;

namespace QPAuth.Tests
{
    public class UpdateDaoTests
    {
        [Fact]
        public void OperIcInfoQueriesFilterByCardAndEmptyMeansAll()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                UpdateDao dao = ui.Dao;
                // Adds a second row on card 22222, so an unfiltered query gives two rows and
                // filtering by 22222 gives just this one.
                dao.Update("INSERT INTO OperIcInfo(cop_ems_no, card_code) VALUES('COP-B02', '8930000022222')");
                Assert.Equal(2, dao.QryForOperIcInfo("").Tables[0].Rows.Count);
                Assert.Equal(2, dao.QryForOperIcInfo().Tables[0].Rows.Count);
                Assert.Equal("COP-B02", dao.QryForOperIcInfo("8930000022222").Tables[0].Rows[0]["cop_ems_no"]);
                Assert.Single(dao.QryForOperIcInfo("8930000022222").Tables[0].Rows);
                Assert.Empty(dao.QryForOperIcInfo("nosuchcard").Tables[0].Rows);
            }
        }

        [Fact]
        public void UpdateInTransactionIsAllOrNothing()
        {
            using (Ui ui = new Ui())
            {
                ui.Seed();
                UpdateDao dao = ui.Dao;
                // The batch fails on its second statement. With true, the delete is rolled back
                // and the seeded row stays; with false, the delete is kept although the call still
                // throws.
                Assert.ThrowsAny<Exception>(() => dao.Update(new[] { "DELETE FROM OperIcInfo", "INSERT INTO NoSuchTable VALUES(1)" }, true));
                Assert.Single(dao.QryForOperIcInfo("").Tables[0].Rows);
                Assert.ThrowsAny<Exception>(() => dao.Update(new[] { "DELETE FROM OperIcInfo", "INSERT INTO NoSuchTable VALUES(1)" }, false));
                Assert.Empty(dao.QryForOperIcInfo("").Tables[0].Rows);
            }
        }
    }
}
