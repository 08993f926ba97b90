/*
 * Generates C# model classes for every ItemInfo and ListItem in a TierModel and registers them in
 * the model project's csproj. For each item it writes a hand-editable ClassName.cs only when that
 * file does not exist yet, and writes ClassName.ntg.cs on every run, so regeneration replaces only
 * that half of the partial class. The halves depend on each other: the generated half chains to
 * the parameterless constructor and, for ITEM types, calls AddCustomRules, and both of these live
 * only in the hand-editable half. Generate runs the ItemInfo pass before the ListItem pass.
 */
using System;
using System.IO;
using System.Text;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Model;

namespace TierGenerator.Common.Util.ObjectGenerate.Model
{
	internal class ModelBuilder
	{
		private TierModel tierModel;
		private string serviceName;

		public ModelBuilder(TierModel tierModel)
		{
			this.tierModel = tierModel;
		}

		public TierModel TierModel
		{
			get { return tierModel; }
		}

		public string ServiceName
		{
			get { return serviceName; }
			set { serviceName = value; }
		}

		public void Generate()
		{
			GenerateModelItemInfoService();
			GenerateModelListItemService();
		}

		private void GenerateModelItemInfoService()
		{
			// The csproj path is resolved once per pass and shared by every item in the loop.
			string csproj = ServiceBuilderHelper.GetCsprojFile(TierModel.Settings.ModelPath);
			foreach (ItemInfo item in TierModel.ItemInfoList)
			{
				// Both files go into the namespace folder under ModelPath; for example, ClassName
				// Order gives Order.cs and Order.ntg.cs side by side.
				string modelFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.ModelPath, TierModel.Namespace) + item.ClassName + ".cs";
				// The hand-editable file is written only when absent, so later runs leave any user
				// code in it untouched.
				if (!File.Exists(modelFilename))
				{
					StringBuilder modelClassText = GenerateModelClassText(item);
					ServiceBuilderHelper.SaveToFile(modelFilename, modelClassText.ToString());
				}

				string modelTGFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.ModelPath, TierModel.Namespace) + item.ClassName + ".ntg.cs";
				// The .ntg.cs file is rebuilt and saved on every run, so edits made to it do not
				// survive regeneration.
				StringBuilder modelTGClassText = GenerateModelTGClassText(item);
				ServiceBuilderHelper.SaveToFile(modelTGFilename, modelTGClassText.ToString());

				// Include paths are relative to the project: the Namespace, a backslash, then the
				// file name, for example Sales\Order.cs.
				ProjectItem modelItem = new ProjectItem(Path.GetFileName(modelFilename), TierModel.Namespace + "\\" + Path.GetFileName(modelFilename), ProjectItemTypes.Compile);
				// Making the user item the Parent with the Code dependency makes ProjectItem emit
				// DependentUpon with the user file's name and SubType Code.
				ProjectItem modelTGItem = new ProjectItem(Path.GetFileName(modelTGFilename),
					TierModel.Namespace + "\\" + Path.GetFileName(modelTGFilename),
					ProjectItemTypes.Compile,
					modelItem,
					ProjectItemDependencies.Code);
				// Both entries go to UpdateCsprojFile on every run, including when the user file
				// already existed.
				ServiceBuilderHelper.UpdateCsprojFile(csproj, modelTGItem);
				ServiceBuilderHelper.UpdateCsprojFile(csproj, modelItem);
			}
		}

		/// <summary>
		/// Follows the same steps as GenerateModelItemInfoService, applied to
		/// TierModel.ListItemList.
		/// </summary>
		private void GenerateModelListItemService()
		{
			string csproj = ServiceBuilderHelper.GetCsprojFile(TierModel.Settings.ModelPath);
			foreach (ListItem item in TierModel.ListItemList)
			{
				string modelFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.ModelPath, TierModel.Namespace) + item.ClassName + ".cs";
				if (!File.Exists(modelFilename))
				{
					StringBuilder modelClassText = GenerateModelClassText(item);
					ServiceBuilderHelper.SaveToFile(modelFilename, modelClassText.ToString());
				}

				StringBuilder modelTGClassText = GenerateModelTGClassText(item);
				string modelTGFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.ModelPath, TierModel.Namespace) + item.ClassName + ".ntg.cs";
				ServiceBuilderHelper.SaveToFile(modelTGFilename, modelTGClassText.ToString());

				ProjectItem modelItem = new ProjectItem(Path.GetFileName(modelFilename), TierModel.Namespace + "\\" + Path.GetFileName(modelFilename), ProjectItemTypes.Compile);
				ProjectItem modelTGItem = new ProjectItem(Path.GetFileName(modelTGFilename),
					TierModel.Namespace + "\\" + Path.GetFileName(modelTGFilename),
					ProjectItemTypes.Compile,
					modelItem,
					ProjectItemDependencies.Code);
				ServiceBuilderHelper.UpdateCsprojFile(csproj, modelTGItem);
				ServiceBuilderHelper.UpdateCsprojFile(csproj, modelItem);
			}
		}

		/// <summary>
		/// Emits the hand-editable half with an empty parameterless constructor, which the
		/// generated constructor and Clone both rely on. ITEM types also get an empty
		/// AddCustomRules, which the generated static constructor calls, so that method must stay
		/// in the user file.
		/// </summary>
		private StringBuilder GenerateModelClassText(IItem item)
		{
			StringBuilder text = new StringBuilder(2000);

			text.AppendLine("using System;");
			text.AppendLine();

			text.AppendLine(String.Format("namespace {0}.Model.{1}", TierModel.Solution, TierModel.Namespace));
			text.AppendLine("{");
			text.AppendLine(String.Format("\tpublic partial class {0}Model", item.ClassName));
			text.AppendLine("\t{");
			text.AppendLine();
			text.AppendLine(String.Format("\t\tpublic {0}Model()", item.ClassName));
			text.AppendLine("\t\t{");
			text.AppendLine("\t\t}");
			text.AppendLine();
			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				text.AppendLine("\t\t#region Static Methods");
				text.AppendLine("\t\tprivate static void AddCustomRules()");
				text.AppendLine("\t\t{");
				text.AppendLine("\t\t}");
				text.AppendLine("\t\t#endregion Static Methods");
			}
			text.AppendLine("\t}");
			text.AppendLine("}");

			return text;
		}

		/// <summary>
		/// Emits the regenerated half. The order of ColumnList fixes the order of the fields,
		/// properties, constructor parameters, Clone assignments and Equals comparisons.
		/// </summary>
		private StringBuilder GenerateModelTGClassText(IItem item)
		{
			StringBuilder text = new StringBuilder(8000);

			text.AppendLine("using System;");
			text.AppendLine(String.Format("using {0}.Common.Data;", TierModel.Solution));
			text.AppendLine(String.Format("using {0}.Common.Exception;", TierModel.Solution));
			text.AppendLine(String.Format("using {0}.Common.History;", TierModel.Solution));
			text.AppendLine(String.Format("using {0}.Common.Util;", TierModel.Solution));
			// Only ITEM types get ValidationRules, so only they import the Validation namespace.
			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				text.AppendLine(String.Format("using {0}.Common.Validation;", TierModel.Solution));
			}
			// AdditionalUsingString is appended as-is with no line break added; the AppendLine
			// that follows ends its last line.
			if (TierModel.DeclarationList.Count > 0)
			{
				text.Append(TierModel.AdditionalUsingString);
			}

			text.AppendLine();
			// A non-empty Parent gets a trailing comma, so the base list reads, for example,
			// OrderModel : BaseModel, ICloneable. An empty Parent leaves only ICloneable.
			// Equatable then appends , IEquatable<OrderModel>.
			string parent = item.Parent + (String.IsNullOrEmpty(item.Parent) ? String.Empty : ",");
			string equatableInterface = item.Equatable ? String.Format(", IEquatable<{0}Model>", item.ClassName) : String.Empty;
			text.AppendLine(String.Format("namespace {0}.Model.{1}", TierModel.Solution, TierModel.Namespace));
			text.AppendLine("{");
			text.AppendLine("\t[Serializable]");
			text.AppendLine(String.Format("\tpublic partial class {0}Model : {1} ICloneable{2}", item.ClassName, parent, equatableInterface));
			text.AppendLine("\t{");
			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				text.AppendLine("\t\t#region Static Members");
				text.AppendLine("\t\tprivate static readonly ValidationRules VALIDATION_RULES;");
				text.AppendLine("\t\t#endregion Static Members");
				text.AppendLine();
			}
			text.AppendLine("\t\t#region members");
			text.AppendLine();

			foreach (ColumnInfo column in item.ColumnList)
			{
				// When a base type is named, a column called id in any letter case gets no field
				// or property here. The constructor, Clone and Equals below still refer to it, so
				// the base type must supply those members.
				if (!String.IsNullOrEmpty(parent) && (String.Compare(column.CSharpColumn.Name, "id", true) == 0))
				{
					continue;
				}
				text.AppendLine(String.Format("\t\tprivate {0} _{1};", CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn), ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
			}

			text.AppendLine();
			text.AppendLine("\t\t#endregion members");
			text.AppendLine();

			text.AppendLine("\t\t#region properties");
			text.AppendLine();
			foreach (ColumnInfo column in item.ColumnList)
			{
				if (!String.IsNullOrEmpty(parent) && (String.Compare(column.CSharpColumn.Name, "id", true) == 0))
				{
					continue;
				}
				if (!String.IsNullOrEmpty(column.Comment))
				{
					text.AppendLine(String.Format("\t\t/// {0}", column.Comment));
				}
				// Historible columns get HistoryAttribute with the column's details, and all other
				// columns get NonHistoryAttribute with empty parentheses.
				text.AppendLine(String.Format("\t\t[{0}HistoryAttribute({1})]",
					column.IsHistorible ? String.Empty : "Non",
					column.IsHistorible ? column.GetHistoryAttributeDetails() : String.Empty));
				
				text.AppendLine(String.Format("\t\tpublic {0} {1}", CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn), ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name)));
				text.AppendLine("\t\t{");
				text.AppendLine("\t\t\t[global::System.Diagnostics.DebuggerStepThrough]");
				text.AppendLine(String.Format("\t\t\tget {{ return this._{0}; }}", ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
				text.AppendLine("\t\t\t[global::System.Diagnostics.DebuggerStepThrough]");
				// With AllowHistory, the setter sets IsDirty only when the new value differs.
				// IsDirty is not emitted here, so it must come from the base type or the user
				// half.
				if (item.AllowHistory)
				{
					text.AppendLine("\t\t\tset");
					text.AppendLine("\t\t\t{");
					text.AppendLine(String.Format("\t\t\t\tif (this._{0} != value)", ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
					text.AppendLine("\t\t\t\t{");
					text.AppendLine("\t\t\t\t\tthis.IsDirty = true;");
					text.AppendLine("\t\t\t\t}");
					text.AppendLine(String.Format("\t\t\t\tthis._{0} = value;", ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
					text.AppendLine("\t\t\t}");
				}
				else
				{
					text.AppendLine(String.Format("\t\t\tset {{ this._{0} = value; }}", ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
				}
				text.AppendLine("\t\t}");
			}
			text.AppendLine();
			text.AppendLine("\t\t#endregion properties");
			text.AppendLine();

			text.AppendLine("\t\t#region Constructors");
			// Parameters start with KeyColumn and then add every column whose IsPrimaryKey is
			// false, in ColumnList order, each named with a leading underscore.
			string constructorParameters = String.Format("{0} _{1}", CSharpTypeHelper.GetCSharpTypeName(item.KeyColumn.CSharpColumn), ServiceBuilderHelper.Decapitalize(item.KeyColumn.CSharpColumn.Name));
			foreach (ColumnInfo column in item.ColumnList)
			{
				if (!column.IsPrimaryKey)
				{
					constructorParameters += String.Format(", {0} _{1}", CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn), ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name));
				}
			}

			text.AppendLine(String.Format("\t\tpublic {0}Model({1})", item.ClassName, constructorParameters));
			// Chains to the parameterless constructor that is written only into the hand-editable
			// half.
			text.AppendLine("\t\t\t: this()");
			text.AppendLine("\t\t{");
			text.AppendLine(String.Format("\t\t\tthis._{0} = _{0};", ServiceBuilderHelper.Decapitalize(item.KeyColumn.CSharpColumn.Name)));
			foreach (ColumnInfo column in item.ColumnList)
			{
				if (!column.IsPrimaryKey)
				{
					text.AppendLine(String.Format("\t\t\tthis._{0} = _{0};", ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name)));
				}
			}
			text.AppendLine("\t\t}");

			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				// The static constructor creates VALIDATION_RULES before adding schema and custom
				// rules, because both add to that shared instance.
				text.AppendLine(String.Format("\t\tstatic {0}Model()", item.ClassName));
				text.AppendLine("\t\t{");
				text.AppendLine(String.Format("\t\t\t{0}Model.VALIDATION_RULES = new ValidationRules();", item.ClassName));
				text.AppendLine(String.Format("\t\t\t{0}Model.AddDatabaseSchemaRules();", item.ClassName));
				text.AppendLine(String.Format("\t\t\t{0}Model.AddCustomRules();", item.ClassName));
				text.AppendLine("\t\t}");

			}
			text.AppendLine("\t\t#endregion Constructors");
			text.AppendLine();

			text.AppendLine("\t\t#region Public Methods");
			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				// Only ITEM types with AllowHistory override TranslatePropertyName. It looks the
				// name up in a Resources class named after the item under
				// Solution.Model.Namespace, so that class and an overridable base method must
				// exist.
				if (item.AllowHistory)
				{
					text.AppendLine("\t\tpublic override string TranslatePropertyName(string name)");
					text.AppendLine("\t\t{");
					text.AppendLine(String.Format("\t\t\treturn {0}.Model.{1}.Resources.{2}.ResourceManager.GetString(name);", TierModel.Solution, TierModel.Namespace, item.ClassName));
					text.AppendLine("\t\t}");
				}
				text.AppendLine("\t\tpublic void Validate()");
				text.AppendLine("\t\t{");
				// The emitted Validate checks this instance against the shared rules and throws a
				// ValidationException carrying the result when any rule fails.
				text.AppendLine(String.Format("\t\t\tValidationResult validationResult = {0}Model.VALIDATION_RULES.Validate(this);", item.ClassName));
				text.AppendLine();
				text.AppendLine("\t\t\tif (!validationResult.IsValid)");
				text.AppendLine("\t\t\t{");
				text.AppendLine("\t\t\t\tthrow new ValidationException(this, validationResult);");
				text.AppendLine("\t\t\t}");
				text.AppendLine("\t\t}");
			}
			text.AppendLine("\t\t#endregion Public Methods");
			text.AppendLine();

			text.AppendLine("\t\t#region Static Methods");
			if (item.ItemType == ItemTypeEnum.ITEM)
			{
				text.AppendLine("\t\tprivate static void AddDatabaseSchemaRules()");
				text.AppendLine("\t\t{");
				foreach (ColumnInfo column in item.ColumnList)
				{
					// The key column and read-only columns get no validation rules at all.
					if ((column == item.KeyColumn) || column.IsReadOnly)
					{
						continue;
					}
					// Each non-nullable database column gets a NotNull rule on its property.
					if (!column.DbColumn.IsNullable)
					{
						text.AppendLine(String.Format("\t\t\t{0}Model.VALIDATION_RULES.AddRule(CommonRules.NotNull, \"{1}\");", item.ClassName, CSharpTypeHelper.GetCSharpPropertyName(column.CSharpColumn.Name)));
					}
					// A length rule is added only for fixed-length strings with a finite length. A
					// max column holds int.MaxValue and gets none, while a length of 50 emits
					// MaxLengthRuleArgs with the property name and 50.
					if ((column.DbColumn.IsFixedLengthString) &&
						((column.DbColumn.Length > int.MinValue) && (column.DbColumn.Length < int.MaxValue)))
					{
						text.AppendLine(String.Format("\t\t\t{0}Model.VALIDATION_RULES.AddRule(CommonRules.StringMaxLength, new CommonRules.MaxLengthRuleArgs(\"{1}\", {2}));",
							item.ClassName,
							CSharpTypeHelper.GetCSharpPropertyName(column.CSharpColumn.Name),
							column.DbColumn.Length.ToString()));
					}
				}
				text.AppendLine("\t\t}");
			}
			text.AppendLine("\t\t#endregion Static Methods");
			text.AppendLine();

			text.AppendLine("\t\t#region ICloneable Members");
			text.AppendLine("\t\tpublic object Clone()");
			text.AppendLine("\t\t{");
			text.AppendLine(String.Format("\t\t\t{0}Model clone = new {0}Model();", item.ClassName));
			// Clone copies every column through its property, including a skipped id.
			// Reference-typed values are therefore shared between the original and the clone.
			foreach (ColumnInfo column in item.ColumnList)
			{
				text.AppendLine(String.Format("\t\t\tclone.{0} = this.{0};", ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name)));
			}
			text.AppendLine("\t\t\treturn clone;");
			text.AppendLine("\t\t}");
			text.AppendLine("\t\t#endregion ICloneable Members");

			if (item.Equatable)
			{
				text.AppendLine();
				text.AppendLine(String.Format("\t\t#region IEquatable<{0}Model> Members", item.ClassName));
				text.AppendLine(String.Format("\t\tpublic bool Equals({0}Model other)", item.ClassName));
				text.AppendLine("\t\t{");
				text.AppendLine("\t\t\tif (other == null) { return false; }");
				text.AppendLine("\t\t\tif (Object.ReferenceEquals(this, other)) { return true; }");
				text.AppendLine();
				text.AppendLine("\t\t\treturn");

				// columnNumber starts at 1, so every comparison except the last ends with && and
				// the last ends the return with a semicolon. For example, three columns emit two
				// && and one semicolon.
				int columnNumber = 1;
				foreach (ColumnInfo column in item.ColumnList)
				{
					text.Append(String.Format("\t\t\t\tthis.{0} == other.{0}", ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name)));
					if (columnNumber++ < item.ColumnList.Count)
					{
						text.AppendLine(" &&");
					}
					else
					{
						text.AppendLine(";");
					}
				}
				text.AppendLine("\t\t}");
				text.AppendLine(String.Format("\t\t#endregion IEquatable<{0}Model> Members", item.ClassName));
			}
			text.AppendLine("\t}");
			text.AppendLine("}");
			return text;
		}
	}
}
