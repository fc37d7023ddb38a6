/*
 * Keeps a current row in one DataTable and runs add, edit and delete on it as a two-step
 * transaction, and ties two such managers together as master and detail. Setting an init mode
 * marks the current row pending, adding a new row first for Add. Setting ImmediateSaveMode raises
 * the matching Confirmed event and then accepts or removes the row; any other value undoes it.
 * Every set ends with TransactionStateChanged. Row moves go through the rows sorted by the first
 * primary-key column and raise CurrentChanged. BindingRelation answers each state change of one
 * manager with a state for the other, guarded by a flag against its own echoes.
 */
using System;
using System.Data;
using Framework.baInterfaces;

namespace Framework.UI.baController
{
    //An IBindingManager over one DataTable: its current row, moved in key order, and the transaction on it
    public class BindingManager : IBindingManager
    {
        /// <summary>
        /// Raised by Fetch after the table is cleared. Handlers fill the table and may use Filter.
        /// </summary>
        public event FetchDataEventHandler FetchData;
        /// <summary>
        /// The Confirmed events are raised on save while the row is still pending, before it is
        /// accepted or removed.
        /// </summary>
        public event TransactionStateConfirmedEventHandler AddConfirmed;
        public event TransactionStateConfirmedEventHandler EditConfirmed;
        public event TransactionStateConfirmedEventHandler DeleteConfirmed;

        public event EventHandler TransactionStateChanged;
        public event EventHandler CurrentChanged;

        private DataTable _dataTable;
        private string _filter;
        private bool _enabled = true;
        private TransactionStateKind _transactionState = TransactionStateKind.BrowseMode;

        private DataRow _current;
        /// <summary>
        /// Row and kind of the open Add, Edit or Delete. They are kept apart from
        /// _transactionState, which can move on to values such as the delayed modes while nothing
        /// is pending.
        /// </summary>
        private DataRow _pending;
        private TransactionStateKind _pendingState;
        /// <summary>
        /// The row that was current when Add began; it becomes current again if the add is undone.
        /// </summary>
        private DataRow _currentBeforeAdd;

        public BindingManager(DataTable dataTable)
        {
            _dataTable = dataTable;
        }

        /// <summary>
        /// Only the three modes that open a transaction count. ImmediateSaveMode, CancelMode and
        /// the delayed modes do not.
        /// </summary>
        public static bool IsInitMode(TransactionStateKind state)
        {
            return state == TransactionStateKind.AddInitMode || state == TransactionStateKind.EditInitMode ||
                   state == TransactionStateKind.DeleteInitMode;
        }

        public object DataSource
        {
            get { return _dataTable; }
        }

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public TransactionStateKind DefaultTransactionState
        {
            get { return TransactionStateKind.BrowseMode; }
        }

        public object this[string columnName]
        {
            // null means there is no current row. An empty cell gives DBNull instead.
            get { return _current == null ? null : _current[columnName]; }
            set
            {
                if (_current != null)
                    _current[columnName] = value;
            }
        }

        private DataRow[] Rows
        {
            // Rows are ordered by the first primary-key column, for example IDs 3, 1, 2 come out
            // as 1, 2, 3. A table with no key gives them unsorted, and each call builds a new
            // array.
            get { return _dataTable.Select("", _dataTable.PrimaryKey.Length > 0 ? _dataTable.PrimaryKey[0].ColumnName : ""); }
        }

        public int Count
        {
            get { return Rows.Length; }
        }

        //Add, Edit and Delete begin on the current row; ImmediateSaveMode confirms it, CancelMode or any other state undoes it
        public TransactionStateKind TransactionState
        {
            get { return _transactionState; }
            set
            {
                // A save with nothing pending only changes the state.
                if (value == TransactionStateKind.ImmediateSaveMode && _pending != null)
                {
                    OnConfirmed();
                    if (_pending == null) //a handler has reset the state
                        return;
                    Commit();
                }
                else if (_pending != null)
                    Undo();

                if (value == TransactionStateKind.AddInitMode)
                {
                    _currentBeforeAdd = _current;
                    _current = _dataTable.NewRow();
                    // NewRow raises TableNewRow before _current is replaced, so handlers still see
                    // the previous row. The row is added to the table at once, which puts it in
                    // Added state.
                    _dataTable.Rows.Add(_current);
                }
                // For Edit and Delete the pending row is whichever row is current now.
                if (IsInitMode(value))
                {
                    _pending = _current;
                    _pendingState = value;
                }

                // Example: cancelling an add on an empty table removes the new row, so Count is 0
                // and the state becomes BrowseMode rather than CancelMode. Otherwise the value is
                // kept as given.
                if (Count == 0 && (value == TransactionStateKind.ImmediateSaveMode || value == TransactionStateKind.CancelMode))
                    _transactionState = TransactionStateKind.BrowseMode;
                else
                    _transactionState = value;

                if (TransactionStateChanged != null)
                    TransactionStateChanged(this, EventArgs.Empty);
            }
        }

        private void OnConfirmed()
        {
            // With no Add or Edit pending, the pending kind is Delete.
            TransactionStateConfirmedEventHandler confirmed = DeleteConfirmed;
            if (_pendingState == TransactionStateKind.AddInitMode)
                confirmed = AddConfirmed;
            else if (_pendingState == TransactionStateKind.EditInitMode)
                confirmed = EditConfirmed;

            if (confirmed != null)
                confirmed(this, new BindingManagerArgs(this));
        }

        private void Commit()
        {
            if (_pendingState == TransactionStateKind.DeleteInitMode)
            {
                // The row's position is taken before removal so the next row can be picked.
                // Example: with IDs 1, 2, 3, deleting 2 (index 1) leaves 1, 3 and makes 3 current;
                // deleting 3 (index 2) makes 2 current, by Math.Min(2, 1). CurrentChanged is not
                // raised.
                int index = Array.IndexOf(Rows, _pending);
                _dataTable.Rows.Remove(_pending);
                DataRow[] rows = Rows;
                _current = rows.Length == 0 ? null : rows[Math.Min(index, rows.Length - 1)];
            }
            else
                _pending.AcceptChanges();
            _pending = null;
        }

        private void Undo()
        {
            // RejectChanges removes an Added row from the table and restores the original values
            // of a modified one.
            _pending.RejectChanges();
            if (_pendingState == TransactionStateKind.AddInitMode)
                _current = _currentBeforeAdd;
            _pending = null;
        }

        //Reloads the table through FetchData and makes its first row current
        public void Fetch()
        {
            // Nothing is undone because Clear drops the pending row with the rest.
            _pending = null;
            _dataTable.Clear();
            if (FetchData != null)
                FetchData(this, new BindingManagerArgs(this));
            // A fetch leaves TransactionState as it was. Only the current row moves, to the first
            // row or to none.
            MoveFirst();
        }

        private void MoveTo(DataRow row)
        {
            _current = row;
            // Raised even when the row is the same one or null.
            if (CurrentChanged != null)
                CurrentChanged(this, EventArgs.Empty);
        }

        public void MoveFirst()
        {
            DataRow[] rows = Rows;
            MoveTo(rows.Length == 0 ? null : rows[0]);
        }

        public void MoveLast()
        {
            DataRow[] rows = Rows;
            MoveTo(rows.Length == 0 ? null : rows[rows.Length - 1]);
        }

        public void MoveNext()
        {
            DataRow[] rows = Rows;
            // IndexOf gives -1 when there is no current row, so MoveNext then goes to the first
            // row.
            int index = Array.IndexOf(rows, _current);
            if (index + 1 < rows.Length)
                MoveTo(rows[index + 1]);
        }

        public void MovePrevious()
        {
            DataRow[] rows = Rows;
            int index = Array.IndexOf(rows, _current);
            if (index > 0)
                MoveTo(rows[index - 1]);
        }

        public void Find(object id)
        {
            // Rows.Find searches by primary key and throws when the table has none. An ID that is
            // not found leaves the current row unchanged and raises no event.
            DataRow row = _dataTable.Rows.Find(id);
            if (row != null)
                MoveTo(row);
        }
    }

    //Binds a master and a detail BindingManager and keeps their states in step by the rules of its RelationKind
    public class BindingRelation : IBindingRelation, IBindable
    {
        private BindingManager _master;
        private BindingManager _detail;
        private RelationKind _relation;
        /// <summary>
        /// Set while this relation changes a state itself, so the TransactionStateChanged it causes
        /// on the other manager is ignored instead of answered.
        /// </summary>
        private bool _keeping;

        public BindingRelation(BindingManager master, BindingManager detail)
        {
            _master = master;
            _detail = detail;
            master.TransactionStateChanged += new EventHandler(Master_TransactionStateChanged);
            detail.TransactionStateChanged += new EventHandler(Detail_TransactionStateChanged);
        }

        public IBindingManager MasterBindingManager
        {
            get { return _master; }
        }

        public IBindingManager DetailBindingManager
        {
            get { return _detail; }
        }

        public RelationKind Relation
        {
            get { return _relation; }
            set { _relation = value; }
        }

        public void Bind()
        {
            // Both tables are reloaded before any state is set, so MasterRowsOr sees the fetched
            // master rows.
            _master.Fetch();
            _detail.Fetch();

            _keeping = true;
            _detail.Enabled = true;
            if (_relation == RelationKind.LookupRelation)
            {
                _master.TransactionState = TransactionStateKind.NoActivWindow;
                _detail.TransactionState = TransactionStateKind.BrowseMode;
            }
            else
            {
                _master.TransactionState = TransactionStateKind.BrowseMode;
                // Example: an empty master table leaves the detail manager in NoActivWindow; one
                // master row puts it in BrowseMode.
                _detail.TransactionState = MasterRowsOr(TransactionStateKind.BrowseMode, TransactionStateKind.NoActivWindow);
            }
            _keeping = false;
        }

        private TransactionStateKind MasterRowsOr(TransactionStateKind withRows, TransactionStateKind withoutRows)
        {
            return _master.Count > 0 ? withRows : withoutRows;
        }

        private void Master_TransactionStateChanged(object sender, EventArgs e)
        {
            if (_keeping)
                return;
            _keeping = true;

            bool init = BindingManager.IsInitMode(_master.TransactionState);
            if (_relation == RelationKind.LookupRelation)
                _detail.Enabled = !init;
            else if (init)
                _detail.TransactionState = TransactionStateKind.NoActivWindow;
            else
            {
                _detail.TransactionState = MasterRowsOr(TransactionStateKind.BrowseMode, TransactionStateKind.NoActivWindow);
                // After a master save with detail rows present, the master is moved on to
                // EditDelayedMode. This happens under _keeping, so the handler does not react to
                // its own change.
                if (_master.TransactionState == TransactionStateKind.ImmediateSaveMode && _detail.Count > 0)
                    _master.TransactionState = TransactionStateKind.EditDelayedMode;
            }

            _keeping = false;
        }

        private void Detail_TransactionStateChanged(object sender, EventArgs e)
        {
            if (_keeping)
                return;
            _keeping = true;

            bool init = BindingManager.IsInitMode(_detail.TransactionState);
            // Each master state set here undoes a pending master row, since the setter undoes for
            // every value but ImmediateSaveMode. Outside a lookup: a detail transaction puts the
            // master in NoActivWindow; afterwards the master gets EditDelayedMode with detail rows
            // and CancelMode without. In a lookup: a detail delete puts the master in
            // NoActivWindow. A detail add or edit gives CancelMode if the master has rows and
            // BrowseMode if not. Leaving a detail transaction gives AddDelayedMode if the master
            // has rows and NoActivWindow if not.
            if (_relation != RelationKind.LookupRelation)
                _master.TransactionState = init ? TransactionStateKind.NoActivWindow :
                    _detail.Count > 0 ? TransactionStateKind.EditDelayedMode : TransactionStateKind.CancelMode;
            else if (_detail.TransactionState == TransactionStateKind.DeleteInitMode)
                _master.TransactionState = TransactionStateKind.NoActivWindow;
            else if (init)
                _master.TransactionState = MasterRowsOr(TransactionStateKind.CancelMode, TransactionStateKind.BrowseMode);
            else
                _master.TransactionState = MasterRowsOr(TransactionStateKind.AddDelayedMode, TransactionStateKind.NoActivWindow);

            _keeping = false;
        }
    }
}
