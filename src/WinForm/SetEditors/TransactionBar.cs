/*
 * Gives a BindingManager one button for each transaction step, where a click sets the manager's
 * TransactionState to that step's state. ShowState, called by the owning form, enables the buttons
 * from the manager's current state, its Enabled flag and whether a row is current.
 */
using System.Windows.Forms;
using Framework.baInterfaces;
using Framework.UI.baController;

namespace App.WinForm.SetEditors
{
    //The buttons Add, Edit, Delete, Save and Cancel that set a BindingManager's TransactionState
    public class TransactionBar : FlowLayoutPanel
    {
        private BindingManager _bindingManager;
        private Button _add, _edit, _delete, _save, _cancel;

        public TransactionBar(BindingManager bindingManager)
        {
            _bindingManager = bindingManager;
            AutoSize = true;
            _add = AddButton("Add", TransactionStateKind.AddInitMode);
            _edit = AddButton("Edit", TransactionStateKind.EditInitMode);
            _delete = AddButton("Delete", TransactionStateKind.DeleteInitMode);
            _save = AddButton("Save", TransactionStateKind.ImmediateSaveMode);
            _cancel = AddButton("Cancel", TransactionStateKind.CancelMode);
        }

        private Button AddButton(string text, TransactionStateKind state)
        {
            Button button = new Button();
            button.Text = text;
            // Each lambda captures its own state parameter, so every button sets the state it was
            // created with.
            button.Click += delegate { _bindingManager.TransactionState = state; };
            Controls.Add(button);
            return button;
        }

        public void ShowState()
        {
            bool pending = BindingManager.IsInitMode(_bindingManager.TransactionState);
            // Add, Edit and Delete need an enabled manager that has no transaction open and is not
            // in NoActivWindow.
            bool free = _bindingManager.Enabled && !pending && _bindingManager.TransactionState != TransactionStateKind.NoActivWindow;

            _add.Enabled = free;
            // The indexer returns null when there is no current row, so Edit and Delete stay off
            // on an empty table.
            _edit.Enabled = _delete.Enabled = free && _bindingManager["ID"] != null;
            // Save and Cancel are on only while an Add, Edit or Delete is pending.
            _save.Enabled = _cancel.Enabled = _bindingManager.Enabled && pending;
        }
    }
}
