/*
 * Exercises the detail side of a lookup-bound form. Each test drives DetailBindingManager into an
 * init state (add, edit or delete), sets a field, then saves or cancels. It then asserts the
 * TransactionState of both the detail and the master BindingManager. One form instance, built and
 * bound once in Init, is shared through the inherited gf field, so each test starts from the state
 * the previous one left. The asserts therefore depend on the tests running in A1 to A9 name order,
 * and A5, A8 and A9 rerun A1, A2 and A3 against that later state.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace Test
{
    [TestFixture]
    public class Suit5_TestLookupRelation_One_Side : A_GeoTest
    {
        [TestFixtureSetUp]
        public void Init()
        {
            // Any exception from building, binding or showing the form is written to the console
            // instead of thrown, so a setup failure shows up only there and in the tests that then
            // use gf.
            try
            {
                gf = new App.WinForm.BaseFrm.LookupForm();
                // The relation kind is assigned before Bind runs, so Bind works with the lookup
                // relation already in place.
                gf.BindingRelation.Relation = Framework.baInterfaces.RelationKind.LookupRelation;
                gf.BindingRelation.Bind();
                // A null MdiParent makes the form a top-level window rather than an MDI child;
                // Show displays it modeless and returns at once, leaving it open for every test in
                // the fixture.
                gf.MdiParent = null;
                gf.Show();
            }
            catch (Exception ex) { Console.Write(ex); }
        }

        [Test]               // Acturaly we are Adding In to Many
        public void A1_Add_To_Many()
        {
            // Arange
            Assert.AreEqual(gf.BindingManager.TransactionState,Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            // These two asserts record the state a freshly bound form is expected to be in: master
            // NoActivWindow and detail BrowseMode; A4 checks the same pair after A3.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
            // Refresh repaints the form synchronously before the master state is read; most state
            // changes in these tests are followed by one before their asserts.
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.DetailBindingManager["Name"] = "1";
            // After the added row is saved, the master is expected back in NoActivWindow while the
            // detail stays in ImmediateSaveMode instead of returning to BrowseMode.
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
        }

        [Test]       // Actually In Many 
        public void A2_Edit_In_Many()
        {
            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.DetailBindingManager["Name"] = gf.DetailBindingManager["Name"] + " Edited";
            // The edit appends " Edited" to the current Name, so a row named "1" by A1 becomes "1
            // Edited" before it is saved.
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
        }

        [Test]          // Acxtualy In Many Again
        public void A3_Delete_In_Many()
        {
            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
            // Unlike add and edit init, delete init is expected to leave the master in
            // NoActivWindow rather than moving it to BrowseMode.
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;
            // Count is read right after the save, without Refresh, and must be 0: A1 added one
            // detail row and this delete removes it.
            Assert.AreEqual(gf.DetailBindingManager.Count,0);

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            // A saved delete returns the detail to BrowseMode, which is the starting state that
            // A4's arrange asserts require.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
        }

        [Test]     // Again Add. Act in Many
        public void A4_Cancel_An_Add_In_Many()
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
            gf.DetailBindingManager["Name"] = "Add to be canceled";
            // CancelMode discards the add, and the detail is then expected in BrowseMode, the
            // state A5 needs when it reruns A1's arrange asserts.
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
        }

        [Test]
        public void A5_Repeat_A1()
        {
            // Adds a new detail row from the state A4 leaves; A9's Count check later expects this
            // to be the only detail row left.
            A1_Add_To_Many();
        }

        [Test]     //  Editing In Many
        public void A6_Cancel_An_Edit_In_Many()
        {
            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            // Act
            gf.DetailBindingManager["Name"] = "Edit to be canceled";
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            // Unlike cancelling an add, cancelling an edit is expected to leave the detail in
            // CancelMode, and A7 starts from that state.
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);
        }

        [Test]    // Deleteing In Many
        public void A7_Cancel_A_Delete_In_Many()
        {
            // Arange
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
            // A7 has no arrange asserts; it moves the detail from the CancelMode A6 leaves
            // straight into delete init.
            gf.Refresh();

            // Assert
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

            // Act
            gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

            // Assert
            gf.Refresh();
            Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);
        }

        [Test]
        public void A8_Repeat_A2()
        {
            // Reruns the edit on the row A5 added, after A6 and A7 cancelled their changes; a Name
            // of "1" becomes "1 Edited".
            A2_Edit_In_Many();
        }

        [Test]
        public void A9_Repeat_A3() 
        {
            // Reruns the delete; its Count of 0 holds only because A7 cancelled its delete,
            // leaving A5's row as the single detail row to remove.
            A3_Delete_In_Many();
        }
    }
}
