/*
 * Provides shared helpers for NUnit fixtures that drive a LookupForm's BindingManager to build,
 * edit and delete a tree of rows linked by a ParentID column, and derived fixtures must assign gf
 * before using them. The ID properties move the binding cursor as they read, so call order
 * matters: PreviousNodeID steps back from wherever the last read left the cursor. Each change sets
 * TransactionState to AddingNew, Editing or Deleting, changes fields, sets Commited, then
 * refreshes the form.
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
using System.Data;

namespace Test
{	
	public class A_GeoTest
	{
		private int  rootID=-1;
		protected App.WinForm.BaseFrm.LookupForm gf;
		
		/// <summary>
		/// The fixed seed 9999 gives each instance the same number sequence on every run.
		/// </summary>
		private Random rnd=new Random(9999);
		
		/// <summary>
		/// When the cached value is &lt;= 0, this moves to the first row and caches its ID, e.g. 7,
		/// so later reads return 7 without moving the cursor; setting -1 forces a re-read.
		/// </summary>
		protected int RootID
        {
			get
            {
				if(rootID<=0)
                {
					gf.BindingManager.MoveFirst();
					rootID=Convert.ToInt32(gf.BindingManager["ID"]);
					return rootID;
				}
                else
					return rootID;
            }
			set
            {
				rootID=value;
            }
        }

		/// <summary>
		/// Moves the cursor to the last row on every read, which also sets the starting point for a
		/// following PreviousNodeID.
		/// </summary>
		protected int LastNodeID
		{
            get
            {
                gf.BindingManager.MoveLast();
                return Convert.ToInt32(gf.BindingManager["ID"]);
            }
        }

		protected int PreviousNodeID
		{
			get
			{
				gf.BindingManager.MovePrevious();
				return Convert.ToInt32(gf.BindingManager["ID"]);
			}
		}		
		/// <summary>
		/// Adds rows named "1" to HowMany, finding ParentID before each add; the new row's ID is
		/// read before Commited and used after Refresh to put the cursor back on that row.
		/// </summary>
		protected void AddChildren(int ParentID,int HowMany)
		{
			for(int i=1;i<=HowMany ; i++)
			{
				gf.BindingManager.Find(ParentID);
				gf.BindingManager.TransactionState=TransactionStateKind.AddingNew;
				gf.BindingManager["Name"]=i.ToString();
				object cID=gf.BindingManager["ID"];
				gf.BindingManager.TransactionState=TransactionStateKind.Commited;
                gf.Refresh();
				gf.BindingManager.Find(cID);
			}
		}

		/// <summary>
		/// Appends " :Edited" to each direct child of ParentID in the bound DataTable, so "3"
		/// becomes "3 :Edited".
		/// </summary>
		protected void EditChildren(int ParentID)
		{
			DataTable tbl=(DataTable)gf.BindingManager.DataSource;
			DataRow[] rows=tbl.Select("ParentID="+ParentID);
			foreach(DataRow row in rows)
			{
				gf.BindingManager.Find(row["ID"]);
				gf.BindingManager.TransactionState=TransactionStateKind.Editing;
				gf.BindingManager["Name"]=gf.BindingManager["Name"]+" :Edited";
				gf.BindingManager.TransactionState=TransactionStateKind.Commited;
                gf.Refresh();
			}
		}

		protected bool HasChildren(int ID,DataTable tbl)
		{
			DataRow[] rows=tbl.Select("ParentID="+ID);
			if(rows.Length>0) return true;
			return false;
		}

		protected object GetParent(int ID)
		{
			gf.BindingManager.Find(ID);
			return gf.BindingManager["ParentID"];
		}

		/// <summary>
		/// Deletes only direct children that have no children of their own; a child with
		/// descendants is skipped.
		/// </summary>
		protected void DeleteChildren(int ParentID)
		{
			DataTable tbl=(DataTable)gf.BindingManager.DataSource;
			DataRow[] rows=tbl.Select("ParentID="+ParentID);
			foreach(DataRow row in rows)
			{
                bool hasc = HasChildren(Convert.ToInt32(row["ID"]), tbl);
			    if (!hasc)
			    {
			        gf.BindingManager.Find(row["ID"]);
			        gf.BindingManager.TransactionState = TransactionStateKind.Deleting;
			        gf.BindingManager.TransactionState = TransactionStateKind.Commited;
			        gf.Refresh();
			    }

			}
		}
	
		/// <summary>
		/// Adds at the current cursor position and returns the committed ID, parsed from its string
		/// form.
		/// </summary>
		protected int AddANode(int ParentID, string NodeText)
		{
			gf.BindingManager.TransactionState=TransactionStateKind.AddingNew;
			gf.BindingManager["Name"]=NodeText;
			gf.BindingManager.TransactionState=TransactionStateKind.Commited;
			return int.Parse(gf.BindingManager["ID"].ToString());
		}

		/// <summary>
		/// Deletes NodeID only when no row names it as ParentID; otherwise nothing happens.
		/// </summary>
		protected void DeleteANode(int NodeID)
		{
			DataTable tbl=(DataTable)gf.BindingManager.DataSource;
            if (!HasChildren(NodeID, tbl))
            {
                gf.BindingManager.Find(NodeID);
                gf.BindingManager.TransactionState = TransactionStateKind.Deleting;
                gf.BindingManager.TransactionState = TransactionStateKind.Commited;
                gf.Refresh();
            }
		}

		protected string RandomNo
		{
			get
			{
				return rnd.Next().ToString();
			}
		}

	}
}
