/*
 * Shows the Geo table as a tree of nodes and the detail rows of the selected node in a grid, with
 * each table held by its own BindingManager. The two managers are linked by a BindingRelation and
 * written through a BusinessRelation over a BaseModel. The form only reacts to their events. Any
 * change of current row or transaction state on either manager ends in ShowState, which copies the
 * current values into the controls and turns them on or off. Tree clicks, grid clicks and typing
 * in the name box move the managers or write into the current master row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using App.BusinessController;
using App.WinForm.SetEditors;
using App.WinForm.ViewSets;
using Framework.baInterfaces;
using Framework.UI.baController;

namespace App.WinForm.BaseFrm
{
    //The Geo lookup window: the Geo table (master) as a tree, the detail rows of a node in a grid
    public class LookupForm : Form
    {
        private BindingManager _bindingManager = new BindingManager(new DataTable("GeoTable"));
        private BindingManager _detailBindingManager = new BindingManager(new DataTable("GeoDetailTable"));
        private BindingRelation _bindingRelation;
        private BusinessRelation _businessRelation;

        private GeoTblTreeView _geoTblTreeView = new GeoTblTreeView();
        private TextBox _nameTextBox = new TextBox();
        private DataGridView _detailGrid = new DataGridView();
        private TransactionBar _masterBar;
        private TransactionBar _detailBar;

        public LookupForm()
        {
            // The relation is created before any handler below is attached, so its
            // TransactionStateChanged handlers run ahead of the form's and have already set the
            // other manager's state when the form refreshes.
            _bindingRelation = new BindingRelation(_bindingManager, _detailBindingManager);
            _businessRelation = new BusinessRelation(_bindingRelation, new BaseModel());
            _businessRelation.MasterAfterAddConfirmed += delegate(object sender, AfterConfirmedEventArgs e) { SetID(_bindingManager, e); };
            _businessRelation.DetailAfterAddConfirmed += delegate(object sender, AfterConfirmedEventArgs e) { SetID(_detailBindingManager, e); };

            //A new node goes under the current one, a new detail row to the current node
            MasterTable.TableNewRow += delegate(object sender, DataTableNewRowEventArgs e) { e.Row["ParentID"] = _bindingManager["ID"] ?? -1; };
            // Both handlers run inside DataTable.NewRow, which BindingManager calls before it
            // replaces its current row, so _bindingManager["ID"] still reads the node that was
            // current. Example: adding while node 4 is current gives ParentID 4 or GeoTableFK 4.
            // With no current node the indexer gives null, so a root gets ParentID -1 and a detail
            // row gets DBNull.
            DetailTable.TableNewRow += delegate(object sender, DataTableNewRowEventArgs e) { e.Row["GeoTableFK"] = _bindingManager["ID"] ?? DBNull.Value; };

            // The tree is rebuilt from the whole master table after each master state change, so
            // added, renamed or removed nodes show once the state moves.
            _bindingManager.TransactionStateChanged += delegate { _geoTblTreeView.Fill(MasterTable); ShowState(); };
            _bindingManager.CurrentChanged += delegate { ShowState(); };
            _detailBindingManager.TransactionStateChanged += delegate { ShowState(); };
            _detailBindingManager.CurrentChanged += delegate { ShowState(); };

            Text = "Geo";
            Width = 800;
            Height = 500;
            _masterBar = new TransactionBar(_bindingManager);
            _detailBar = new TransactionBar(_detailBindingManager);
            _geoTblTreeView.Width = 250;
            _geoTblTreeView.HideSelection = false;
            _geoTblTreeView.Dock = DockStyle.Left;
            _geoTblTreeView.AfterSelect += new TreeViewEventHandler(GeoTblTreeView_AfterSelect);
            _nameTextBox.Dock = DockStyle.Top;
            _nameTextBox.TextChanged += new EventHandler(NameTextBox_TextChanged);
            _masterBar.Dock = _detailBar.Dock = DockStyle.Top;
            _detailGrid.Dock = DockStyle.Fill;
            // Rows are added and removed through the detail TransactionBar rather than by the
            // grid.
            _detailGrid.AllowUserToAddRows = _detailGrid.AllowUserToDeleteRows = false;
            _detailGrid.DataSource = DetailTable;
            _detailGrid.CellClick += new DataGridViewCellEventHandler(DetailGrid_CellClick);
            // WinForms docks controls from the end of this collection to its start. The tree
            // therefore takes the left edge first, the master bar, name box and detail bar stack
            // at the top of the rest, and the grid fills what remains.
            Controls.AddRange(new Control[] { _detailGrid, _detailBar, _nameTextBox, _masterBar, _geoTblTreeView });

            // Runs after every handler and control above is set up, so any events raised while
            // binding reach them.
            _businessRelation.Bind();
        }

        public BindingManager BindingManager
        {
            get { return _bindingManager; }
        }

        public BindingManager DetailBindingManager
        {
            get { return _detailBindingManager; }
        }

        public BindingRelation BindingRelation
        {
            get { return _bindingRelation; }
        }

        public BusinessRelation BusinessRelation
        {
            get { return _businessRelation; }
        }

        public GeoTblTreeView GeoTblTreeView
        {
            get { return _geoTblTreeView; }
        }

        private DataTable MasterTable
        {
            get { return (DataTable)_bindingManager.DataSource; }
        }

        private DataTable DetailTable
        {
            get { return (DataTable)_detailBindingManager.DataSource; }
        }

        //The added row takes the ID that the database gave it
        private static void SetID(BindingManager bindingManager, AfterConfirmedEventArgs e)
        {
            // The unboxing cast needs a boxed int. A result of 0 or less leaves the row's ID as it
            // was, while a result of 12 writes 12 into the current row.
            if ((int)e.ReturnValue > 0)
                bindingManager["ID"] = e.ReturnValue;
        }

        /// <summary>
        /// Delete is left out on purpose of the check: a pending delete keeps the name box and grid
        /// read-only, since only Add and Edit change values.
        /// </summary>
        private static bool IsOpen(BindingManager bindingManager)
        {
            return bindingManager.TransactionState == TransactionStateKind.AddInitMode ||
                   bindingManager.TransactionState == TransactionStateKind.EditInitMode;
        }

        private void ShowState()
        {
            // Convert.ToString turns both a missing row (null) and an empty cell (DBNull) into an
            // empty string. Setting Text raises TextChanged, which writes back only while the
            // master is open.
            _nameTextBox.Text = Convert.ToString(_bindingManager["Name"]);
            _nameTextBox.ReadOnly = !IsOpen(_bindingManager);
            _geoTblTreeView.Select(_bindingManager["ID"]);
            // The tree is locked while either manager has an Add, Edit or Delete pending, so the
            // current node cannot change under an open transaction.
            _geoTblTreeView.Enabled = !BindingManager.IsInitMode(_bindingManager.TransactionState) &&
                                      !BindingManager.IsInitMode(_detailBindingManager.TransactionState);
            _detailGrid.ReadOnly = !IsOpen(_detailBindingManager);
            // Moves the grid's current cell to the row whose ID equals the detail manager's
            // current ID.
            foreach (DataGridViewRow row in _detailGrid.Rows)
                if (row.Cells["ID"].Value.Equals(_detailBindingManager["ID"]))
                    _detailGrid.CurrentCell = row.Cells["Name"];
            _masterBar.ShowState();
            _detailBar.ShowState();
        }

        //A click on a node makes it the current row and shows its detail rows
        private void GeoTblTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Unknown is the action of a selection made by code, such as the Select call in
            // ShowState, so those selections and clicks on the node already current cause no
            // reload.
            if (e.Action == TreeViewAction.Unknown || e.Node.Tag.Equals(_bindingManager["ID"]))
                return;
            _bindingManager.Find(e.Node.Tag);
            // Example: a node tagged 7 gives "GeoTableFK = 7". The filter is stored before Fetch
            // clears the detail table and raises FetchData.
            _detailBindingManager.Filter = "GeoTableFK = " + e.Node.Tag;
            _detailBindingManager.Fetch();
        }

        private void NameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Writes only during Add or Edit, so text set by ShowState in other states never
            // reaches the row.
            if (IsOpen(_bindingManager))
                _bindingManager["Name"] = _nameTextBox.Text;
        }

        private void DetailGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex -1 is the header row. While a detail transaction is pending, the current
            // detail row stays the one being worked on.
            if (e.RowIndex >= 0 && !BindingManager.IsInitMode(_detailBindingManager.TransactionState))
                _detailBindingManager.Find(_detailGrid.Rows[e.RowIndex].Cells["ID"].Value);
        }
    }
}
