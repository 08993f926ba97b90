/*
 * Writes the data-access interface for one service as two C# files that declare the same partial
 * interface: a stub that is created only once, and a .ntg.cs part that is rebuilt on every run
 * from the tier model. Generate is the entry point. It builds the stub, then the generated part,
 * and adds both to the IDal project's csproj file, with the generated file linked to the stub as
 * its parent. The generated part is filled by four steps that append to one StringBuilder in a
 * fixed order. The header opens the namespace and interface braces and the footer closes them, so
 * the order cannot change.
 */
namespace TierGenerator.Common.Util.ObjectGenerate.IDal
{
  using System;
  using System.Text;
  using System.Windows.Forms;
  using System.IO;

  using TierGenerator.Common.Util.ISql;
  using TierGenerator.Common.Util.Model;
  using TierGenerator.Common.Util.Generate;

  internal class IDalBuilder
  {
    /// <summary>
    /// Supplies the solution name, namespace, settings and the item and method lists that every
    /// generation step reads.
    /// </summary>
    private TierModel tierModel;
    public TierModel TierModel
    {
      get
      {
        return tierModel;
      }
    }

    private string serviceName;
    public string ServiceName
    {
      get
      {
        return serviceName;
      }
    }

    public IDalBuilder(TierModel tierModel)
    {
      this.tierModel = tierModel;
      // Derived once from the model's service name and used in both file names and the interface
      // name. If it yields "Order", the files are IOrderDal.cs and IOrderDal.ntg.cs.
      this.serviceName = ServiceBuilderHelper.GetServiceNameByNamespace(tierModel.ServiceName);
    }

    public void Generate()
    {
      ProjectItem codeProjectItem = GenerateIDal();
      ProjectItem tgProjectItem = GenerateIDal_TG();
      // Marks the generated file as dependent on the hand-editable stub inside the project.
      tgProjectItem.Parent = codeProjectItem;
      tgProjectItem.Dependency = ProjectItemDependencies.Code;
      
      // Both items are added to the one csproj file found from the configured IDal path.
      string csProjFile = ServiceBuilderHelper.GetCsprojFile(TierModel.Settings.IDalPath);
      ServiceBuilderHelper.UpdateCsprojFile(csProjFile, tgProjectItem);
      ServiceBuilderHelper.UpdateCsprojFile(csProjFile, codeProjectItem);
    }

    private ProjectItem GenerateIDal()
    {
      // The path is the namespace folder under the IDal path, followed by "I", the service name
      // and "Dal.cs".
      string iDalFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.IDalPath, TierModel.Namespace) + "I" + ServiceName + "Dal.cs";
      // An existing stub is never overwritten, so edits made to it by hand are kept; in that case
      // no project item is returned.
      if (File.Exists(iDalFilename)) {
        return null;
      }

      // The stub holds only the usings and an empty partial interface body. Members go in the
      // generated part, which also adds any extra usings.
      StringBuilder iDalService = new StringBuilder(1000);
      iDalService.AppendLine("using System;");
      iDalService.AppendLine("using System.Collections.Generic;");

      iDalService.AppendLine();
      iDalService.AppendLine(string.Format("using {0}.Common.Data;", TierModel.Solution));
      iDalService.AppendLine(string.Format("using {0}.Common.Exception;", TierModel.Solution));

      iDalService.AppendLine(string.Format("using {0}.Model.{1};", TierModel.Solution, TierModel.Namespace));

      iDalService.AppendLine(string.Format("using {0}.IDal;", TierModel.Solution));

      iDalService.AppendLine();
      iDalService.AppendLine(string.Format("namespace {0}.IDal.{1}", TierModel.Solution, TierModel.Namespace));
      iDalService.AppendLine("{");
      iDalService.AppendLine(string.Format("\tpublic partial interface I{0}Dal", ServiceName));

      iDalService.AppendLine("\t{");

      iDalService.AppendLine();

      iDalService.AppendLine("\t}");
      iDalService.AppendLine("}");

      ServiceBuilderHelper.SaveToFile(iDalFilename, iDalService.ToString());
      // The project path is relative to the project. For namespace "Sales" and service "Order" it
      // is "Sales\IOrderDal.cs".
      return new ProjectItem(Path.GetFileName(iDalFilename), TierModel.Namespace + "\\" + Path.GetFileName(iDalFilename), ProjectItemTypes.Compile);
    }

    private ProjectItem GenerateIDal_TG()
    {
      // No existence check is made here, so the generated file is rewritten on every run.
      string iDalFilename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.IDalPath, TierModel.Namespace) + "I" + ServiceName + "Dal.ntg.cs";
      StringBuilder iDalService = new StringBuilder(1000);

      GenerateIDalHeader_TG(iDalService);
      GenerateIDalBaseUdf_TG(iDalService);
      GenerateIDalUdf_TG(iDalService);
      GenerateIDalFooter_TG(iDalService);

      ServiceBuilderHelper.SaveToFile(iDalFilename, iDalService.ToString());
      return new ProjectItem(Path.GetFileName(iDalFilename), TierModel.Namespace + "\\" + Path.GetFileName(iDalFilename), ProjectItemTypes.Compile);
    }

    private void GenerateIDalHeader_TG(StringBuilder iDalService) {
      iDalService.AppendLine("using System;");
      iDalService.AppendLine("using System.Collections.Generic;");

      iDalService.AppendLine();
      iDalService.AppendLine(string.Format("using {0}.Common.Data;", TierModel.Solution));
      iDalService.AppendLine(string.Format("using {0}.Common.Exception;", TierModel.Solution));

      iDalService.AppendLine(string.Format("using {0}.Model.{1};", TierModel.Solution, TierModel.Namespace));

      iDalService.AppendLine(string.Format("using {0}.IDal;", TierModel.Solution));
      
      // Extra usings are added only when the model has declarations. Append adds no line break of
      // its own, so any line break must come from the string itself.
      if (TierModel.DeclarationList.Count > 0) {
        // Additional using
        iDalService.Append(TierModel.AdditionalUsingString);
      }

      iDalService.AppendLine();
      iDalService.AppendLine(string.Format("namespace {0}.IDal.{1}", TierModel.Solution, TierModel.Namespace));
      iDalService.AppendLine("{");
      // Declared partial so the stub and the generated part compile into one interface.
      iDalService.AppendLine(string.Format("\tpublic partial interface I{0}Dal", ServiceName));

      iDalService.AppendLine("\t{");
    }

    private void GenerateIDalBaseUdf_TG(StringBuilder iDalService) {

      // For each item this emits up to four standard members, plus one getter for each blob column
      // that is loaded separately.
      foreach (ItemInfo itemInfo in TierModel.ItemInfoList) {

        ColumnInfo keyColumn = itemInfo.KeyColumn;

        // If the key column is "id", Capitalize gives "Id" and the key's type name is int, then
        // class "Order" produces "OrderModel GetOrderById(ISession session, int id);".
        if (itemInfo.SelectMethod.NeedToCreate && itemInfo.SelectMethod.DalAccess) {
          iDalService.AppendLine(string.Format("\t\t{0}Model Get{0}By{1}(ISession session, {2} {3});",
              itemInfo.ClassName,
              ServiceBuilderHelper.Capitalize(keyColumn.CSharpColumn.Name),
              CSharpTypeHelper.GetCSharpTypeName(keyColumn.CSharpColumn),
              ServiceBuilderHelper.Decapitalize(keyColumn.CSharpColumn.Name)));
        }

        // A blob getter returns byte[] and is emitted only for a column that is both a blob and
        // marked NeedSeparateLoad.
        if (itemInfo.HasBlob) {
          foreach (ColumnInfo blob in itemInfo.ColumnList) {
            if (blob.IsBlob && blob.CSharpColumn.NeedSeparateLoad) {
              iDalService.AppendLine(string.Format("\t\tbyte[] Get{0}{1}By{2}(ISession session, {3} {4});",
                  itemInfo.ClassName,
                  blob.CSharpColumn.Name,
                  ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
                  CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn),
                  ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
            }
          }
        }

        // Delete, insert and update follow the same rule as select: the member is emitted only
        // when NeedToCreate and DalAccess are both true.
        if (itemInfo.DeleteMethod.NeedToCreate && itemInfo.DeleteMethod.DalAccess) {
          iDalService.AppendLine(string.Format("\t\tvoid Delete{0}By{1}(ISession session, {2} {3});",
              itemInfo.ClassName,
              ServiceBuilderHelper.Capitalize(keyColumn.CSharpColumn.Name),
              CSharpTypeHelper.GetCSharpTypeName(keyColumn.CSharpColumn),
              ServiceBuilderHelper.Decapitalize(keyColumn.CSharpColumn.Name)));
        }

        if (itemInfo.InsertMethod.NeedToCreate && itemInfo.InsertMethod.DalAccess) {
          // Insert and update take the whole model, with a parameter named from the decapitalized
          // class name plus "Model".
          iDalService.AppendLine(string.Format("\t\tvoid Insert{0}(ISession session, {0}Model {1}Model);",
              itemInfo.ClassName,
              ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        }

        if (itemInfo.UpdateMethod.NeedToCreate && itemInfo.UpdateMethod.DalAccess) {
          iDalService.AppendLine(string.Format("\t\tvoid Update{0}(ISession session, {0}Model {1}Model);",
              itemInfo.ClassName,
              ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        }
      }
    }

    private void GenerateIDalUdf_TG(StringBuilder iDalService) {

      // User-defined methods are emitted in a fixed order: selects, then updates, then deletes. A
      // method with DalAccess false is skipped.
      foreach (UdfInfo selectMethod in TierModel.SelectMethodList) {
        if (!selectMethod.DalAccess) {
          continue;
        }
        // Methods whose return type is not simple return collections or models. Only these methods
        // get their comment written as a doc-comment line.
        if (!CSharpTypeHelper.IsSimpleType(selectMethod.ReturnType)) {
          if (!string.IsNullOrEmpty(selectMethod.Comment)) {
            iDalService.AppendLine(string.Format("\t\t/// {0}", selectMethod.Comment));
          }

          switch (selectMethod.ReturnType) {
            case CSharpTypeEnum.ILIST:
              // The parameter list from GetPropertyCSharpFields is placed right after the session
              // parameter, and no separator is added here.
              iDalService.AppendLine(string.Format("\t\tIList<{0}> {1}(ISession session{2});",
                  CSharpTypeHelper.GetCSharpTypeName(selectMethod.Type),
                  selectMethod.Name,
                  ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
              break;
            case CSharpTypeEnum.LIST_PAGE:
              // A paged list method takes a ListQuery parameter before its own parameters.
              iDalService.AppendLine(string.Format("\t\tListPage {0}(ISession session, ListQuery query{1});",
                  selectMethod.Name,
                  ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
              break;
            // ITEM_INFO and LIST_ITEM both return the model named by the method's Type.
            case CSharpTypeEnum.ITEM_INFO:
            case CSharpTypeEnum.LIST_ITEM:
              iDalService.AppendLine(string.Format("\t\t{0}Model {1}(ISession session{2});",
                  selectMethod.Type,
                  selectMethod.Name,
                  ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
              break;
            case CSharpTypeEnum.UNDEFINED:
              // With no Type set, nothing is declared for the method. Return types with no case in
              // this switch are skipped the same way.
              if (!string.IsNullOrEmpty(selectMethod.Type)) {
                iDalService.AppendLine(string.Format("\t\t{0}Model {1}(ISession session{2});",
                    selectMethod.Type,
                    selectMethod.Name,
                    ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
              }
              break;
          }
        }
        else {
          // Field types (one value)
          if (selectMethod.ReturnType == CSharpTypeEnum.ENUM) {
            // For an enum return, the method's Type is used as the enum's type name.
            iDalService.AppendLine(string.Format("\t\t{0} {1}(ISession session{2});",
                selectMethod.Type, selectMethod.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
          }
          else if (selectMethod.ReturnType != CSharpTypeEnum.UNDEFINED) {
            // Any other simple return type is mapped from the enum value to its C# type name.
            iDalService.AppendLine(string.Format("\t\t{0} {1}(ISession session{2});",
                CSharpTypeHelper.GetCSharpTypeName(selectMethod.ReturnType), selectMethod.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
          }
          else  // For complex params
          {
            // With an undefined simple return type, the Type text is used exactly as written,
            // which allows return types such as generics.
            iDalService.AppendLine(string.Format("\t\t{0} {1}(ISession session{2});",
                selectMethod.Type, selectMethod.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(selectMethod, false)));
          }
        }
      }

      foreach (UdfInfo updateMethod in TierModel.UpdateMethodList) {
        if (!updateMethod.DalAccess) {
          continue;
        }

        // Update and delete methods always return void.
        iDalService.AppendLine(string.Format("\t\tvoid {0}(ISession session{1});",
            updateMethod.Name,
            ServiceBuilderHelper.GetPropertyCSharpFields(updateMethod, false)));
      }

      foreach (UdfInfo deleteMethod in TierModel.DeleteMethodList) {
        if (!deleteMethod.DalAccess) {
          continue;
        }

        iDalService.AppendLine(string.Format("\t\tvoid {0}(ISession session{1});",
            deleteMethod.Name,
            ServiceBuilderHelper.GetPropertyCSharpFields(deleteMethod, false)));
      }
    }

    /// <summary>
    /// Closes the interface and namespace braces opened by the header step.
    /// </summary>
    private void GenerateIDalFooter_TG(StringBuilder iDalService) {
      iDalService.AppendLine("\t}");
      iDalService.AppendLine("}");
    }
  }
}
