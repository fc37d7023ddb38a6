using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace Test
{
    /// <summary>
    /// These tests share one form through gf, and each one expects the transaction states the
    /// previous test left, so they pass only when run in name order, A1 through AB8.
    /// </summary>
    [TestFixture]
    public class Suit4_TestDetailRelation : A_GeoTest
    {
        [TestFixtureSetUp]
        public void Init()
        {
            // An exception here is only written to the console, so a failed setup shows up later
            // as failures in the individual tests.
            try
            {
                gf = new App.WinForm.BaseFrm.LookupForm();
                gf.BindingRelation.Relation = Framework.baInterfaces.RelationKind.DetailRelation;
                gf.BindingRelation.Bind();
                gf.MdiParent = null;
                gf.Show();
            }
            catch (Exception ex) { Console.Write(ex); }
        }

        [Test]
        public void A1_Add_Root()
        {
            // A root is added only when RootID shows none exists. AB8 sets RootID back to -1 after
            // deleting everything, so this branch runs again next time.
            if (RootID<=0) 
            {
                // Arange
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

                // Act
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.BindingManager["ParentID"]=-1;
                // The ParentID of -1 set just above makes this a top-level row. AB1 uses the same
                // value for the rows it adds beside the root.
                gf.BindingManager["Name"] = "Root";
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                // Assert
                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
                // The tree count above is read before this Refresh, so the save alone has to
                // update the tree view.
                gf.Refresh();
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);

                // After a root is saved, the master stays in ImmediateSaveMode. The detail side,
                // inactive during the add, returns to BrowseMode.
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            }
            else
                Assert.Ignore("Root already have items");
        }

        [Test]
        public void A2_Edit_Root()
        {
            if (RootID > 0)
            {
                // Act
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.BindingManager["Name"] = gf.BindingManager["Name"] + " Edit";
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                // Assert
                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
                gf.Refresh();
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void A3_Add_Detail()
        {
            // The master can arrive in three states. A2 leaves ImmediateSaveMode before A3 itself,
            // and A6 leaves CancelMode before the first call from A7. Every later call, including
            // those from AB3 after AB1, starts from EditDelayedMode.
            if (RootID > 0)
            {
                // Arange
                Assert.IsTrue(gf.BindingManager.TransactionState == Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode ||
                              gf.BindingManager.TransactionState == Framework.baInterfaces.TransactionStateKind.CancelMode ||
                              gf.BindingManager.TransactionState == Framework.baInterfaces.TransactionStateKind.EditDelayedMode);

                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.DetailBindingManager["GeoTableFK"] = RootID;
                gf.DetailBindingManager["Name"] = "F" + RandomNo;
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                // Assert
                Assert.IsTrue(gf.GeoTblTreeView.Count == 1 || gf.GeoTblTreeView.Count == 3);
                // The count above is 1 while only the root exists (A3, A7) and 3 once AB1 and AB2
                // have added two more top-level rows (AB3). Adding a detail does not change it.
                gf.Refresh();
                // Once a detail is saved, the master reports EditDelayedMode and the detail keeps
                // ImmediateSaveMode.
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.EditDelayedMode);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void A4_Edit_Detail()
        {
            if (RootID > 0)
            {
                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
                gf.Refresh();

                // Asert
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.DetailBindingManager["Name"] = gf.DetailBindingManager["Name"] + " E-" + RandomNo;
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                // Assert
                gf.Refresh();
                Assert.IsTrue(gf.GeoTblTreeView.Count == 1 || gf.GeoTblTreeView.Count == 3);
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.EditDelayedMode);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void A5_Delete_Detail()
        {
            if (RootID > 0)
            {
                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
                gf.Refresh();
                // The count is taken after entering DeleteInitMode but before saving, so the save
                // below must remove exactly one detail row.
                var DetalCount = gf.DetailBindingManager.Count;

                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;
                // This is checked before Refresh, so the save itself must shrink the detail list.
                Assert.AreEqual(gf.DetailBindingManager.Count, DetalCount - 1);
                
                // Assert
                gf.Refresh();
                Assert.IsTrue(gf.GeoTblTreeView.Count == 1 || gf.GeoTblTreeView.Count == 3);
                Assert.IsTrue(gf.BindingManager.TransactionState == Framework.baInterfaces.TransactionStateKind.EditDelayedMode ||
                                gf.BindingManager.TransactionState == Framework.baInterfaces.TransactionStateKind.CancelMode);
                // The detail side drops to BrowseMode only when the last detail row is gone. A6
                // depends on this, because A3 added one detail and this test removed it.
                if (gf.DetailBindingManager.Count>0)
                    Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode);
                else
                    Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]    // Cancel An Add
        public void A6_Detail_Cancel_An_Add()
        {
            // The detail must be in BrowseMode here, which A5 leaves only after deleting the
            // single detail A3 added.
            if (RootID > 0)
            {
                // Arange
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.DetailBindingManager["Name"] = "Added to be canceled";
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

                // Assert
                gf.Refresh();
                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);
                // Cancelling an add returns the detail to BrowseMode, while cancelling an edit or
                // a delete (A8, A9) leaves it in CancelMode.
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void A7_Add_Detail_To_Root()
        {
            // A byte counter running from 0 to 10 inclusive gives 11 calls, so the root ends with
            // 11 details. AB4 deletes the same number.
            for (byte i = 0; i <= 10; i++)
                A3_Add_Detail();
            Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
        }

        [Test]
        public void A8_Detail_Cancel_An_Edit()
        {
            if (RootID > 0)
            {
                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.EditInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.DetailBindingManager["Name"] = gf.DetailBindingManager["Name"] + "Edited Cancled";
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

                // Assert
                gf.Refresh();
                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.EditDelayedMode);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void A9_Detail_Cancel_A_Delete()
        {
            if (RootID > 0)
            {
                // Arange
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.DetailBindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.CancelMode;

                // Assert
                gf.Refresh();
                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.EditDelayedMode);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.CancelMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void AB1_Add_Root_Children()
        {
            // The master must be out of BrowseMode here; A9 leaves it in EditDelayedMode.
            if (RootID > 0)
            {
                // Arange
                Assert.AreNotEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);

                // Act
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.AddInitMode;
                gf.Refresh();

                // Arange
                gf.BindingManager["ParentID"] = -1;
                // ParentID is -1 again, so the new row sits at the top level next to the root and
                // the tree count grows past 1.
                gf.BindingManager["Name"] = "Added = " + RandomNo;
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                // Assert
                Assert.Greater(gf.GeoTblTreeView.Count, 1);
                gf.Refresh();
                // Unlike the root add in A1, the master ends in EditDelayedMode after this save.
                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.EditDelayedMode);
            }
            else
                Assert.Ignore("Root already have items");
        }

        [Test]
        public void AB2_Add_Root_Children_Again()
        {
            AB1_Add_Root_Children();
            // AB1 already ran once, so this second call leaves the root plus two added rows, which
            // makes 3 tree entries.
            Assert.AreEqual(gf.GeoTblTreeView.Count, 3);
        }

        [Test]
        public void AB3_Add_Detail_To_First_Child()
        {
            // The 11 details below go under the row after the current one, which these tests treat
            // as the first added row.
            gf.BindingManager.MoveNext();
            for (byte i = 0; i <= 10; i++)
                A3_Add_Detail();
            Assert.AreEqual(gf.GeoTblTreeView.Count, 3);
        }

        [Test]
        public void AB4_Delete_Detail_In_Root()
        {
            // The first row is the root, holding A7's 11 details. A5 already deleted A3's single
            // detail, so 11 delete calls leave none.
            gf.BindingManager.MoveFirst();
            for (byte i = 0; i <= 10; i++)
                A5_Delete_Detail();
            Assert.AreEqual(gf.GeoTblTreeView.Count, 3);
        }

        [Test]
        public void AB5_Delete_Detail_In_First_Child()
        {
            // With the root and two added rows, moving last and then previous lands on the first
            // added row, which holds AB3's 11 details.
            gf.BindingManager.MoveLast();
            gf.BindingManager.MovePrevious();
            for (byte i = 0; i <= 10; i++)
                A5_Delete_Detail();
            Assert.AreEqual(gf.GeoTblTreeView.Count,3);
        }

        [Test]
        public void AB6_Delete_Root__First_Children()
        {
            // Act
            if (RootID > 0)
            {
                // This deletes the current row, where AB5 left the position, taking the tree from
                // 3 entries to 2.
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
                gf.Refresh();
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                Assert.AreEqual(gf.GeoTblTreeView.Count, 2);

                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void AB7_Delete_Root__Last_Children()
        {
            // Act
            if (RootID > 0)
            {
                // This moves to the remaining added row; deleting it leaves only the root as one
                // tree entry.
                gf.BindingManager.MoveLast();
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
                gf.Refresh();
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;

                Assert.AreEqual(gf.GeoTblTreeView.Count, 1);

                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
            }
            else
                Assert.Ignore("Root is empty");
        }

        [Test]
        public void AB8_Delete_Root_Children()
        {
            // Act
            if (RootID > 0)
            {
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.DeleteInitMode;
                gf.Refresh();

                // Assert
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);

                // Act
                gf.BindingManager.TransactionState = Framework.baInterfaces.TransactionStateKind.ImmediateSaveMode;
                Assert.AreEqual(gf.BindingManager.Count, 0);
                // RootID is reset right after the master list is confirmed empty, so a later
                // A1_Add_Root adds a fresh root. It comes before the tree assertion, so a failure
                // there does not leave RootID pointing at the deleted row.
                RootID=-1;
                Assert.AreEqual(gf.GeoTblTreeView.Count, 0);

                // Assert
                gf.Refresh();

                Assert.AreEqual(gf.BindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.BrowseMode);
                // With no master rows left, the detail side stays in NoActivWindow instead of
                // returning to BrowseMode as it did after AB6 and AB7.
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, Framework.baInterfaces.TransactionStateKind.NoActivWindow);
            }
            else
                Assert.Ignore("Root is empty");

        }
    }
}
