/*
 * Carries a table name and a set of named fields, each a DataColumn with a value, as the unit
 * TableModel turns into SQL text and parameters. The key field is the one whose column is
 * auto-increment, and Contains compares two tokens by table and column names, not values.
 */
using System.Collections.Generic;
using System.Data;

namespace Framework.Lib.Entity
{
    //A table name and the fields of one of its rows, by column name
    public class baToken
    {
        private string _tableName;
        /// <summary>
        /// Keyed by column name, so setting a name again replaces its field.
        /// </summary>
        private Dictionary<string, baField> _fields = new Dictionary<string, baField>();

        public baToken(DataTable dataTable)
        {
            _tableName = dataTable.TableName;
        }

        public string TableName
        {
            get { return _tableName; }
        }

        public baField this[string columnName]
        {
            // Reading a column that was never set throws KeyNotFoundException.
            get { return _fields[columnName]; }
            set { _fields[columnName] = value; }
        }

        public IEnumerable<baField> Fields
        {
            get { return _fields.Values; }
        }

        //The field of the auto-increment key
        public baField AutoField
        {
            get
            {
                // Gives the first auto-increment field in enumeration order, or null when no
                // column is auto-increment.
                foreach (baField field in _fields.Values)
                    if (field.Column.AutoIncrement)
                        return field;
                return null;
            }
        }

        public bool Contains(baToken theFields)
        {
            // Example: a token with ID and Name contains one with Name alone for the same table,
            // but not one with ParentID. The values are never compared.
            if (theFields.TableName != _tableName)
                return false;
            foreach (string columnName in theFields._fields.Keys)
                if (!_fields.ContainsKey(columnName))
                    return false;
            return true;
        }

        public class baField
        {
            private DataColumn _column;
            private object _fieldValue;

            public baField(DataColumn column, byte kind, object fieldValue, bool isKey, bool isUsed)
            {
                _column = column;
                _fieldValue = fieldValue;
            }

            public DataColumn Column
            {
                get { return _column; }
            }

            public object FieldValue
            {
                get { return _fieldValue; }
            }
        }
    }
}
