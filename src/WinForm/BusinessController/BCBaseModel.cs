/*
 * Gives the business controller its data access. The FetchData overloads fill a DataTable, or a
 * named table of a DataSet, through one DBase instance, opening it before each fill and closing it
 * afterwards. Insert, Update, Delete and Select route a baToken to a per-table TableModel, kept in
 * a cache keyed by table name. The DBase created in the constructor is shared by all calls and by
 * every cached TableModel. Failures in the constructor, Dispose and fetch paths are rethrown as a
 * baDALException carrying the method where they happened.
 */
using System;
using System.Data;
using Framework.DAL;
using System.Reflection;
using System.Collections;
using Framework.Lib.Entity;
using Framework.baInterfaces;

namespace App.BusinessController
{
    public class BaseModel : IBaseModel
    {
        /// <summary>
        /// Single data-access object created once per instance and handed to each TableModel, so
        /// they all work over the same object.
        /// </summary>
        protected DBase database;
        /// <summary>
        /// Cache from table name to TableModel; an entry is replaced, not added beside, when a
        /// token does not fit the cached model.
        /// </summary>
        protected Hashtable modelTables;

        public BaseModel()
        {
            try
            {
                database = new DBase();
                modelTables = new Hashtable();
            }
            catch(Exception cause)
            {
                // Wraps whatever creating DBase or the Hashtable throws, so callers see only
                // baDALException from construction.
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Only closes the shared database; the cached TableModel entries stay in modelTables.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            try
            {
                database.close();
            }
            catch(Exception cause)
            {
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
        }
        
        public System.Data.DataSet GetDataSet()
        {
            return null;
        }

        public int FetchData(System.Data.DataTable dataTable)
        {
            // The -1 start value is replaced by the FillDataSet result; on failure the method
            // throws instead of returning it.
            int result = -1;

            try
            {
                // The database is opened per call and closed in finally, so it is closed whether
                // the fill succeeds or throws; every overload repeats this pattern.
                database.open();

                result = database.FillDataSet(dataTable);
            }
            catch (Exception cause)
            {
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
            finally
            {
                database.close();
            }

            return result;
        }

        public int FetchData(System.Data.DataSet ds, string tableName)
        {
            int result = -1;

            try
            {
                database.open();

                result = database.FillDataSet(ds, tableName);
            }
            catch (Exception cause)
            {
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
            finally
            {
                database.close();
            }

            return result;
        }

        public int FetchData(System.Data.DataTable dataTable, string filter)
        {
            int result = -1;

            try
            {
                database.open();

                result = database.FillDataSet(dataTable, filter);
            }
            catch (Exception cause)
            {
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
            finally
            {

                database.close();
            }

            return result;
        }

        public int FetchData(System.Data.DataSet ds, string tableName, string filter)
        {
            int result = -1;

            try
            {
                database.open();

                result = database.FillDataSet(ds, tableName, filter);
            }
            catch (Exception cause)
            {
                throw new Framework.Lib.baDALException(cause, MethodBase.GetCurrentMethod());
            }
            finally
            {
                database.close();
            }

            return result;
        }

        /// <summary>
        /// Reuses the cached model for the token's table unless that model's Token does not contain
        /// the incoming token, in which case a new TableModel replaces it. Example: the first token
        /// for table Orders creates and caches a model; a later Orders token that the cached Token
        /// contains reuses it, and one it does not contain rebuilds it.
        /// </summary>
        private object CreateTableModel(baToken theFields)
        {
            if ((modelTables[theFields.TableName] == null) ||
                (!((TableModel)modelTables[theFields.TableName]).Token.Contains(theFields)))
                modelTables[theFields.TableName] = new TableModel(database, theFields);

            return modelTables[theFields.TableName];
        }

        public int Insert(baToken theFields)
        {
            if (CreateTableModel(theFields) != null)
            {
                ((TableModel)modelTables[theFields.TableName]).Insert(theFields);

                // The result is whatever Select yields for the same token after the insert, not a
                // value from Insert itself.
                return this.Select(theFields);
            }
            else
                return -1;
        }

        public int Update(baToken theFields)
        {
            if (CreateTableModel(theFields) != null)
            {
                ((TableModel)modelTables[theFields.TableName]).Update(theFields);

                // Returns the token's auto field value as an int; Convert.ToInt32 turns a null
                // value into 0 and throws on a value it cannot convert.
                return Convert.ToInt32(theFields.AutoField.FieldValue);
            }
            else
                return -1;
        }

        public int Delete(baToken theFields)
        {
            if (CreateTableModel(theFields) != null)
            {
                ((TableModel)modelTables[theFields.TableName]).Delete(theFields);

                return Convert.ToInt32(theFields.AutoField.FieldValue);
            }
            else
                return -1;
        }

        public int Select(baToken theFields)
        {
            if (CreateTableModel(theFields) != null)
                return ((TableModel)modelTables[theFields.TableName]).Select(theFields);
            else
                return -1;
        }
    }
}
