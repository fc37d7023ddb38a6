/*
 * Connects a master/detail view to a data model. The constructor subscribes to the fetch and
 * add/edit/delete confirmation events of both binding managers. Each handler reads the bound
 * DataTable, builds a baToken from the values the binding manager reports, and calls the matching
 * IBaseModel method. Around each change it raises a Before event, whose Cancel flag can skip the
 * model call, and then an After event carrying the result. Exceptions are caught and passed to
 * OnException; every handler except the master fetch first resets that binding manager's
 * transaction state to its default.
 */
namespace App.BusinessController
{
    using System;
    using System.Data;
    using System.Reflection;
    using Framework.DAL;
    using Framework.Lib.Entity;
    using Framework.baInterfaces;

    public class BusinessRelation
    {
        /// <summary>
        /// Raised instead of throwing when a handler fails; with no subscriber the failure is
        /// thrown back to the code that raised the view event.
        /// </summary>
        public event BusinessRelationExceptionEventHandler InternalException;

        /// <summary>
        /// Before events receive a BeforeConfirmedEventArgs whose Cancel a subscriber can set to
        /// skip the model call.
        /// </summary>
        public event MasterBeforeAddConfirmedEventHandler    MasterBeforeAddConfirmed;
        public event MasterBeforeEditConfirmedEventHandler   MasterBeforeEditConfirmed;
        public event MasterBeforeDeleteConfirmedEventHandler MasterBeforeDeleteConfirmed;

        public event DetailBeforeAddConfirmedEventHandler    DetailBeforeAddConfirmed;
        public event DetailBeforeEditConfirmedEventHandler   DetailBeforeEditConfirmed;
        public event DetailBeforeDeleteConfirmedEventHandler DetailBeforeDeleteConfirmed;

        /// <summary>
        /// After events are raised whether or not the matching Before event cancelled the change.
        /// </summary>
        public event MasterAfterAddConfirmedEventHandler     MasterAfterAddConfirmed;
        public event MasterAfterEditConfirmedEventHandler    MasterAfterEditConfirmed;
        public event MasterAfterDeleteConfirmedEventHandler  MasterAfterDeleteConfirmed;

        public event DetailAfterAddConfirmedEventHandler     DetailAfterAddConfirmed;
        public event DetailAfterEditConfirmedEventHandler    DetailAfterEditConfirmed;
        public event DetailAfterDeleteConfirmedEventHandler  DetailAfterDeleteConfirmed;

        /// <summary>
        /// Handlers read this and the model through the properties at the moment each event
        /// arrives, not through values captured at construction.
        /// </summary>
        private Framework.baInterfaces.IBindingRelation _bindingRelation;
        private Framework.baInterfaces.IBaseModel       _baseModel;

        /// <summary>
        /// Replacing this after construction does not move the event subscriptions, which stay on
        /// the managers given to the constructor, while handlers then read column values from the
        /// new relation's managers.
        /// </summary>
        public IBindingRelation BindingRelation
        {
            get {return _bindingRelation;}
            set {_bindingRelation = value;}
        }

        /// <summary>
        /// Swapping the model redirects all later fetches and changes, since handlers read this
        /// property on each event.
        /// </summary>
        public IBaseModel BaseModel
        {
            get { return _baseModel; }
            set { _baseModel = value; }
        }

        #region Constructor
        /// <summary>
        /// Subscribes through the parameter, so a null bindingRelation throws
        /// NullReferenceException here; a null baseModel is accepted and only fails when a handler
        /// first uses it, and that failure goes through OnException.
        /// </summary>
        public BusinessRelation(IBindingRelation bindingRelation, IBaseModel baseModel)
        {
            _bindingRelation = bindingRelation;

            _baseModel = baseModel;

            //Setup connectivity with the View

            //register for Detail
            bindingRelation.DetailBindingManager.FetchData += new FetchDataEventHandler(DetailBindingManager_FetchData);
            bindingRelation.DetailBindingManager.AddConfirmed += new TransactionStateConfirmedEventHandler(DetailBindingManager_AddConfirmed);
            bindingRelation.DetailBindingManager.EditConfirmed += new TransactionStateConfirmedEventHandler(DetailBindingManager_EditConfirmed);
            bindingRelation.DetailBindingManager.DeleteConfirmed += new TransactionStateConfirmedEventHandler(DetailBindingManager_DeleteConfirmed);

            //register for Master
            bindingRelation.MasterBindingManager.FetchData += new FetchDataEventHandler(MasterBindingManager_FetchData);
            bindingRelation.MasterBindingManager.AddConfirmed += new TransactionStateConfirmedEventHandler(MasterBindingManager_AddConfirmed);
            bindingRelation.MasterBindingManager.EditConfirmed += new TransactionStateConfirmedEventHandler(MasterBindingManager_EditConfirmed);
            bindingRelation.MasterBindingManager.DeleteConfirmed += new TransactionStateConfirmedEventHandler(MasterBindingManager_DeleteConfirmed);
        }
        #endregion

        #region Event Exception
        /// <summary>
        /// A failure is either handed to InternalException subscribers, who then decide what
        /// happens, or, with no subscriber, thrown as a baControllerException built from the
        /// wrapped exception and its source method.
        /// </summary>
        private void OnException(object sender, BusinessRelationExceptionEventArgs e)
        {
            if (InternalException == null)
                throw new Framework.Lib.baControllerException(e.AnException, e.TheSource);
            else 
                InternalException(sender, e);
        }
        #endregion

        #region Event DispatchMethod
        /// <summary>
        /// Each dispatch method raises its event only when it has subscribers, so with no Before
        /// subscriber Cancel stays false and the change goes ahead.
        /// </summary>
        private void OnMasterBeforeAddConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (MasterBeforeAddConfirmed != null)
                MasterBeforeAddConfirmed(sender, e);
        }

        private void OnMasterBeforeEditConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (MasterBeforeEditConfirmed != null)
                MasterBeforeEditConfirmed(sender, e);
        }

        private void OnMasterBeforeDeleteConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (MasterBeforeDeleteConfirmed != null)
                MasterBeforeDeleteConfirmed(sender, e);
        }


        private void OnDetailBeforeAddConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (DetailBeforeAddConfirmed != null)
                DetailBeforeAddConfirmed(sender, e);
        }

        private void OnDetailBeforeEditConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (DetailBeforeEditConfirmed != null)
                DetailBeforeEditConfirmed(sender, e);
        }

        private void OnDetailBeforeDeleteConfirmed(object sender, BeforeConfirmedEventArgs e)
        {
            if (DetailBeforeDeleteConfirmed != null)
                DetailBeforeDeleteConfirmed(sender, e);
        }


        private void OnMasterAfterAddConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (MasterAfterAddConfirmed != null)
                MasterAfterAddConfirmed(sender, e);
        }

        private void OnMasterAfterEditConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (MasterAfterEditConfirmed != null)
                MasterAfterEditConfirmed(sender, e);
        }

        private void OnMasterAfterDeleteConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (MasterAfterDeleteConfirmed != null)
                MasterAfterDeleteConfirmed(sender, e);
        }


        private void OnDetailAfterAddConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (DetailAfterAddConfirmed != null)
                DetailAfterAddConfirmed(sender, e);
        }

        private void OnDetailAfterEditConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (DetailAfterEditConfirmed != null)
                DetailAfterEditConfirmed(sender, e);
        }

        private void OnDetailAfterDeleteConfirmed(object sender, AfterConfirmedEventArgs e)
        {
            if (DetailAfterDeleteConfirmed != null)
                DetailAfterDeleteConfirmed(sender, e);
        }
        #endregion

        #region ViewEvents
        /// <summary>
        /// Fills the master DataTable with no filter; unlike the other handlers it does not reset
        /// the transaction state when this fails.
        /// </summary>
        private void MasterBindingManager_FetchData(object sender, BindingManagerArgs e)
        {
            try
            {
                // The cast throws InvalidCastException if the data source is not a DataTable,
                // which lands in the catch below.
                DataTable dataTable = (DataTable)e.BindingManager.DataSource;

                BaseModel.FetchData(dataTable);
            }
            catch(Exception cause)
            {
                //The Controller Exception is considered as low-level Exception 
                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        private void MasterBindingManager_DeleteConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                // Cancel starts false, and all Before subscribers share this one instance, so the
                // value left by the last one to set it decides.
                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnMasterBeforeDeleteConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    //Master Tokens
                    baToken tokenMasterControl = new baToken(dataTable);

                    // Only primary key columns go into the delete token, each with the value the
                    // master binding manager returns for that column name; a table with no primary
                    // key yields an empty token.
                    foreach (DataColumn field in dataTable.PrimaryKey)
                    {
                        tokenMasterControl[field.ColumnName] = new baToken.baField(field, (byte) 0, BindingRelation.MasterBindingManager[field.ColumnName], true, true);
                    }

                    // The model's return value is discarded, so the After event below gets null as
                    // its return value.
                    BaseModel.Delete(tokenMasterControl);
                }

                OnMasterAfterDeleteConfirmed(sender, new AfterConfirmedEventArgs(null, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                // Resets the master manager's transaction state to its default before reporting,
                // so it does not keep the state of the failed change.
                BindingRelation.MasterBindingManager.TransactionState = BindingRelation.MasterBindingManager.DefaultTransactionState;
                
                //The Controller Exception is considered as low-level Exception 
                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        private void MasterBindingManager_EditConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                // Stays -1 when a Before subscriber cancels, so After subscribers then see -1 as
                // ReturnValue.
                int affectedRow = -1;

                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnMasterBeforeEditConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    baToken tokenMasterControl = new baToken(dataTable);

                    // Unlike delete, every column goes into the token, with the value the master
                    // binding manager returns for that column name.
                    foreach (DataColumn field in dataTable.Columns)
                    {
                        //Pass true if it is primary key
                        tokenMasterControl[field.ColumnName] = new baToken.baField(field, (byte)0, BindingRelation.MasterBindingManager[field.ColumnName], false, true);
                    }

                    // Update returns the token's auto field value, which becomes ReturnValue of
                    // the After event.
                    affectedRow = BaseModel.Update(tokenMasterControl);
                }

                OnMasterAfterEditConfirmed(sender, new AfterConfirmedEventArgs(affectedRow, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                BindingRelation.MasterBindingManager.TransactionState = BindingRelation.MasterBindingManager.DefaultTransactionState;

                //The Controller Exception is considered as low-level Exception 
                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }        
        
        private void MasterBindingManager_AddConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                int affectedRow = -1;

                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnMasterBeforeAddConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    baToken tokenMasterControl = new baToken(dataTable);

                    foreach (DataColumn field in dataTable.Columns)
                    {
                        //Pass true if it is primary key
                        tokenMasterControl[field.ColumnName] = new baToken.baField(field, (byte)0, BindingRelation.MasterBindingManager[field.ColumnName], false, true);
                    }

                    // Insert returns the model's Select result for the new token, passed on as
                    // ReturnValue.
                    affectedRow = BaseModel.Insert(tokenMasterControl);
                }

                OnMasterAfterAddConfirmed(sender, new AfterConfirmedEventArgs(affectedRow, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                BindingRelation.MasterBindingManager.TransactionState = BindingRelation.MasterBindingManager.DefaultTransactionState;

                //The Controller Exception is considered as low-level Exception 
                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        //..............................................................................
        //Events of the Detail Table
        //..............................................................................
        private void DetailBindingManager_DeleteConfirmed(object sender, BindingManagerArgs e)
        {
            // Detail delete follows the master one, but reads key values from the detail binding
            // manager and resets the detail manager's state on failure.
            try
            {
                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnDetailBeforeDeleteConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    //Detail Tokens
                    baToken tokenDetailControl = new baToken(dataTable);

                    foreach (DataColumn field in dataTable.PrimaryKey)
                    {
                        tokenDetailControl[field.ColumnName] = new baToken.baField(field, (byte) 0, BindingRelation.DetailBindingManager[field.ColumnName], true, true);
                    }

                    BaseModel.Delete(tokenDetailControl);
                }

                // ReturnValue is null for deletes, as for the master.
                OnDetailAfterDeleteConfirmed(sender, new AfterConfirmedEventArgs(null, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                BindingRelation.DetailBindingManager.TransactionState = BindingRelation.DetailBindingManager.DefaultTransactionState;

                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        private void DetailBindingManager_EditConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                int affectedRow = -1;

                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnDetailBeforeEditConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    baToken tokenDetailControl = new baToken(dataTable);

                    foreach (DataColumn field in dataTable.Columns)
                    {
                        // Column values come from the detail binding manager, while the Before and
                        // After args still carry both managers.
                        tokenDetailControl[field.ColumnName] = new baToken.baField(field, (byte)0, BindingRelation.DetailBindingManager[field.ColumnName], false, true);
                    }

                    affectedRow = BaseModel.Update(tokenDetailControl);
                }

                OnDetailAfterEditConfirmed(sender, new AfterConfirmedEventArgs(affectedRow, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                BindingRelation.DetailBindingManager.TransactionState = BindingRelation.DetailBindingManager.DefaultTransactionState;

                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }        
        
        private void DetailBindingManager_AddConfirmed(object sender, BindingManagerArgs e)
        {
            try
            {
                int affectedRow = -1;

                DataTable dataTable = (DataTable)e.BindingManager.DataSource;

                BeforeConfirmedEventArgs eventArgs = new BeforeConfirmedEventArgs(false, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager);

                OnDetailBeforeAddConfirmed(sender, eventArgs);

                if (!eventArgs.Cancel)
                {
                    baToken tokenDetailControl = new baToken(dataTable);

                    foreach (DataColumn field in dataTable.Columns)
                    {
                        tokenDetailControl[field.ColumnName] = new baToken.baField(field, (byte)0, BindingRelation.DetailBindingManager[field.ColumnName], false, true);
                    }

                    affectedRow = BaseModel.Insert(tokenDetailControl);
                }

                OnDetailAfterAddConfirmed(sender, new AfterConfirmedEventArgs(affectedRow, BaseModel, BindingRelation.MasterBindingManager, BindingRelation.DetailBindingManager));
            }
            catch (Exception cause)
            {
                BindingRelation.DetailBindingManager.TransactionState = BindingRelation.DetailBindingManager.DefaultTransactionState;

                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        private void DetailBindingManager_FetchData(object sender, BindingManagerArgs e)
        {
            try
            {
                DataTable dataTable = (DataTable) e.BindingManager.DataSource;

                // Passes the detail binding manager's Filter to the model's filtered overload; the
                // master fetch uses the unfiltered one.
                BaseModel.FetchData(dataTable, BindingRelation.DetailBindingManager.Filter);
            }
            catch (Exception cause)
            {
                BindingRelation.DetailBindingManager.TransactionState = BindingRelation.DetailBindingManager.DefaultTransactionState;

                OnException(this, new BusinessRelationExceptionEventArgs(cause, MethodBase.GetCurrentMethod()));
            }
        }

        #endregion

        /// <summary>
        /// Casts the relation to IBindable, so a relation that does not implement it throws
        /// InvalidCastException here rather than at construction, and that exception does not go
        /// through OnException.
        /// </summary>
        public void Bind()
        {
            ((IBindable) _bindingRelation).Bind();
        }
    }
}
