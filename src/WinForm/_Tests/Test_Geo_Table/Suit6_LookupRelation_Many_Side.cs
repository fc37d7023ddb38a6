/*
 * Exercises the master side of the same lookup-bound form. Each test first puts
 * DetailBindingManager into add init, then adds, edits or deletes through the master
 * BindingManager and saves. It then cancels the detail add, asserting both TransactionStates along
 * the way. The form is built and bound once in Init, exactly as in Suit5, and shared through the
 * inherited gf field, so A2 and A3 start from the state A1 and A2 leave and must run in name
 * order.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace Test
{
    [TestFixture]
    public class Suit6_TestLookupRelation_Many_Side : A_GeoTest
    {
        [TestFixtureSetUp]
        public void Init()
        {
            // As in Suit5's Init, setup exceptions go only to the console, and the tests then run
            // against whatever gf holds.
            try
            {
                gf = new App.WinForm.BaseFrm.LookupForm();
                gf.BindingRelation.Relation = Framework.baInterfaces.RelationKind.LookupRelation;
                gf.BindingRelation.Bind();
                gf.MdiParent = null;
                gf.Show();
            }
            catch (Exception ex) { Console.Write(ex); }
        }

        [Test]    // Acturaly We are adding in one
        public void A1_Add_To_One()
        {
            // Arange
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
            gf.Refresh();
            // While the master is in add init, the detail manager must be disabled; A2 and A3 make
            // the same check for edit and delete init.
            Assert.IsFalse(gf.DetailBindingManager.Enabled);

            // Act
            gf.BindingManager["Name"] = "Root";
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
            // After the master save, the master stays in ImmediateSaveMode and the detail still
            // holds the AddInitMode set at the start of the test.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.AddInitMode);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.AddDelayedMode);
            // These are read without Refresh: cancelling the detail add moves the master to
            // AddDelayedMode and returns the detail to BrowseMode.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
        }

        [Test]   // Actually eding In one 
        public void A2_Edit_In_One()
        {
            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
            // Starting from A1's end state, with the master in AddDelayedMode, a new detail add
            // init is expected to put the master in CancelMode rather than BrowseMode as in A1.
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);

            // Act
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
            gf.Refresh();
            Assert.IsFalse(gf.DetailBindingManager.Enabled);

            // Act
            gf.BindingManager["Name"] = gf.BindingManager["Name"] + " Edited";
            // The master row's Name gains " Edited", so "Root" from A1 becomes "Root Edited"
            // before the save.
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.AddInitMode);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.AddDelayedMode);
            // This is the same end state as A1, so A3 again starts with the master in
            // AddDelayedMode.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
        }

        [Test]
        public void A3_Delete_In_One()
        {
            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);

            // Act
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
            gf.Refresh();
            Assert.IsFalse(gf.DetailBindingManager.Enabled);

            // Act
            gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

            // Assert
            gf.Refresh();
            // Unlike the add and edit saves, a saved master delete returns the master to
            // BrowseMode, while the detail still holds its AddInitMode.
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.AddInitMode);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;
            // Checked right after the detail cancel: the single master row, added as "Root" in A1
            // and renamed in A2, was removed by the delete, leaving 0.
            Assert.AreEqual(gf.BindingManager.Count,0);

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            // After the last cancel, the master ends in NoActivWindow and the detail in
            // BrowseMode, the same pair Suit5 checks on a freshly bound form.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
        }
    }
}
