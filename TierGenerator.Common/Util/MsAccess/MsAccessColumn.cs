/*
 * Holds one column's name, type, nullability and length as plain settable values for the MS Access
 * dialect. It also reports whether the column's type is a fixed-length string.
 */
using System;
using System.Data.SqlClient;
using TierGenerator.Common.Util.ISql;

namespace TierGenerator.Common.Util.MsAccess
{
	public class MsAccessColumn : IDbColumn
	{
        private IDbTypeColumn type;
        private string name;
		private bool isNullable;
		private int length;

        public MsAccessColumn()
        {
        }

        /// <summary>
        /// Casts the stored type's Type value to MsAccessColumnTypeEnum and asks
        /// MsAccessColumnHelper for the answer. Throws a NullReferenceException while Type is
        /// unset.
        /// </summary>
        public bool IsFixedLengthString
        {
            get
            {
                return MsAccessColumnHelper.IsFixedLengthString((MsAccessColumnTypeEnum)Type.Type);
            }
        }

        #region IDbColumn Members

        public IDbTypeColumn Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public bool IsNullable
        {
            get
            {
                return isNullable;
            }
            set
            {
                isNullable = value;
            }
        }

        /// <summary>
        /// Stored exactly as given. Nothing in this class checks the value or derives it from Type.
        /// </summary>
        public int Length
        {
            get
            {
                return length;
            }
            set
            {
                length = value;
            }
        }

        #endregion

	}
}
