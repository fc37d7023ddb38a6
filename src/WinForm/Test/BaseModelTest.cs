/*
 * Runs BaseModel against the program's own SQLite file. One test does a round trip of two inserts,
 * an update, a filtered fetch and two deletes, and removes its rows again. The other checks that
 * reading and writing a missing table come out as baDALException.
 */
using System.Data;
using App.BusinessController;
using Framework.Lib;
using Framework.Lib.Entity;
using NUnit.Framework;

namespace Test
{
    [TestFixture]
    public class BaseModelTest
    {
        private BaseModel model = new BaseModel();

        /// <summary>
        /// Builds a token with the three columns ID, ParentID and Name of the fetched table. A null
        /// id leaves the key for the database to assign.
        /// </summary>
        private baToken Token(DataTable table, object id, object parentID, string name)
        {
            baToken token = new baToken(table);
            token["ID"] = new baToken.baField(table.Columns["ID"], 0, id, true, true);
            token["ParentID"] = new baToken.baField(table.Columns["ParentID"], 0, parentID, false, true);
            token["Name"] = new baToken.baField(table.Columns["Name"], 0, name, false, true);
            return token;
        }

        [Test]
        public void Insert_Update_Fetch_Delete()
        {
            DataTable table = new DataTable("GeoTable");
            // Fetching first loads the table's columns and key, which Token takes its DataColumns
            // from.
            model.FetchData(table);

            int first = model.Insert(Token(table, null, -1, "First"));
            int second = model.Insert(Token(table, null, first, "Second"));
            // The test expects Insert to return the new row's key, rising with each insert.
            Assert.Greater(first, 0);
            Assert.Greater(second, first);

            model.Update(Token(table, second, first, "Changed"));

            DataSet ds = new DataSet();
            Assert.AreEqual(1, model.FetchData(ds, "GeoTable", "Name = 'Changed'"));
            // SQLite integers are read as Int64, hence the cast to long before comparing.
            Assert.AreEqual(second, (long)ds.Tables["GeoTable"].Rows[0]["ID"]);
            Assert.AreEqual(first, (long)ds.Tables["GeoTable"].Rows[0]["ParentID"]);

            model.Delete(Token(table, second, null, null));
            model.Delete(Token(table, first, null, null));
            // An empty result means both deletes reached the database.
            Assert.AreEqual(0, model.FetchData(new DataTable("GeoTable"), "ID IN (" + first + ", " + second + ")"));
        }

        [Test]
        public void A_Missing_Table_Throws_baDALException()
        {
            DataTable table = new DataTable("GeoTable");
            model.FetchData(table);
            // The renamed table keeps the real columns, so Insert builds valid column SQL against
            // a table that does not exist.
            table.TableName = "NoSuchTable";

            Assert.Throws<baDALException>(() => model.FetchData(new DataTable("NoSuchTable")));
            Assert.Throws<baDALException>(() => model.Insert(Token(table, null, -1, "Lost")));
        }
    }
}
