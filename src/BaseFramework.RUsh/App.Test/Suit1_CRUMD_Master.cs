/*
 * Runs a CRUD scenario on one shared LookupForm, with tests named A_ to M_ that depend on each
 * other's data and on running in name order. It adds a root with five children and edits them,
 * then grows the last row with 10, 15 and 20 children. After that it repeatedly edits and deletes
 * the siblings of the last row, and finally removes the root's leaf children and the root. Each
 * test ignores itself, rather than failing, when the tree lacks what it needs.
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
	public class Suit1_TestCRUMD_Master:A_GeoTest
	{
		[TestFixtureSetUp]
		public void Init()
		{
			// One form serves the whole fixture; MdiParent null and Show(null) open it standalone
			// with no owner.
			gf=new App.WinForm.BaseFrm.LookupForm();
			gf.MdiParent=null;
			gf.Show(null);
		}

		[TestFixtureTearDown()]
		public void Dispose()
		{
			
		}	

		[Test()]
		public void A_Add_Root_Children()
		{
            //1.take root
		    if (RootID <= 0)
		    {
		        //2.if not add..
		        AddANode(-1, "Root");
		        gf.Refresh();

		        // RootID is read again here: its cache is still <= 0 from the check above, so the
		        // getter moves to the first row and picks up the new root.
		        AddChildren(RootID, 5);
		    }
		    else
		        Assert.Ignore("Root already have items");
		}

		[Test()]
		public void B_Edit_Root_Children()
		{
			if(RootID>0)
			{
				EditChildren(RootID);
			}
			else
				Assert.Ignore("Root is empty");
		}
		
		[Test()]
		public void C_Add_Last_Node_Children()
		{		
			if(LastNodeID>0)
			{
				AddChildren(LastNodeID, 10);
			}
			else
				Assert.Ignore("There is no item in the tree");
		}		

		[Test()]
		public void D_Add_Last_Node_Children()
		{		
			if(LastNodeID>0)
			{
				AddChildren(LastNodeID, 15);
			}
			else
				Assert.Ignore("There is no item in the tree");
		}		
		[Test()]
		public void E_Add_Last_Node_Children()
		{		
			if(LastNodeID>0)
			{
				AddChildren(LastNodeID, 20);
			}
			else
				Assert.Ignore("There is no item in the tree");
		}	
	
		[Test()]
		public void F_Add_Previous_Last_Node_Children()
		{
		    // LastNodeID must be read first, because it moves the cursor to the end and
		    // PreviousNodeID then returns the second-to-last row.
		    int lastNode = LastNodeID;
			int prevNode=PreviousNodeID;
			if(lastNode>0 && prevNode>0)
			{
				AddChildren(prevNode,6);
				DeleteChildren(Convert.ToInt32(prevNode));
			}
			else
				Assert.Ignore("There is no item in the tree");
		}

		[Test()]
		public void G_Edit_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				// Edits the siblings of the last row, found through that row's ParentID.
				EditChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("Tree is empty");
		}

		[Test()]
		public void H_Delete_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				// Each delete removes only leaf siblings, so the next test's LastNodeID can land
				// on a different row.
				DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("There is no item in the tree");
		}					
		
		[Test()]
		public void I_Edit_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				EditChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("Tree is empty");
		}

		[Test()]
		public void J_Delete_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("There is no item in the tree");
		}
		
		[Test()]
		public void K_Edit_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				EditChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("Tree is empty");
		}

		[Test()]
		public void L_Delete_Last_Node_Children()
		{
			if(LastNodeID>0)
			{
				DeleteChildren(Convert.ToInt32(GetParent(LastNodeID)));
			}
			else
				Assert.Ignore("There is no item in the tree");
		}        
		
		[Test()]
		public void M_Delete_Root_Children()
        {
            if (RootID > 0)
            {
                // The root is deleted only if removing its leaf children left it childless.
                DeleteChildren(RootID);
                DeleteANode(RootID);
            }
            else
                Assert.Ignore("Root is empty");
        }
	}
}
