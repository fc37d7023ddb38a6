/*
 * Checks how a one-to-one master/detail binding reacts to master transaction states: while the
 * master is adding, editing or deleting, the detail manager must be Cleared, and after a commit it
 * must be Browsing. The tests run in name order on a single master row: add it, edit it, delete
 * it, cancel an add, add again through A1, cancel an edit and a delete, then edit and delete again
 * through A2 and A3. Setup exceptions are caught and written to the console instead of stopping
 * the fixture.
 */
using System;
using App.WinForm.BaseFrm;
using App.WinForm.ViewSets;
using System.Windows.Forms;
using Framework.UI.baController;
using NUnit.Framework;
using App.WinForm.SetEditors;
using Framework.baInterfaces;
using Test;

namespace Test
{
	[TestFixture()]
	public class Suit3_TestMasterRelation:A_GeoTest
	{
		[TestFixtureSetUp]
		public void Init()
		{
            try
            {
                gf = new App.WinForm.BaseFrm.LookupForm();
                // Configures the one-to-one relation whose DetailBindingManager the tests inspect.
                gf.BindingRelation.Relation=RelationKind.OneToOne;
                gf.BindingRelation.Bind();
                gf.MdiParent = null;
                gf.Show(null);
            }
            catch(Exception ex)
            {
                Console.Write(ex);
            }
		}

		[Test()]
		public void A1_Add_Root_Children()
		{
		    // Adds only when no root is found; the master must then be Browsing before the add
		    // begins.
		    if (RootID <= 0)
		    {
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Browsing);
		        gf.BindingManager.TransactionState=TransactionStateKind.AddingNew;
                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
				gf.BindingManager["Name"]="Root";
				gf.BindingManager.TransactionState=TransactionStateKind.Commited;
                gf.Refresh();
                // After the commit the master is expected to stay in Commited rather than return
                // to Browsing, while the detail goes back to Browsing.
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Commited);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Browsing);
            }
		    else
		        Assert.Ignore("Root already have items");
		}

		[Test()]
		public void A2_Edit_Root_Children()
		{
			if(RootID>0)
			{
				gf.BindingManager.TransactionState=TransactionStateKind.Editing;
                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
                gf.BindingManager["Name"]=gf.BindingManager["Name"]+" Edit";
                gf.BindingManager.TransactionState=TransactionStateKind.Commited;
                gf.Refresh();
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Commited);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Browsing);
            }
			else
				Assert.Ignore("Root is empty");
		}
		
		[Test()]
		public void A3_Delete_Root_Children()
		{
			if(RootID>0)
	        {
				gf.BindingManager.TransactionState=TransactionStateKind.Deleting;
                gf.Refresh();

				Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);

				gf.BindingManager.TransactionState=TransactionStateKind.Commited;
				
				// Expects the master to be empty after the delete, so the fixture assumes the root
				// is its only row.
				Assert.AreEqual(gf.BindingManager.Count,0);
                RootID = -1; //it is changed because we need to reread rootdata
				gf.Refresh();
				
				Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Browsing);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
            }
			else
				Assert.Ignore("Root is empty");
		}
		
		[Test()]
		public void A4_Cancel_An_Add()
		{
		    // Runs after A3 emptied the master; because the add is cancelled, the master stays
		    // empty and A5 can add the root again.
		    if (RootID <= 0)
		    {
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Browsing);
		        gf.BindingManager.TransactionState=TransactionStateKind.AddingNew;
                gf.Refresh();
			    Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
				gf.BindingManager["Name"]="Root";
				gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                gf.Refresh();
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Browsing);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
            }
		    else
		        Assert.Ignore("Root already have items");
		}
		
		[Test()]
		public void A5_Repeat_A1()
		{
			// A1 adds again only because A3 reset RootID to -1 and A4 cancelled its add.
			A1_Add_Root_Children();
		}

		[Test()]
		public void A6_Cancel_An_Edit()
		{
			if(RootID>0)
			{
				gf.BindingManager.TransactionState=TransactionStateKind.Editing;
                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
                gf.BindingManager["Name"]="Root";
                gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                gf.Refresh();
                // After cancelling an edit the master is expected to report Cancel, unlike A4,
                // where cancelling an add leaves it Browsing.
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Cancel);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Browsing);
            }
			else
				Assert.Ignore("Root is empty");
		}
		
		[Test()]
		public void A7_Cancel_A_Delete()
		{
			if(RootID>0)
	        {
				gf.BindingManager.TransactionState=TransactionStateKind.Deleting;
                gf.Refresh();
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Cleared);
                // The name is changed while Deleting; the cancel that follows is expected to keep
                // the row for A8 and A9.
                gf.BindingManager["Name"]="Root";
                gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                gf.Refresh();
                Assert.AreEqual(gf.BindingManager.TransactionState, TransactionStateKind.Cancel);
                Assert.AreEqual(gf.DetailBindingManager.TransactionState, TransactionStateKind.Browsing);
			}
			else
				Assert.Ignore("Root is empty");
            
		}
		[Test()]
		public void A8_Repeat_A2()
		{
			A2_Edit_Root_Children();
		}

		[Test()]
		public void A9_Repeat_A3()
		{
			// Repeats the delete, which again expects the master to end with zero rows.
			A3_Delete_Root_Children();
		}
	}
}
