/*
 * Opens a SQLite database file that lies beside the assembly, creating its schema from an embedded
 * script when the file is new, and reads and writes tables through it. DBase holds one connection
 * and builds commands and adapters, and FillDataSet loads a whole table, or the part a filter
 * selects, into a DataTable or DataSet. TableModel turns a baToken into INSERT, UPDATE, DELETE or
 * SELECT text with one parameter per field. It opens the connection for that single statement,
 * closes it again and wraps any failure in a baDALException.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using Framework.Lib;
using Framework.Lib.Entity;

namespace Framework.DAL
{
    //The SQLite database named by the setting "Database", beside the program; made from Geo.sql on the first open
    public class DBase
    {
        private string _fileName;
        private SqliteConnection _connection;

        public DBase()
        {
            // With no Database setting the file is Geo.db in the assembly's directory.
            _fileName = Path.Combine(Path.GetDirectoryName(typeof(DBase).Assembly.Location),
                                     ConfigurationManager.AppSettings["Database"] ?? "Geo.db");
            _connection = new SqliteConnection("Data Source=" + _fileName);
        }

        public void open()
        {
            if (_connection.State == ConnectionState.Open)
                return;

            // Checked before Open, since opening a SQLite file that does not exist creates it, and
            // afterwards this test could no longer tell a new file.
            bool isNew = !File.Exists(_fileName);
            _connection.Open();
            if (isNew)
            {
                // The whole script is executed as one command text.
                using (StreamReader schema = new StreamReader(typeof(DBase).Assembly.GetManifestResourceStream("Geo.sql")))
                    Command(schema.ReadToEnd()).ExecuteNonQuery();
            }
        }

        public void close()
        {
            _connection.Close();
        }

        public SqliteCommand Command(string commandText)
        {
            SqliteCommand command = _connection.CreateCommand();
            command.CommandText = commandText;
            return command;
        }

        private SqliteDataAdapter Adapter(string tableName, string filter)
        {
            // Example: table GeoTable with filter "Name = 'Changed'" gives "SELECT * FROM GeoTable
            // WHERE Name = 'Changed'". A null or empty filter selects every row.
            string select = "SELECT * FROM " + tableName;
            if (!string.IsNullOrEmpty(filter))
                select += " WHERE " + filter;

            SqliteDataAdapter adapter = new SqliteDataAdapter(Command(select));
            // AddWithKey makes Fill set the table's primary key from the schema, which
            // DataRowCollection.Find and the key-ordered rows in BindingManager need.
            adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
            return adapter;
        }

        public int FillDataSet(DataTable dataTable)
        {
            return FillDataSet(dataTable, null);
        }

        public int FillDataSet(DataTable dataTable, string filter)
        {
            // DbDataAdapter.Fill opens a closed connection itself and closes it again. The result
            // is the number of rows loaded.
            return Adapter(dataTable.TableName, filter).Fill(dataTable);
        }

        public int FillDataSet(DataSet ds, string tableName)
        {
            return FillDataSet(ds, tableName, null);
        }

        public int FillDataSet(DataSet ds, string tableName, string filter)
        {
            return Adapter(tableName, filter).Fill(ds, tableName);
        }
    }

    //Writes the rows of one table; the row is found by its auto-increment key
    public class TableModel
    {
        private DBase _database;
        private baToken _token;

        public TableModel(DBase database, baToken token)
        {
            _database = database;
            _token = token;
        }

        public baToken Token
        {
            get { return _token; }
        }

        public int Insert(baToken theFields)
        {
            // Returns ExecuteNonQuery's count of affected rows, not a key. The auto key column is
            // left out, so SQLite assigns it, and the column list and VALUES list come from the
            // same walk over the fields, so they line up.
            return Convert.ToInt32(Execute(theFields, false, "INSERT INTO " + theFields.TableName +
                " (" + Fields(theFields, "{0}", ", ") + ") VALUES (" + Fields(theFields, "@{0}", ", ") + ")"));
        }

        public int Update(baToken theFields)
        {
            // Example: fields ID, ParentID and Name give "UPDATE GeoTable SET ParentID =
            // @ParentID, Name = @Name WHERE ID = @ID".
            return Convert.ToInt32(Execute(theFields, false, "UPDATE " + theFields.TableName +
                " SET " + Fields(theFields, "{0} = @{0}", ", ") + KeyCondition(theFields)));
        }

        public int Delete(baToken theFields)
        {
            return Convert.ToInt32(Execute(theFields, false, "DELETE FROM " + theFields.TableName + KeyCondition(theFields)));
        }

        //The key of the newest row whose fields hold the token's values
        public int Select(baToken theFields)
        {
            // Example: "SELECT MAX(ID) FROM GeoTable WHERE ParentID IS @ParentID AND Name IS
            // @Name". SQLite's IS treats two NULLs as equal, so null fields still match, and MAX
            // picks the highest key among equal rows.
            object key = Execute(theFields, true, "SELECT MAX(" + theFields.AutoField.Column.ColumnName + ") FROM " +
                theFields.TableName + " WHERE " + Fields(theFields, "{0} IS @{0}", " AND "));
            // MAX over no rows yields NULL, which arrives as DBNull and is reported as -1.
            return key == DBNull.Value ? -1 : Convert.ToInt32(key);
        }

        //Each field but the key, in the format, joined by the separator
        private string Fields(baToken theFields, string format, string separator)
        {
            List<string> parts = new List<string>();
            foreach (baToken.baField field in theFields.Fields)
                if (field != theFields.AutoField)
                    parts.Add(string.Format(format, field.Column.ColumnName));
            return string.Join(separator, parts);
        }

        private string KeyCondition(baToken theFields)
        {
            string key = theFields.AutoField.Column.ColumnName;
            // Example: key column ID gives " WHERE ID = @ID".
            return " WHERE " + key + " = @" + key;
        }

        private object Execute(baToken theFields, bool scalar, string commandText)
        {
            try
            {
                _database.open();

                SqliteCommand command = _database.Command(commandText);
                foreach (baToken.baField field in theFields.Fields)
                    command.Parameters.AddWithValue("@" + field.Column.ColumnName, field.FieldValue ?? DBNull.Value);

                return scalar ? command.ExecuteScalar() : command.ExecuteNonQuery();
            }
            catch (Exception cause)
            {
                // The message takes the form "TableModel.Execute: " followed by the cause's
                // message, with the cause kept as InnerException.
                throw new baDALException(cause, MethodBase.GetCurrentMethod());
            }
            finally
            {
                // The connection is closed after every statement, whether it succeeded or failed.
                _database.close();
            }
        }
    }
}
