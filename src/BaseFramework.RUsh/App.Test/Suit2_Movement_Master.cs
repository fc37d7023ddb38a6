/*
 * Builds a root with 25 children and three nested batches of 10, 11 and 4 under successive last
 * rows. It then walks from the last row back toward the root, starting and cancelling an add, an
 * edit and a delete on each row. Finally it deletes the tree bottom-up.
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
	public class Suit2_TestMovement_Master:A_GeoTest
	{
		[TestFixtureSetUp]
		public void Init()
		{
			gf=new App.WinForm.BaseFrm.LookupForm();
			gf.MdiParent=null;
			gf.Show(null);
		}

		[Test()]
		public void A_Add_Root_Children()
		{
		    if (RootID <= 0)
		    {
		        AddANode(-1, "Root");
		        gf.Refresh();

		        AddChildren(RootID, 25);

		        AddChildren(LastNodeID, 10);
		        AddChildren(LastNodeID, 11);
		        AddChildren(LastNodeID, 4);
		    }
		    else
		        Assert.Ignore("Root already have items");
		}

		[Test()]
		public void B_Move_On_Children()
		{
			int id=LastNodeID;

			if((id>0))
			{
				// Find puts the cursor back on id before each cycle, so PreviousNodeID steps back
				// from that row; the loop ends once the ID read is not above RootID, e.g. with
				// root 7 it stops at the row whose ID is 7 or lower.
				do
				{

					gf.BindingManager.Find(id);
					
					gf.BindingManager.TransactionState=TransactionStateKind.AddingNew;
					gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                    gf.Refresh();
					
					gf.BindingManager.TransactionState=TransactionStateKind.Editing;
					gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                    gf.Refresh();
					
					gf.BindingManager.TransactionState=TransactionStateKind.Deleting;
					gf.BindingManager.TransactionState=TransactionStateKind.Cancel;
                    gf.Refresh();

					id=PreviousNodeID;
				}while(id>RootID);
			}
			else
				Assert.Ignore("Root is empty");
		}

	    [Test()]
		public void M_Delete_Root_Children()
        {
            if (RootID > 0)
            {
                // Each pass removes the leaf siblings of the current last row, peeling off one
                // level before the root's own children are deleted.
                DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
                DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
                DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
                DeleteChildren(RootID);
            
                DeleteANode(RootID);
            }
            else
                Assert.Ignore("Root is empty");
        }

	}
}
