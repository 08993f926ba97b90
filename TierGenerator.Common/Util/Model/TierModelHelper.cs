/*
 * Turns XML column descriptions into ColumnInfo objects. ParseColumn reads the column element's
 * own attributes and its Comment child, then passes the CSharp and Db children to the two node
 * parsers. The builder's DalDialectEnum decides the database column class and its type lookup. A
 * missing required attribute or child leads to a NullReferenceException, and a malformed number or
 * boolean leads to a FormatException from Parse.
 */
using System;
using System.Xml;
using TierGenerator.Common.Util.Generate.XmlModel;
using TierGenerator.Common.Util.ISql;
using TierGenerator.Common.Util.MsAccess;
using TierGenerator.Common.Util.MsSql;

namespace TierGenerator.Common.Util.Model
{
	public static class TierModelHelper
	{
		// --------- Parser --------------//

		public static CSharpColumn GetCSharpColumnFromNode(TierModelBuilder builder, XmlNode csNode)
		{
			CSharpColumn column = new CSharpColumn();
			// Only the CustomConvertsionFromDb and CustomConvertsionToDb children are read; any
			// other child element is ignored.
			if (csNode.HasChildNodes)
			{
				foreach (XmlNode child in csNode.ChildNodes)
				{
					switch (child.Name)
					{
						case "CustomConvertsionFromDb": column.CustomConvertStringFromDb = child.InnerText;
							break;
						case "CustomConvertsionToDb": column.CustomConvertStringToDb = child.InnerText;
							break;
					}
				}
			}
			column.Name = csNode.Attributes["CSharpName"].Value;
			if (csNode.Attributes["Length"] != null)
			{
				// A Length of max, in any letter case, becomes int.MaxValue. Any other value must
				// parse as an integer, and an absent Length leaves the default.
				if (csNode.Attributes["Length"].Value.ToLower() == "max")
				{
					column.Length = int.MaxValue;
				}
				else
				{
					column.Length = int.Parse(csNode.Attributes["Length"].Value);
				}
			}
			if (csNode.Attributes["IsGZipped"] != null)
			{
				column.IsGZipped = bool.Parse(csNode.Attributes["IsGZipped"].Value);
			}
			if (csNode.Attributes["NeedSeparateLoad"] != null)
			{
				column.NeedSeparateLoad = bool.Parse(csNode.Attributes["NeedSeparateLoad"].Value);
			}
			column.Type = CSharpTypeHelper.GetCSharpTypeEnum(csNode.Attributes["CSharpType"].Value);
			// For CUSTOM and ENUM the enum value alone does not name the type, so the raw
			// CSharpType text is kept as CustomType.
			if ((column.Type == CSharpTypeEnum.CUSTOM) || (column.Type == CSharpTypeEnum.ENUM))
			{
				column.CustomType = csNode.Attributes["CSharpType"].Value;
			}
			return column;
		}

		public static IDbColumn GetSqlColumnFromNode(TierModelBuilder builder, XmlNode node)
		{
			// MS_ACCESS gets an MsAccessColumn and every other dialect gets an MsSqlColumn. Type
			// is filled in below only for MS_SQL and MS_ACCESS.
			IDbColumn column = (builder.TierModel.Settings.DalDialectEnum == DalDialectEnum.MS_ACCESS) ? (IDbColumn)new MsAccessColumn() : new MsSqlColumn();
			column.Name = node.Attributes["DbName"].Value;
			if (node.Attributes["Length"] != null)
			{
				if (node.Attributes["Length"].Value.ToLower() == "max")
				{
					column.Length = int.MaxValue;
				}
				else
				{
					column.Length = int.Parse(node.Attributes["Length"].Value);
				}
			}
			// IsNullable and DbName are required, because the attribute indexer returns null when
			// an attribute is absent.
			column.IsNullable = bool.Parse(node.Attributes["IsNullable"].Value.ToLower());
			if (builder.TierModel.Settings.DalDialectEnum == DalDialectEnum.MS_SQL)
			{
				column.Type = MsSqlColumnHelper.GetMsSqlTypeColumn(node.Attributes["DbType"].Value);
			}
			else if (builder.TierModel.Settings.DalDialectEnum == DalDialectEnum.MS_ACCESS)
			{
				column.Type = MsAccessColumnHelper.GetMsAccessTypeColumn(node.Attributes["DbType"].Value);
			}
			return column;
		}

		public static ColumnInfo ParseColumn(TierModelBuilder builder, XmlNode columnNode)
		{
			// A KeyProperty element marks the key column, and NeedToGenerate is read only for that
			// column.
			bool isKey = columnNode.Name == "KeyProperty";
			ColumnInfo columnInfo = new ColumnInfo(isKey);
			if (columnNode.Attributes["EntityType"] != null)
			{
				columnInfo.EntityType = columnNode.Attributes["EntityType"].Value;
			}
			if (columnNode.Attributes["History"] != null)
			{
				columnInfo.IsHistorible = bool.Parse(columnNode.Attributes["History"].Value);
			}
			if (columnNode.Attributes["ReadOnly"] != null)
			{
				columnInfo.IsReadOnly = bool.Parse(columnNode.Attributes["ReadOnly"].Value);
			}
			if (isKey)
			{
				if (columnNode.Attributes["NeedToGenerate"] != null)
				{
					columnInfo.NeedToGenerate = bool.Parse(columnNode.Attributes["NeedToGenerate"].Value);
				}
			}
			// The Comment, CSharp and Db child elements are all required, since SelectSingleNode
			// returns null for a missing one.
			columnInfo.Comment = columnNode.SelectSingleNode("Comment").InnerText;
			columnInfo.CSharpColumn = TierModelHelper.GetCSharpColumnFromNode(builder, columnNode.SelectSingleNode("CSharp"));
			columnInfo.DbColumn = TierModelHelper.GetSqlColumnFromNode(builder, columnNode.SelectSingleNode("Db"));
			return columnInfo;
		}
	}
}
