/*
 * Carries the C#-side description of one generated column: a type enum, an optional custom type
 * name, two conversion expression strings, a length and two flags for binary data. ColumnInfo
 * pairs an instance with the database column. The Access helper reads Type and CustomType when it
 * builds a read expression for an enum column.
 */
using System;

namespace TierGenerator.Common.Util
{
    public class CSharpColumn
    {
        private string name;
        private CSharpTypeEnum type;
        private string customType;
        private string customConvertStringFromDb;
        private string customConvertStringToDb;
        private int length;
        private bool isGZipped;
        private bool needSeparateLoad;

        /// <summary>
        /// Only customType and the two flags get values here. Name and both conversion strings
        /// start as null and length as 0, so callers must set them before relying on them.
        /// </summary>
        public CSharpColumn()
        {
            this.customType = string.Empty;
            this.isGZipped = false;
            this.needSeparateLoad = true;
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

        /// <summary>
        /// Read when Type is ENUM: the Access helper places this text inside typeof(...) in the
        /// generated read expression, so it has to name a C# type.
        /// </summary>
        public string CustomType
        {
            get
            {
                return customType;
            }

            set
            {
                customType = value;
            }
        }

        public string CustomConvertStringFromDb
        {
            get
            {
                return customConvertStringFromDb;
            }

            set
            {
                customConvertStringFromDb = value;
            }
        }

        public string CustomConvertStringToDb
        {
            get
            {
                return customConvertStringToDb;
            }

            set
            {
                customConvertStringToDb = value;
            }
        }

        public CSharpTypeEnum Type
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
        public bool IsGZipped
        {
            get
            {
                return isGZipped;
            }
            set
            {
                isGZipped = value;
            }
        }
        /// <summary>
        /// Starts as true in the constructor, whereas IsGZipped starts as false.
        /// </summary>
        public bool NeedSeparateLoad
        {
            get
            {
                return needSeparateLoad;
            }
            set
            {
                needSeparateLoad = value;
            }
        }
    }
}
