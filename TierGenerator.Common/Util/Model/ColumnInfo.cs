/*
 * Describes one column for code generation by pairing its C# description (CSharpColumn) with its
 * database description (IDbColumn), along with generation flags and an optional history entity
 * type. The Access helper reads both halves when it builds the read expression for a column.
 */
using System;

namespace TierGenerator.Common.Util.Model
{
    public class ColumnInfo
    {
        #region Private members
        private string entityType;
        private CSharpColumn cSharpColumn;
        private ISql.IDbColumn dbColumn;
        private string comment;
        /// <summary>
        /// By default a column is generated and included in history; the read-only, primary-key and
        /// unique flags start as false.
        /// </summary>
        private bool needToGenerate = true;
        private bool isHistorible = true;
        private bool isReadOnly = false;
        private bool isPrimaryKey = false;
        private bool isUnique = false;
        #endregion
        #region Constructor
        public ColumnInfo()
        {

        }
        /// <summary>
        /// Lets a caller mark the primary key at construction; the other flags keep their field
        /// defaults.
        /// </summary>
        public ColumnInfo(bool isPrimaryKey)
        {
            this.isPrimaryKey = isPrimaryKey;
        }
        #endregion
        #region Props
        /// <summary>
        /// Requires CSharpColumn to be set, because a null reference here throws
        /// NullReferenceException. Returns true only when the C# type is BLOB.
        /// </summary>
        public bool IsBlob
        {
            get
            {
                return (this.cSharpColumn.Type == CSharpTypeEnum.BLOB);
            }
        }

        public bool IsPrimaryKey
        {
            get
            {
                return isPrimaryKey;
            }
            set
            {
                isPrimaryKey = value;
            }
        }

        public bool IsHistorible
        {
            get
            {
                return isHistorible;
            }
            set
            {
                isHistorible = value;
            }
        }


        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
            }
        }


        public bool IsUnique
        {
            get
            {
                return isUnique;
            }
            set
            {
                isUnique = value;
            }
        }

        public string EntityType
        {
            get
            {
                return entityType;
            }
            set
            {
                entityType = value;
            }
        }
        public CSharpColumn CSharpColumn
        {
            get
            {
                return cSharpColumn;
            }
            set
            {
                cSharpColumn = value;
            }
        }

        public ISql.IDbColumn DbColumn
        {
            get
            {
                return dbColumn;
            }
            set
            {
                dbColumn = value;
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        public bool NeedToGenerate
        {
            get
            {
                return needToGenerate;
            }
            set
            {
                needToGenerate = value;
            }
        }

        /// <summary>
        /// Returns the argument text for a history attribute, or an empty string when EntityType is
        /// null or empty. For EntityType Order the result is EntityType=typeof(OrderModel), so
        /// EntityType must be given without the Model suffix.
        /// </summary>
        public string GetHistoryAttributeDetails()
        {
            if (string.IsNullOrEmpty(EntityType))
            {
                return string.Empty;
            }
            else
            {
                return string.Format("EntityType=typeof({0}Model)", EntityType);
            }
        }
        #endregion
    }
}
