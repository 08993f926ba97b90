/*
 * Settings holder with a name, comment, type string, return type, SQL text and column list, plus
 * two access flags. The object is mutable, and every property is a plain get/set except SqlQuery,
 * which normalises its value when set.
 */
using System;
using System.Collections.Generic;

namespace TierGenerator.Common.Util.Model {
	public class UdfInfo {
		bool dalAccess;
		bool bllAccess;
		String comment;
		String name;
		IList<ColumnInfo> columnList;
		CSharpTypeEnum returnType;
		String type;
		String sqlQuery;

        /// <summary>
        /// New instances start with both access flags on and an empty, non-null column list, so
        /// callers can add columns at once.
        /// </summary>
        public UdfInfo() {
            this.dalAccess = true;
            this.bllAccess = true;
            this.columnList = new List<ColumnInfo>();
        }

        public bool DalAccess {
            get { 
				return dalAccess;
            }
            set {
                dalAccess = value;
            }
        }
        public bool BllAccess {
            get {
                return bllAccess;
            }
            set {
                bllAccess = value;
            }
        }
        public String Comment {
            get { 
				return comment;
            }
            set {
                comment = value;
            }
        }
        public String Name {
            get { 
				return name;
            }
            set {
                name = value;
            }
        }
        public IList<ColumnInfo> ColumnList {
            get { 
				return columnList;
            }
            set {
                columnList = value;
            }
        }
        public CSharpTypeEnum ReturnType {
            get { 
				return returnType;
            }
            set {
                returnType = value;
            }
        }
        public String Type {
            get { 
				return type;
            }
            set {
                type = value;
            }
        }
        public String SqlQuery {
            get { 
				return sqlQuery;
            }
            set {
				// Surrounding whitespace is removed when the value is stored; assigning null
				// throws NullReferenceException because Trim is called on it.
				sqlQuery = value.Trim();
            }
        }
	}
}
