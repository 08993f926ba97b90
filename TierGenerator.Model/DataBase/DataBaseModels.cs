/*
 * Plain data holders describe database objects: two classes with the same shape carry a table or
 * view's name, numeric id and table/view flags, and a third carries a column's name, type name,
 * nullability and length. None holds logic or shared state; callers fill them through setters or
 * constructors.
 */
using System;

namespace TierGenerator.Model.DataBase
{
    /// <summary>
    /// Only this class of the three carries the attribute, so only it is accepted by
    /// formatter-based serialization.
    /// </summary>
    [Serializable]
    public class TableInfoModel
    {
        private string _name;
        private int _id;
        private bool _isTable;
        private bool _isView;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool IsTable
        {
            get { return _isTable; }
            set { _isTable = value; }
        }

        public bool IsView
        {
            get { return _isView; }
            set { _isView = value; }
        }

        public TableInfoModel() { }
 
        /// <summary>
        /// Parameters shadow the fields, so this. is needed to assign them; IsTable and IsView stay
        /// false until set.
        /// </summary>
        public TableInfoModel(string _name, int _id)
        {
            this._name = _name;
            this._id = _id;
        }

    }

    public class TableListItemModel
    {
        private string _name;
        private int _id;
        private bool _isTable;
        private bool _isView;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public bool IsTable
        {
            get { return _isTable; }
            set { _isTable = value; }
        }

        public bool IsView
        {
            get { return _isView; }
            set { _isView = value; }
        }

        public TableListItemModel() { }
        /// <summary>
        /// Like TableInfoModel's, this leaves both flags false.
        /// </summary>
        public TableListItemModel(string _name, int _id)
        {
            this._name = _name;
            this._id = _id;
        }
    }

    public class ColumnListItemModel
    {
        private string _name;
        private string _type;
        private bool _isNullable;
        private int _length;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; }
        }

        public int Length
        {
            get { return _length; }
            set { _length = value; }
        }

        /// <summary>
        /// Strings start null and Length starts at 0 until assigned.
        /// </summary>
        public ColumnListItemModel() { }
    }
}
