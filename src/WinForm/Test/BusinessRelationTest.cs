/*
 * Drives a LookupForm's managers in code to check how its BusinessRelation handles cancelled,
 * failed and throwing saves against the real database. Each test counts database rows afterwards
 * through a fresh BaseModel, and expects the Geo table to hold no rows. Most tests run the failing
 * step twice: once with no InternalException handler, expecting a baControllerException, and once
 * with one, expecting the error in the handler's arguments instead.
 */
using System.Data;
using App.BusinessController;
using App.WinForm.BaseFrm;
using Framework.baInterfaces;
using Framework.Lib;
using NUnit.Framework;

namespace Test
{
    [TestFixture]
    public class BusinessRelationTest
    {
        /// <summary>
        /// Counts the rows the Geo table holds in the database, not in the form.
        /// </summary>
        private int GeoRows()
        {
            return new BaseModel().FetchData(new DataTable("GeoTable"));
        }

        /// <summary>
        /// One full add: open the add, fill Name, save. ParentID comes from the form's TableNewRow
        /// handler.
        /// </summary>
        private void AddRoot(LookupForm form)
        {
            form.BindingManager.TransactionState = TransactionStateKind.AddInitMode;
            form.BindingManager["Name"] = "Root";
            form.BindingManager.TransactionState = TransactionStateKind.ImmediateSaveMode;
        }

        [Test]
        public void Before_Handler_Cancel_Stops_The_Write()
        {
            LookupForm form = new LookupForm();
            bool after = false;
            // Cancelling in the Before handler is expected to stop the insert while the After
            // handler still runs.
            form.BusinessRelation.MasterBeforeAddConfirmed += delegate(object sender, BeforeConfirmedEventArgs e) { e.Cancel = true; };
            form.BusinessRelation.MasterAfterAddConfirmed += delegate(object sender, AfterConfirmedEventArgs e) { after = true; };

            AddRoot(form);

            Assert.IsTrue(after);
            Assert.AreEqual(0, GeoRows());
        }

        [Test]
        public void A_Failed_Write_Reaches_InternalException_Or_Is_Thrown()
        {
            LookupForm form = new LookupForm();
            ((DataTable)form.BindingManager.DataSource).Columns.Add("NoSuchColumn");

            // The first failure leaves its row pending, because the exception leaves the setter
            // during the confirm step. The second AddRoot's AddInitMode undoes that row before
            // adding a new one.
            Assert.Throws<baControllerException>(delegate { AddRoot(form); });

            wiseException caught = null;
            form.BusinessRelation.InternalException += delegate(object sender, BusinessRelationExceptionEventArgs e) { caught = e.AnException; };
            AddRoot(form);

            Assert.IsInstanceOf<baDALException>(caught);
            // After a handled failure the new row is expected to be gone and the master back in
            // BrowseMode.
            Assert.AreEqual(TransactionStateKind.BrowseMode, form.BindingManager.TransactionState);
            Assert.AreEqual(0, form.BindingManager.Count);
            Assert.AreEqual(0, GeoRows());
        }

        [Test]
        public void A_Handler_Error_Reaches_InternalException_Or_Is_Thrown()
        {
            LookupForm form = new LookupForm();
            form.BusinessRelation.MasterBeforeAddConfirmed += delegate { throw new System.InvalidOperationException("Handler"); };

            Assert.Throws<baControllerException>(delegate { AddRoot(form); });

            wiseException caught = null;
            form.BusinessRelation.InternalException += delegate(object sender, BusinessRelationExceptionEventArgs e) { caught = e.AnException; };
            AddRoot(form);

            // The handler error is expected to arrive wrapped, with the original exception as
            // InnerException.
            Assert.IsInstanceOf<System.InvalidOperationException>(caught.InnerException);
            Assert.AreEqual(0, GeoRows());
        }

        [Test]
        public void A_Failed_Detail_Delete_Keeps_The_Row()
        {
            LookupForm form = new LookupForm();
            form.BindingRelation.Relation = RelationKind.LookupRelation;
            // Bind runs again so the lookup rules set the starting states, replacing those of the
            // form's first bind.
            form.BindingRelation.Bind();
            // An empty InternalException handler keeps the failed delete from throwing out of the
            // test.
            form.BusinessRelation.InternalException += delegate { };
            DataTable details = (DataTable)form.DetailBindingManager.DataSource;
            form.DetailBindingManager.TransactionState = TransactionStateKind.AddInitMode;
            form.DetailBindingManager["Name"] = "Kept";
            form.DetailBindingManager.TransactionState = TransactionStateKind.ImmediateSaveMode;

            // Renaming the table makes the delete's SQL name a table that does not exist.
            details.TableName = "NoSuchTable";
            form.DetailBindingManager.TransactionState = TransactionStateKind.DeleteInitMode;
            form.DetailBindingManager.TransactionState = TransactionStateKind.ImmediateSaveMode;

            // The failed delete is expected to keep the row in the table and return the manager to
            // BrowseMode.
            Assert.AreEqual(1, form.DetailBindingManager.Count);
            Assert.AreEqual(TransactionStateKind.BrowseMode, form.DetailBindingManager.TransactionState);

            details.TableName = "GeoDetailTable";
            form.DetailBindingManager.TransactionState = TransactionStateKind.DeleteInitMode;
            form.DetailBindingManager.TransactionState = TransactionStateKind.ImmediateSaveMode;
            Assert.AreEqual(0, new BaseModel().FetchData(new DataTable("GeoDetailTable")));
        }
    }
}
