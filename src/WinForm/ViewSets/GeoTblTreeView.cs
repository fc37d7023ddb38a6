/*
 * Builds a tree control from a DataTable by first making one node per ID, then attaching each node
 * to its parent's node. The ID-to-node map is kept after Fill so Select and Count can use it.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace App.WinForm.ViewSets
{
    //The rows of the Geo table as a tree, each under its ParentID; a row whose parent is not there stands at the top
    public class GeoTblTreeView : TreeView
    {
        /// <summary>
        /// Keys are the boxed ID values compared with Equals, so ParentID must hold the same type
        /// as ID to match.
        /// </summary>
        private Dictionary<object, TreeNode> _nodes = new Dictionary<object, TreeNode>();

        public int Count
        {
            get { return _nodes.Count; }
        }

        public void Fill(DataTable geoTable)
        {
            BeginUpdate();
            Nodes.Clear();
            _nodes.Clear();

            // Two passes let a child row come before its parent.
            DataRow[] rows = geoTable.Select();
            foreach (DataRow row in rows)
            {
                TreeNode node = new TreeNode(row["Name"].ToString());
                node.Tag = row["ID"];
                _nodes[row["ID"]] = node;
            }
            foreach (DataRow row in rows)
            {
                TreeNode parent;
                // A DBNull or unknown ParentID puts the node at the top.
                if (_nodes.TryGetValue(row["ParentID"], out parent))
                    parent.Nodes.Add(_nodes[row["ID"]]);
                else
                    Nodes.Add(_nodes[row["ID"]]);
            }

            ExpandAll();
            EndUpdate();
        }

        public void Select(object id)
        {
            TreeNode node;
            // An unknown id leaves the selection as it was.
            if (id != null && _nodes.TryGetValue(id, out node))
                SelectedNode = node;
        }
    }
}
