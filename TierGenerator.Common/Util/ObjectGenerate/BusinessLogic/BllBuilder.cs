namespace TierGenerator.Common.Util.ObjectGenerate.BusinessLogic
{
	using System;
	using System.IO;
	using System.Text;

	using System.Collections;

	using TierGenerator.Common.Util.Model;
	using TierGenerator.Common.Util.Generate;

	/// <summary>
	/// Holds the model and the derived service name that every writer method reads; it keeps no
	/// other state between calls.
	/// </summary>
	internal class BllBuilder
	{
		/// <summary>
		/// Source of the solution name, namespace, settings, item list and UDF lists used by every
		/// generated line.
		/// </summary>
		TierModel tierModel;
		/// <summary>
		/// Computed once in the constructor and used as the class name, file name and facade entry
		/// name.
		/// </summary>
		string serviceName;

		public BllBuilder(TierModel tierModel)
		{
			this.tierModel = tierModel;
			// The service name is derived from the model's namespaced ServiceName by the helper,
			// so everything generated uses this derived form rather than the raw model value.
			this.serviceName = ServiceBuilderHelper.GetServiceNameByNamespace(tierModel.ServiceName);
		}

		public TierModel TierModel
		{
			get { return tierModel; }
		}

		public string ServiceName
		{
			get { return serviceName; }
		}

		/// <summary>
		/// Writes both partial class files, updates the facade, then links the generated file under
		/// the stub in the project file.
		/// </summary>
		public void Generate()
		{
			// Returns null when the stub file already exists, so on later runs only the generated
			// file is rewritten; that null is what gets assigned as the parent below and passed to
			// UpdateCsprojFile.
			ProjectItem bllServiceItem = GenerateBllService();
			ProjectItem bllServiceTGItem = GenerateBllService_TG();
			GenerateBllServiceFacade_TG();
            
			// Nesting the ".ntg.cs" item under the stub with a Code dependency makes it appear as
			// a child of the stub in the project tree.
			bllServiceTGItem.Parent = bllServiceItem;
			bllServiceTGItem.Dependency = ProjectItemDependencies.Code;
			// Both items go into the same .csproj found under the BLL path, the generated item
			// first and then the stub.
			string bllCsprojFile = ServiceBuilderHelper.GetCsprojFile(TierModel.Settings.BllPath);
			ServiceBuilderHelper.UpdateCsprojFile(bllCsprojFile, bllServiceTGItem);
			ServiceBuilderHelper.UpdateCsprojFile(bllCsprojFile, bllServiceItem);
		}

		/// <summary>
		/// Writes the hand-editable half of the partial class with only constructors, and never
		/// overwrites an existing file, so edits made there survive regeneration.
		/// </summary>
		ProjectItem GenerateBllService()
		{
			// The target is the namespace folder under BllPath plus "<ServiceName>.cs"; the
			// generated half uses the same folder with ".ntg.cs".
			string bllServicePath = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.BllPath, TierModel.Namespace) + ServiceName + ".cs";
			if (File.Exists(bllServicePath))
				return null;

			StringBuilder bllService = new StringBuilder(2000);
            
			bllService.AppendLine("using System;");
			bllService.AppendLine();
			bllService.AppendLine("using " + TierModel.Solution + ".BusinessLogic.Util;");
			bllService.AppendLine("using " + TierModel.Solution + ".Common.Data;");
			bllService.AppendLine("using " + TierModel.Solution + ".Common.Exception;");
			bllService.AppendLine("using " + TierModel.Solution + ".DalFactory;");
			bllService.AppendLine("using " + TierModel.Solution + ".IDal." + TierModel.Namespace + ";");
			bllService.AppendLine("using " + TierModel.Solution + ".Model." + TierModel.Namespace + ";");
			bllService.AppendLine();
			bllService.AppendLine("namespace " + TierModel.Solution + ".BusinessLogic." + TierModel.Namespace);
			bllService.AppendLine("{");
			// The class name and namespace here must match those written by the header method, or
			// the two partial declarations would not merge.
			bllService.AppendLine("  public partial class " + ServiceName + " : BaseService");
			bllService.AppendLine("  {");
			bllService.AppendLine();
			bllService.AppendLine("    #region Public Constructors");
			bllService.AppendLine("    static " + ServiceName + "()");
			bllService.AppendLine("    {");
			bllService.AppendLine("    }");
			bllService.AppendLine("    public " + ServiceName + "()");
			bllService.AppendLine("    {");
			bllService.AppendLine("    }");
			// The Session constructor is the one that the generated facade's internal Get methods
			// call; the parameterless one serves direct construction.
			bllService.AppendLine("    public " + ServiceName + "(Session session)");
			bllService.AppendLine("      : base(session)");
			bllService.AppendLine("    {");
			bllService.AppendLine("    }");
			bllService.AppendLine("    #endregion Public Constructors");
			bllService.AppendLine("  }");
			bllService.AppendLine("}");
			
			ServiceBuilderHelper.SaveToFile(bllServicePath, bllService.ToString());

			// The include path is relative to the project, "Namespace\FileName", with the item
			// type Compile.
			return new ProjectItem(Path.GetFileName(bllServicePath), TierModel.Namespace + @"\" + Path.GetFileName(bllServicePath), ProjectItemTypes.Compile);
		}

		/// <summary>
		/// Always rebuilds and overwrites the generated partial class, unlike the stub, so anything
		/// edited in the ".ntg.cs" file is lost on the next run.
		/// </summary>
		ProjectItem GenerateBllService_TG()
		{
			StringBuilder bllService = new StringBuilder(2000);
			string bllServicePath = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.BllPath, TierModel.Namespace) + ServiceName + ".ntg.cs";            

			// The order is fixed: the header opens the namespace and class, the middle writers add
			// members, and the footer closes both braces.
			GenerateBllServiceHeader_TG(bllService);
			GenerateBllInfoService_TG(bllService);
			GenerateBllUdfService_TG(bllService);
			GenerateBllServiceFooter_TG(bllService);

			ServiceBuilderHelper.SaveToFile(bllServicePath, bllService.ToString());

			return new ProjectItem(Path.GetFileName(bllServicePath), TierModel.Namespace + @"\" + Path.GetFileName(bllServicePath), ProjectItemTypes.Compile);
		}

		/// <summary>
		/// Emits the using directives, the opening of the partial class, the static DAL instance
		/// and, per cached item, the cache constants that the generated getters, deletes and
		/// updates refer to.
		/// </summary>
		void GenerateBllServiceHeader_TG(StringBuilder bllService)
		{
			bllService.AppendLine("using System;");
			bllService.AppendLine("using System.Collections.Generic;");
			bllService.AppendLine();
			bllService.AppendLine("using " + TierModel.Solution + ".BusinessLogic.Util;");
			bllService.AppendLine("using " + TierModel.Solution + ".Common.Data;");
			bllService.AppendLine("using " + TierModel.Solution + ".Common.Exception;");
			bllService.AppendLine("using " + TierModel.Solution + ".DalFactory;");
			bllService.AppendLine("using " + TierModel.Solution + ".IDal." + TierModel.Namespace + ";");
			bllService.AppendLine("using " + TierModel.Solution + ".Model." + TierModel.Namespace + ";");
			// Extra usings are appended only when the model has declarations; Append is used
			// rather than AppendLine, so the string must carry its own line breaks.
			if (TierModel.DeclarationList.Count > 0)
				bllService.Append(TierModel.AdditionalUsingString);
			bllService.AppendLine();
			bllService.AppendLine("namespace " + TierModel.Solution + ".BusinessLogic." + TierModel.Namespace);
			bllService.AppendLine("{");
			bllService.AppendLine("\tpublic partial class " + ServiceName + " : BaseService");
			bllService.AppendLine("\t{");
			bllService.AppendLine("\t\t#region Static Members");
			// The generated class resolves its DAL at type initialisation by the name
			// "<Namespace>.<ServiceName>Dal" and casts it with "as" to the matching I...Dal
			// interface.
			bllService.AppendLine("\t\tprivate static readonly I" + ServiceName + "Dal dal = DalManager.CreateInstance(\"" + TierModel.Namespace + "." + ServiceName + "Dal\") as I" + ServiceName + "Dal;");
            
			// Constants are emitted only for items that both allow caching and expose their select
			// method to the BLL.
			foreach (ItemInfo itemInfo in TierModel.ItemInfoList)
				if (itemInfo.AllowCaching && itemInfo.SelectMethod.BllAccess)
				{
					bllService.AppendLine();
					// The key prefix is "<serviceName>.<ClassName>.<constant>_"; the generated
					// getter appends the key value to it, so each record gets its own cache entry.
					bllService.AppendLine("\t\tprivate const string " + itemInfo.GetItemByIdConstant() + " = \"" + serviceName + "." + itemInfo.ClassName + "." + itemInfo.GetItemByIdConstant() + "_\";");
					// The cache lifetime is written as 0.2 * 60, which is 12 seconds once passed
					// through TimeSpan.FromSeconds.
					bllService.AppendLine("\t\tprivate const double " + itemInfo.GetItemByIdConstant() + "_CACHE_INTERVAL = 0.2 * 60;");
					// One lock object per cached item type is passed to CacheService.GetData
					// together with the key.
					bllService.AppendLine("\t\tprivate static readonly object " + itemInfo.GetItemByIdConstant() + "_SINC_KEY = new object();");
				}
			bllService.AppendLine("\t\t#endregion Static Members");
			bllService.AppendLine();
		}

		/// <summary>
		/// For each item, writes the key-based getter, separate-load blob getters, and the delete,
		/// insert and update wrappers, each gated by its own NeedToCreate and BllAccess flags.
		/// </summary>
		void GenerateBllInfoService_TG(StringBuilder bllService)
		{
			foreach (ItemInfo itemInfo in TierModel.ItemInfoList)
			{
				if (itemInfo.SelectMethod.NeedToCreate && itemInfo.SelectMethod.BllAccess)
				{
					// For example, with class "Order" and an int key column "Id", this writes
					// "public OrderModel GetOrderById(int id)"; the helpers capitalise the key
					// name for the method and decapitalise it for the parameter.
					bllService.AppendLine("\t\tpublic " + itemInfo.ClassName + "Model Get" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(" + CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn) + " " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ")");
					bllService.AppendLine("\t\t{");
					if (itemInfo.AllowCaching)
					{
						// The cached getter builds the key as the prefix constant plus the key's
						// ToString(), then lets CacheService run the delegate, which opens a
						// session and calls the DAL only when it needs to load the value.
						bllService.AppendLine("\t\t\tstring key = String.Concat(" + ServiceName + "." + itemInfo.GetItemByIdConstant() + ", " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ".ToString());");
						bllService.AppendLine("\t\t\treturn CacheService.GetData<" + itemInfo.ClassName + "Model>(");
						bllService.AppendLine("\t\t\t\tkey,");
						bllService.AppendLine("\t\t\t\t" + ServiceName + "." + itemInfo.GetItemByIdConstant() + "_SINC_KEY,");
						bllService.AppendLine("\t\t\t\tTimeSpan.FromSeconds(" + ServiceName + "." + itemInfo.GetItemByIdConstant() + "_CACHE_INTERVAL),");
						bllService.AppendLine("\t\t\t\tdelegate");
						bllService.AppendLine("\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\tusing (Session session = base.OpenSession())");
						bllService.AppendLine("\t\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\t\treturn dal.Get" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t}");
						bllService.AppendLine("\t\t\t);");
					}
					else
					{
						// Without caching, every call opens a session and reads straight from the
						// DAL.
						bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
						bllService.AppendLine("\t\t\t{");
						bllService.AppendLine("\t\t\t\treturn dal.Get" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
						bllService.AppendLine("\t\t\t}");
					}
					bllService.AppendLine("\t\t}");
				}

				// Each blob column marked for separate loading gets its own byte[] getter named
				// "Get<Class><Column>By<Key>", so the large value can be fetched apart from the
				// model.
				if (itemInfo.HasBlob)
				    foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
				        if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
				        {
                            bllService.AppendLine();
                            bllService.AppendLine("\t\tpublic byte[] Get" + itemInfo.ClassName + columnInfo.CSharpColumn.Name + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(" + CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn) + " " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ")");
                            bllService.AppendLine("\t{");
                            bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
                            bllService.AppendLine("\t\t\t{");
                            bllService.AppendLine("\t\t\t\treturn dal.Get" + itemInfo.ClassName + columnInfo.CSharpColumn.Name + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
                            bllService.AppendLine("\t\t\t}");
                            bllService.AppendLine("\t\t}");
				        }

				// The generated delete evicts the cached entry first, then deletes through the
				// DAL.
				if (itemInfo.DeleteMethod.NeedToCreate && itemInfo.DeleteMethod.BllAccess)
				{
					bllService.AppendLine();
					bllService.AppendLine("\t\tpublic void Delete" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(" + CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn) + " " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ")");
					bllService.AppendLine("\t\t{");
					if (itemInfo.AllowCaching)
					{
						bllService.AppendLine("\t\t\tCacheService.Current.Remove(String.Concat(" + ServiceName + "." + itemInfo.GetItemByIdConstant() + ", " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ".ToString()));");
					}
					bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
					bllService.AppendLine("\t\t\t{");
					// With history enabled, the delete and its LogDelete entry run in one
					// transaction; any exception rolls it back and is rethrown, so the row and its
					// history change together.
					if (itemInfo.AllowHistory)
					{
						bllService.AppendLine("\t\t\t\tusing (Transaction tx = session.BeginTransaction())");
						bllService.AppendLine("\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\ttry");
						bllService.AppendLine("\t\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\t\tdal.Delete" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
						bllService.AppendLine("\t\t\t\t\t\tServiceFacade.HistoryService.LogDelete(typeof(" + ServiceBuilderHelper.Capitalize(itemInfo.ClassName) + "Model), " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
						bllService.AppendLine("\t\t\t\t\t\ttx.Commit();");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t\tcatch");
						bllService.AppendLine("\t\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\t\ttx.Rollback();");
						bllService.AppendLine("\t\t\t\t\t\tthrow;");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t}");
					}
					else
					{
						bllService.AppendLine("\t\t\t\tdal.Delete" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
					}
				    bllService.AppendLine("\t\t\t}");
					bllService.AppendLine("\t\t}");
				}

				// The generated insert calls Validate on the model before opening a session, so an
				// invalid model never reaches the DAL.
				if (itemInfo.InsertMethod.NeedToCreate && itemInfo.InsertMethod.BllAccess)
				{
					bllService.AppendLine();
					bllService.AppendLine("\t\tpublic void Insert" + itemInfo.ClassName + "(" + itemInfo.ClassName + "Model " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model)");
					bllService.AppendLine("\t\t{");
					bllService.AppendLine("\t\t\t" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model.Validate();");
					bllService.AppendLine();
					bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
					bllService.AppendLine("\t\t\t{");
					if (itemInfo.AllowHistory)
					{
						bllService.AppendLine("\t\t\t\tusing (Transaction tx = session.BeginTransaction())");
						bllService.AppendLine("\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\ttry");
						bllService.AppendLine("\t\t\t\t\t{");
						// The insert and its LogModification entry share the transaction, as in
						// the delete.
						bllService.AppendLine("\t\t\t\t\t\tdal.Insert" + itemInfo.ClassName + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
						bllService.AppendLine("\t\t\t\t\t\tServiceFacade.HistoryService.LogModification(" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
						bllService.AppendLine("\t\t\t\t\t\ttx.Commit();");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t\tcatch");
						bllService.AppendLine("\t\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\t\ttx.Rollback();");
						bllService.AppendLine("\t\t\t\t\t\tthrow;");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t}");
					}
					else
					{
						bllService.AppendLine("\t\t\t\tdal.Insert" + itemInfo.ClassName + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
					}
					bllService.AppendLine("\t\t\t}");
					bllService.AppendLine("\t\t}");
				}

                // The generated update validates, evicts the cache entry keyed by the model's key
                // property, and then writes.
                if (itemInfo.UpdateMethod.NeedToCreate && itemInfo.UpdateMethod.BllAccess)
				{
					bllService.AppendLine();
					bllService.AppendLine("\t\tpublic void Update" + itemInfo.ClassName + "(" + itemInfo.ClassName + "Model " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model)");
					bllService.AppendLine("\t\t{");
					bllService.AppendLine("\t\t\t" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model.Validate();");
					if (itemInfo.AllowCaching)
					{
						bllService.AppendLine("\t\t\tCacheService.Current.Remove(String.Concat(" + ServiceName + "." + itemInfo.GetItemByIdConstant() + ", " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model." + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ".ToString()));");
					}
					bllService.AppendLine();
					bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
					bllService.AppendLine("\t\t\t{");
					if (itemInfo.AllowHistory)
					{
						bllService.AppendLine("\t\t\t\tusing (Transaction tx = session.BeginTransaction())");
						bllService.AppendLine("\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\ttry");
						bllService.AppendLine("\t\t\t\t\t{");
						// For equatable items, the current row is loaded inside the transaction
						// and the update and history entry happen only when the row exists and
						// differs from the incoming model; if it is missing or unchanged, nothing
						// is written but the transaction still commits.
						if (itemInfo.Equatable)
						{
							bllService.AppendLine("\t\t\t\t\t\t" + itemInfo.ClassName + "Model tmpInfo = dal.Get" + itemInfo.ClassName + "By" + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model." + ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name) + ");");
							bllService.AppendLine("\t\t\t\t\t\tif (tmpInfo != null && !tmpInfo.Equals(" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model))");
							bllService.AppendLine("\t\t\t\t\t\t{");
							bllService.AppendLine("\t\t\t\t\t\t\tdal.Update" + itemInfo.ClassName + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
							bllService.AppendLine("\t\t\t\t\t\t\tServiceFacade.HistoryService.LogModification(" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
							bllService.AppendLine("\t\t\t\t\t\t}");
						}
						else
						{
							// Non-equatable items are always updated and logged without
							// comparison.
							bllService.AppendLine("\t\t\t\t\t\tdal.Update" + itemInfo.ClassName + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
							bllService.AppendLine("\t\t\t\t\t\tServiceFacade.HistoryService.LogModification(" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
						}
						bllService.AppendLine("\t\t\t\t\t\ttx.Commit();");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t\tcatch");
						bllService.AppendLine("\t\t\t\t\t{");
						bllService.AppendLine("\t\t\t\t\t\ttx.Rollback();");
						bllService.AppendLine("\t\t\t\t\t\tthrow;");
						bllService.AppendLine("\t\t\t\t\t}");
						bllService.AppendLine("\t\t\t\t}");
					}
					else
					{
					    bllService.AppendLine("\t\t\t\tdal.Update" + itemInfo.ClassName + "(session.Current, " + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName) + "Model);");
					}
					bllService.AppendLine("\t\t\t}");
					bllService.AppendLine("\t\t}");
					
				}
			}
		}

		/// <summary>
		/// Writes the user-defined select, update and delete wrappers after the standard item
		/// members, in that order.
		/// </summary>
		void GenerateBllUdfService_TG(StringBuilder bllService)
		{
			GenerateBllSelectUdfService_TG(bllService);
			GenerateBllUpdateUdfService_TG(bllService);
			GenerateBllDeleteUdfService_TG(bllService);
		}

		/// <summary>
		/// Each select UDF with BllAccess gets a public method whose return type depends on
		/// ReturnType and whose body opens a session and forwards to the DAL method of the same
		/// name.
		/// </summary>
		void GenerateBllSelectUdfService_TG(StringBuilder bllService)
		{
			// The fields helper supplies the declared parameter list for the signature; the
			// properties helper's output is appended straight after "session.Current" in the call,
			// so any arguments it yields must carry their own leading comma.
			System.Collections.Generic.IList<UdfInfo> udfInfoList = TierModel.SelectMethodList;
			foreach (UdfInfo udfInfo in udfInfoList)
			{
				if (!udfInfo.BllAccess) continue;
				bllService.AppendLine();
				if (!CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
				{
					// The UDF comment is emitted as a single "///" line, and only for non-simple
					// return types.
					if (!String.IsNullOrEmpty(udfInfo.Comment))
						bllService.AppendLine("\t\t/// " + udfInfo.Comment);
					
					switch (udfInfo.ReturnType)
					{
						case CSharpTypeEnum.ILIST:
							// ILIST returns IList<T>, with T resolved from udfInfo.Type by
							// CSharpTypeHelper.
							bllService.AppendLine("\t\tpublic IList<" + CSharpTypeHelper.GetCSharpTypeName(udfInfo.Type) + "> " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
							break;

                        case CSharpTypeEnum.LIST_PAGE:
                            // Paged queries take a ListQuery first; the comma after it is added
                            // only when the UDF has columns, so a UDF with none yields "(ListQuery
                            // query)".
                            bllService.AppendLine("\t\tpublic ListPage " + udfInfo.Name + "(ListQuery query" + (udfInfo.ColumnList.Count != 0 ? ", " : "") + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
                            break;

                        case CSharpTypeEnum.ITEM_INFO:
                        case CSharpTypeEnum.LIST_ITEM:
	    					bllService.AppendLine("\t\tpublic " + udfInfo.Type + "Model " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
							break;

                        // For UNDEFINED non-simple types, no signature is written when Type is
                        // empty.
                        case CSharpTypeEnum.UNDEFINED:
                            if (!String.IsNullOrEmpty(udfInfo.Type))
	    					    bllService.AppendLine("\t\tpublic " + udfInfo.Type + "Model " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
							break;
					}
				}
				else
				{
					// Among simple types, ENUM uses the raw Type name, UNDEFINED falls back to
					// "<Type>Model", and the rest map ReturnType to a C# type name.
					if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
						bllService.AppendLine("\t\tpublic " + udfInfo.Type + " " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
					else
						if (udfInfo.ReturnType != CSharpTypeEnum.UNDEFINED)
							bllService.AppendLine("\t\tpublic " + CSharpTypeHelper.GetCSharpTypeName(udfInfo.ReturnType) + " " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
						else
							bllService.AppendLine("\t\tpublic " + udfInfo.Type + "Model " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
				}

				bllService.AppendLine("\t\t{");
				bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
				bllService.AppendLine("\t\t\t{");
				// Every case forwards to the DAL the same way; only paged queries pass "query"
				// after the session.
				if (!CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
				{
					switch (udfInfo.ReturnType)
					{
						case CSharpTypeEnum.ILIST:
							bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
							break;

                        case CSharpTypeEnum.LIST_PAGE:
                            bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current, query" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
                            break;

                        case CSharpTypeEnum.ITEM_INFO:
                            bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
                            break;

                        case CSharpTypeEnum.LIST_ITEM:
                            bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
							break;

						case CSharpTypeEnum.UNDEFINED:
                            if (!String.IsNullOrEmpty(udfInfo.Type))
							    bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
							break;
					}
				}
				else
				{
					bllService.AppendLine("\t\t\t\treturn dal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
				}
				bllService.AppendLine("\t\t\t}");
				bllService.AppendLine("\t\t}");
			}
		}

		/// <summary>
		/// Update UDFs become void wrappers that open a session and call the DAL method of the same
		/// name, with no transaction, validation or cache eviction.
		/// </summary>
		void GenerateBllUpdateUdfService_TG(StringBuilder bllService)
		{
			System.Collections.Generic.IList<UdfInfo> udfInfoList = TierModel.UpdateMethodList;
			foreach (UdfInfo udfInfo in udfInfoList)
			{
				if (!udfInfo.BllAccess) continue;
				bllService.AppendLine();						
				bllService.AppendLine("\t\tpublic void " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
				bllService.AppendLine("\t\t{");
				bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
				bllService.AppendLine("\t\t\t{");
				bllService.AppendLine("\t\t\t\tdal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
				bllService.AppendLine("\t\t\t}");
				bllService.AppendLine("\t\t}");
			}
		}

		/// <summary>
		/// Delete UDFs are generated exactly like update UDFs, from DeleteMethodList.
		/// </summary>
		void GenerateBllDeleteUdfService_TG(StringBuilder bllService)
		{
			System.Collections.Generic.IList<UdfInfo> udfInfoList = TierModel.DeleteMethodList;
			foreach (UdfInfo udfInfo in udfInfoList)
			{
				if (!udfInfo.BllAccess) continue;
				bllService.AppendLine();
				bllService.AppendLine("\t\tpublic void " + udfInfo.Name + "(" + ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, true) + ")");
				bllService.AppendLine("\t\t{");
				bllService.AppendLine("\t\t\tusing (Session session = base.OpenSession())");
				bllService.AppendLine("\t\t\t{");
				bllService.AppendLine("\t\t\t\tdal." + udfInfo.Name + "(session.Current" + ServiceBuilderHelper.GetPropertyCSharpProperties(udfInfo, true) + ");");
				bllService.AppendLine("\t\t\t}");
				bllService.AppendLine("\t\t}");

			}
		}

		/// <summary>
		/// Closes the class and namespace opened by the header; it must be the last writer called.
		/// </summary>
		void GenerateBllServiceFooter_TG(StringBuilder bllService)
		{
			bllService.AppendLine("\t}");
			bllService.AppendLine("}");
		}

		void GenerateBllServiceFacade_TG()
		{
			if (TierModel.Settings.IsDebug) return;
			string filePath = TierModel.Settings.BllPath + "ServiceFacade.cs";
			FileInfo fileInfo = new FileInfo(filePath);
			StreamReader reader = fileInfo.OpenText();
			string fileContent = reader.ReadToEnd();
			reader.Close();														  

			// Returns early only when both a "public static <ServiceName>" and an "internal static
			// <ServiceName>" occurrence are found at a position after the file's start.
			if (fileContent.IndexOf("public static " + ServiceName) > 0 && fileContent.IndexOf("internal static " + ServiceName) > 0)
				return;

            // The start offset skips the 41-character region marker plus two more characters; the
            // end stops ten characters short of the endregion marker, and the text between is
            // parsed for existing entries.
            int startRegionPublic = fileContent.IndexOf(@"#region Public Properties - Autogenerated") + 43;
            int endRegionPublic = fileContent.IndexOf(@"#endregion Public Properties - Autogenerated") - 10;
            string publicRegionContent = fileContent.Substring(startRegionPublic, endRegionPublic - startRegionPublic);

            string[] regionPublicProperties = publicRegionContent.Split("\n".ToCharArray());
            // A SortedList gives the regenerated entries key order regardless of their order in
            // the file; its Add throws an ArgumentException if two lines yield the same key.
            SortedList sortedPublicServices = new SortedList();
            int index;
            foreach (string line in regionPublicProperties)
            {
                // Only lines where "public static" appears after column 0 count, and
                // StringUtil.GetWord(line, 2) supplies the key; the existing get/set lines inside
                // each property do not match.
                index = line.IndexOf("public static");
                if (index > 0)
                    sortedPublicServices.Add(StringUtil.GetWord(line, 2), null);
            }
            // The current service is added only if it is not already listed, which keeps Add from
            // throwing on a rerun.
            if (!sortedPublicServices.ContainsKey(ServiceName)) 
                sortedPublicServices.Add(ServiceName, null);
            StringBuilder publicProperties = new StringBuilder(500);
            foreach (string serviceName in sortedPublicServices.Keys)
            {
                publicProperties.AppendLine("\t\t\t\tpublic static " + serviceName + " " + serviceName);
                publicProperties.AppendLine("\t\t\t\t{");
                // Each facade property returns a fresh service built with a null session on every
                // access.
                publicProperties.AppendLine("\t\t\t\t\t\tget " + "{" + " return new " + serviceName + "(null); " + "}");
                publicProperties.AppendLine("\t\t\t\t}");
            }
			
            // This region is parsed like the public one; its marker is 40 characters long, so +42
            // skips the marker plus two characters.
            int startRegionInternal = fileContent.IndexOf(@"#region Internal Methods - Autogenerated") + 42;
            int endRegionInternal = fileContent.IndexOf(@"#endregion Internal Methods - Autogenerated") - 10;
            string privateRegionContent = fileContent.Substring(startRegionInternal, endRegionInternal - startRegionInternal);

			string[] regionPrivateMethods = privateRegionContent.Split("\n".ToCharArray());
            SortedList sortedPrivateServices = new SortedList();
            foreach (string line in regionPrivateMethods)
            {
                index = line.IndexOf("internal static");
                if (index > 0)
                    sortedPrivateServices.Add(StringUtil.GetWord(line, 2), null);
            }
            if (!sortedPrivateServices.ContainsKey(ServiceName)) 
                sortedPrivateServices.Add(ServiceName, null);
			StringBuilder internalMethods = new StringBuilder(500);
            foreach (string serviceName in sortedPrivateServices.Keys)
            {
                // Each internal method builds the service on a caller-supplied Session, using the
                // Session constructor written into the stub.
                internalMethods.AppendLine("\t\t\t\tinternal static " + serviceName + " Get" + serviceName + "(Session session)");
                internalMethods.AppendLine("\t\t\t\t{");
                internalMethods.AppendLine("\t\t\t\t\treturn new " + serviceName + "(session);");

                internalMethods.AppendLine("\t\t\t\t}");
            }

			string[] arrFileContent = fileContent.Split("\n".ToCharArray());
			int startProperties = 0, endProperties = 0;
			int startPrivateMethods = 0, endPrivateMethods  = 0;			
			// Finds the line index of each of the four markers; a marker counts only when it
			// appears after column 0, so markers must be indented, and the last matching line
			// wins.
			for (int x=0 ; x < arrFileContent.Length ; x++)
			{
				if (arrFileContent[x].IndexOf(@"#region Public Properties - Autogenerated") > 0)
					startProperties = x;
				if (arrFileContent[x].IndexOf(@"#endregion Public Properties - Autogenerated") > 0)
					endProperties = x;
				if (arrFileContent[x].IndexOf(@"#region Internal Methods - Autogenerated") > 0)
					startPrivateMethods = x;
				if (arrFileContent[x].IndexOf(@"#endregion Internal Methods - Autogenerated") > 0)
					endPrivateMethods = x;
			}

			StringBuilder fileToSave = new StringBuilder(500);
			for (int x=0 ; x < arrFileContent.Length ; x++)
			{
				// Lines before the public region, between the two regions, and after the internal
				// region are copied; other lines inside the regions are dropped, except that each
				// region's opening line is replaced by the complete regenerated block with its own
				// endregion.
				if (x < startProperties || (x > endProperties && x < startPrivateMethods) || x > endPrivateMethods)
				{
					// Carriage returns and newlines are stripped and AppendLine re-adds a line
					// ending, so line endings from the split file are not doubled.
					fileToSave.AppendLine(arrFileContent[x].Replace("\r" , "\n").Replace("\n" , ""));
					continue;
				}
                else if (x == startProperties)
                {
                    fileToSave.AppendLine("\t\t\t\t#region Public Properties - Autogenerated");
                    fileToSave.Append(publicProperties.ToString());
                    fileToSave.AppendLine("\t\t\t\t#endregion Public Properties - Autogenerated");
                }
				else if (x == startPrivateMethods)
				{
					fileToSave.AppendLine("\t\t\t\t#region Internal Methods - Autogenerated");
					fileToSave.Append(internalMethods.ToString());
					fileToSave.AppendLine("\t\t\t\t#endregion Internal Methods - Autogenerated");
				}
			}

			// Only an IOException on save is caught and reported on the console; the read at the
			// top and other failures propagate to the caller.
			try
			{
				ServiceBuilderHelper.SaveToFile(filePath, fileToSave.ToString());
				Console.WriteLine("Updated - ServiceFacade.cs");					
			}
			catch (IOException)
			{
				System.Console.WriteLine("Can't write to " + filePath);
			}

		}
	}
}
