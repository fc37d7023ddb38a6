/*
 * Declares the transaction states and relation kinds, the event argument and delegate types, and
 * the interfaces that the binding managers, the master–detail relation and the data model
 * implement.
 */
using System.Data;
using Framework.Lib.Entity;

namespace Framework.baInterfaces
{
    public enum TransactionStateKind
    {
        BrowseMode,
        AddInitMode,
        EditInitMode,
        DeleteInitMode,
        ImmediateSaveMode,
        CancelMode,
        NoActivWindow,
        AddDelayedMode,
        EditDelayedMode,

        //The older names of the same states
        Browsing = BrowseMode,
        /// <summary>
        /// Each alias has the same number as its target, so both names compare equal. A switch may
        /// not list a name and its alias as separate cases, since duplicate case values do not
        /// compile.
        /// </summary>
        AddingNew = AddInitMode,
        Editing = EditInitMode,
        Deleting = DeleteInitMode,
        Commited = ImmediateSaveMode,
        Cancel = CancelMode,
        Cleared = NoActivWindow
    }

    public enum RelationKind
    {
        /// <summary>
        /// OneToOne is 0, so an unset RelationKind field holds it.
        /// </summary>
        OneToOne,
        DetailRelation,
        LookupRelation
    }

    /// <summary>
    /// Carries the manager that raised the event to FetchData and Confirmed handlers.
    /// </summary>
    public class BindingManagerArgs : System.EventArgs
    {
        private IBindingManager _bindingManager;

        public BindingManagerArgs(IBindingManager bindingManager)
        {
            _bindingManager = bindingManager;
        }

        public IBindingManager BindingManager
        {
            get { return _bindingManager; }
        }
    }

    public delegate void FetchDataEventHandler(object sender, BindingManagerArgs e);
    public delegate void TransactionStateConfirmedEventHandler(object sender, BindingManagerArgs e);

    public interface IBindingManager
    {
        event FetchDataEventHandler FetchData;
        event TransactionStateConfirmedEventHandler AddConfirmed;
        event TransactionStateConfirmedEventHandler EditConfirmed;
        event TransactionStateConfirmedEventHandler DeleteConfirmed;

        object this[string columnName] { get; set; }
        object DataSource { get; }
        string Filter { get; set; }
        TransactionStateKind TransactionState { get; set; }
        TransactionStateKind DefaultTransactionState { get; }
    }

    public interface IBindingRelation
    {
        IBindingManager MasterBindingManager { get; }
        IBindingManager DetailBindingManager { get; }
    }

    public interface IBindable
    {
        void Bind();
    }

    public interface IBaseModel
    {
        /// <summary>
        /// The FetchData methods return the number of rows loaded.
        /// </summary>
        int FetchData(DataTable dataTable);
        int FetchData(DataTable dataTable, string filter);
        int Insert(baToken theFields);
        int Update(baToken theFields);
        int Delete(baToken theFields);
    }
}
