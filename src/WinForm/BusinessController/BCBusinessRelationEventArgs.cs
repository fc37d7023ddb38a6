/*
 * Holds the data passed to BusinessRelation's Before and After events. BeforeConfirmedEventArgs
 * carries a writable Cancel flag that subscribers set to stop the model call, plus read-only
 * access to both binding managers. AfterConfirmedEventArgs carries the model, both managers and
 * the result of the model call, none of which can be changed after construction.
 */
using Framework.Lib.Entity;
using Framework.baInterfaces;

namespace App.BusinessController
{
    public class BeforeConfirmedEventArgs : System.EventArgs
    {
        /// <summary>
        /// The only settable value; BusinessRelation checks it after all Before subscribers have
        /// run.
        /// </summary>
        private bool _cancel;
        private IBindingManager _masterBindingManager;
        private IBindingManager _detailBindingManager;

        public BeforeConfirmedEventArgs()
        {
            _cancel = false;
            _masterBindingManager = null;
            _detailBindingManager = null;
        }

        public BeforeConfirmedEventArgs(bool cancel, IBindingManager masterBindingManager, IBindingManager detailBindingManager)
        {
            _cancel = cancel;
            _masterBindingManager = masterBindingManager;
            _detailBindingManager = detailBindingManager;
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public IBindingManager MasterBindingManager
        {
            get { return _masterBindingManager; }
        }

        public IBindingManager DetailBindingManager
        {
            get { return _detailBindingManager; }
        }

    }

    public class AfterConfirmedEventArgs : System.EventArgs
    {
        /// <summary>
        /// A boxed int for add and edit, -1 when the change was cancelled, and null for delete.
        /// </summary>
        private object _returnValue;
        private IBindingManager _masterBindingManager;
        private IBindingManager _detailBindingManager;
        private IBaseModel _baseModel;

        public IBaseModel BaseModel
        {
            get { return _baseModel; }
        }
        
        /// <summary>
        /// Leaves the model null as well, since that field is not assigned here.
        /// </summary>
        public AfterConfirmedEventArgs()
        {
            _masterBindingManager = null;
            _detailBindingManager = null;
            _returnValue = null;
        }

        public AfterConfirmedEventArgs(object returnValue, IBaseModel baseModel, IBindingManager masterBindingManager, IBindingManager detailBindingManager)
        {
            _masterBindingManager = masterBindingManager;
            _detailBindingManager = detailBindingManager;
            _baseModel = baseModel;
            _returnValue = returnValue;
        }

        public IBindingManager MasterBindingManager
        {
            get { return _masterBindingManager; }
        }

        public IBindingManager DetailBindingManager
        {
            get { return _detailBindingManager; }
        }

        public object ReturnValue
        {
            get { return _returnValue; }
        }
    }
}
