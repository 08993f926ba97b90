/*
 * Generates the C# source of a data-access class for one service from a TierModel and registers
 * the output files in the DAL project. Generate writes two partial-class files into the namespace
 * folder: a hand-editable one that is created only when absent, and a generated one built on every
 * run. The generated text is assembled in one StringBuilder in a fixed order: header, SQL
 * constants, per-item CRUD and reader methods, user-defined select, update and delete methods,
 * then footer. Brace nesting depends on that order. SQL text lives in private constants whose
 * names also serve as keys for cached SqlParameter objects in the emitted code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using TierGenerator.Common.Util.Model;
using TierGenerator.Common.Util.MsSql;
using TierGenerator.Common.Util.Generate;

namespace TierGenerator.Common.Util.MsSql.ObjectGenerate
{
  /// <summary>
  /// Holds the model and the derived service name for one generation run. Every emission method
  /// reads them through the TierModel and ServiceName properties and appends to a StringBuilder
  /// that is passed from step to step.
  /// </summary>
  internal class DalBuilder
  {
    #region Private fields

    /// <summary>
    /// Source of every name, column list, flag and setting used in the emitted code; it is set once
    /// in the constructor and not reassigned afterwards.
    /// </summary>
    private TierModel tierModel;
    /// <summary>
    /// Class-name stem derived from TierModel.ServiceName; it becomes the emitted names {stem}Dal
    /// and I{stem}Dal and the file names {stem}Dal.cs and {stem}Dal.ntg.cs.
    /// </summary>
    private string serviceName;
 
    #endregion
    /// <summary>
    /// Initializes a new instance of the DalBuilder class.
    /// </summary>
    public DalBuilder(TierModel tierModel)
    {
      this.tierModel = tierModel;
      // Computed once here so that every emitted class name and file path in this run uses the
      // same stem.
      this.serviceName = ServiceBuilderHelper.GetServiceNameByNamespace(tierModel.ServiceName);
    }

    public TierModel TierModel
    {
      get { return this.tierModel; }
    }

    public string ServiceName
    {
      get { return this.serviceName; }
    }

    #region Accessor methods

    /// <summary>
    /// Builds both files, then links the generated item to the hand-editable item before adding
    /// both to the .csproj located from Settings.DalPath. When the hand-editable file already
    /// exists, GenerateDalService returns null, and that null is what the Parent assignment and the
    /// second UpdateCsprojFile call receive. How a null item is handled is decided inside
    /// ServiceBuilderHelper.
    /// </summary>
    public void Generate()
    {
      ProjectItem dalService = this.GenerateDalService();
      ProjectItem dalService_TG = this.GenerateDalService_TG();
      // Makes the .ntg.cs item a child of the hand-editable item and records the Code dependency
      // kind on it before either is written to the project file.
      dalService_TG.Parent = dalService;
      dalService_TG.Dependency = ProjectItemDependencies.Code;

      string csprojFile = ServiceBuilderHelper.GetCsprojFile(this.TierModel.Settings.DalPath);
      ServiceBuilderHelper.UpdateCsprojFile(csprojFile, dalService_TG);
      ServiceBuilderHelper.UpdateCsprojFile(csprojFile, dalService);
    }

    /// <summary>
    /// Creates {stem}Dal.cs only if no file exists at that path, so members written by hand into
    /// this partial class survive later runs. If the file exists, it returns null and writes
    /// nothing. The path is the namespace folder plus stem plus "Dal.cs"; for example, stem
    /// Customer gives ...\CustomerDal.cs.
    /// </summary>
    private ProjectItem GenerateDalService()
    {
      string dalServicePath = ServiceBuilderHelper.MakeNamespaceFolder(this.TierModel.Settings.DalPath, this.TierModel.Namespace)
                            + this.ServiceName
                            + "Dal.cs";
      if (File.Exists(dalServicePath))
      {
        return null;
      }

      // The hand-editable half is written only on this path, with an empty class body.
      StringBuilder dalService = this.GenerateEmptyDalText();

      ServiceBuilderHelper.SaveToFile(dalServicePath, dalService.ToString());

      // The include path joins the namespace, a backslash and the bare file name, for example
      // Orders\CustomerDal.cs. It does not depend on the absolute folder returned by
      // MakeNamespaceFolder.
      return new ProjectItem(Path.GetFileName(dalServicePath), this.TierModel.Namespace + "\\" + Path.GetFileName(dalServicePath), ProjectItemTypes.Compile);
    }

    /// <summary>
    /// Builds {stem}Dal.ntg.cs with no existence check, unlike the hand-editable file. The header
    /// opens the namespace, class and constructor, each later step appends members inside the
    /// class, and the footer emits the two closing braces. Dropping or reordering a step therefore
    /// leaves unbalanced braces or members outside the class.
    /// </summary>
    private ProjectItem GenerateDalService_TG()
    {
      // 20000 is only the initial capacity; the builder grows as the per-item and user-defined
      // methods are appended.
      StringBuilder dalService = new StringBuilder(20000);
      string dalServicePath = ServiceBuilderHelper.MakeNamespaceFolder(this.TierModel.Settings.DalPath, this.TierModel.Namespace)
                            + this.ServiceName
                            + "Dal.ntg.cs";

      this.GenerateDalServiceHeader_TG(dalService);
      this.GenerateDalServiceConstant_TG(dalService);
      this.GenerateInfoDalService_TG(dalService);

      this.GenerateSelectUdfDalService_TG(dalService);
      this.GenerateUpdateUdfDalService_TG(dalService);
      this.GenerateDeleteUdfDalService_TG(dalService);

      this.GenerateDalServiceFooter_TG(dalService);

      ServiceBuilderHelper.SaveToFile(dalServicePath, dalService.ToString());

      return new ProjectItem(Path.GetFileName(dalServicePath), this.TierModel.Namespace + "\\" + Path.GetFileName(dalServicePath), ProjectItemTypes.Compile);
    }

    #endregion

    #region DalService_TG methods

    /// <summary>
    /// Emits the usings, the namespace {Solution}.MsSqlDal.{Namespace}, a partial class header
    /// implementing I{stem}Dal and an empty public constructor. The namespace and class braces are
    /// left open for GenerateDalServiceFooter_TG. The using list matches GenerateEmptyDalText so
    /// both partial halves see the same namespaces.
    /// </summary>
    private void GenerateDalServiceHeader_TG(StringBuilder dalService)
    {
      dalService.AppendLine("using System;");
      dalService.AppendLine("using System.Text;");
      dalService.AppendLine("using System.Data;");
      dalService.AppendLine("using System.Data.Common;");
      dalService.AppendLine("using System.Data.SqlClient;");
      dalService.AppendLine("using System.Collections.Generic;");
      dalService.AppendLine();

      // Solution-rooted usings; for example, Solution Shop and Namespace Orders yield using
      // Shop.Model.Orders; and using Shop.IDal.Orders;, which the emitted model and interface
      // names rely on.
      dalService.AppendLine(String.Format("using {0}.Common.Data;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.Common.Exception;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.Model.{1};", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine(String.Format("using {0}.MsSqlDal.Util;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.IDal;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.IDal.{1};", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine(String.Format("using {0}.Common.Util;", this.TierModel.Solution));

      // AdditionalUsingString is appended as is, with no newline added, and only when
      // DeclarationList has entries, so that text must end its own lines.
      if (this.TierModel.DeclarationList.Count > 0)
      {
        dalService.Append(this.TierModel.AdditionalUsingString);
      }
      dalService.AppendLine();

      dalService.AppendLine(String.Format("namespace {0}.MsSqlDal.{1}", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine("{");
      // Tabs set the nesting of the emitted code: one tab for the class, two for members, three or
      // more for method bodies. Every other emitter in this class writes at those same depths.
      dalService.AppendLine(String.Format("\tpublic partial class {0}Dal : I{0}Dal", this.ServiceName));
      dalService.AppendLine("\t{");
      dalService.AppendLine();
      dalService.AppendLine(String.Format("\t\tpublic {0}Dal()", this.ServiceName));
      dalService.AppendLine("\t\t{");
      dalService.AppendLine("\t\t}");
      dalService.AppendLine();
    }

    /// <summary>
    /// Wraps all SQL constants in one #region, with item constants before user-defined method
    /// constants. Each constant name is also the cache key the emitted methods pass to
    /// SqlHelperParameterCacheMy, so the name helpers used here and in the method emitters must
    /// return identical names for the same inputs.
    /// </summary>
    private void GenerateDalServiceConstant_TG(StringBuilder dalService)
    {
      dalService.AppendLine("\t\t#region Sql queries constants");
      dalService.AppendLine();

      this.GenerateInfoDalServiceConstant_TG(dalService);
      this.GenerateUdfDalServiceConstant_TG(dalService);

      dalService.AppendLine("\t\t#endregion");
      dalService.AppendLine();
    }

    /// <summary>
    /// For each ItemInfo, emits the by-key select, the separate BLOB getters, delete, insert and
    /// update methods its flags request, then, whatever the flags, the single-row and list reader
    /// helpers. Afterwards it emits a list reader and a paged reader for each ListItem. A method
    /// appears only when both NeedToCreate and DalAccess are set, the same condition
    /// GenerateInfoDalServiceConstant_TG uses for its constant, so each emitted method finds its
    /// SQL constant.
    /// </summary>
    private void GenerateInfoDalService_TG(StringBuilder dalService)
    {
      foreach (ItemInfo itemInfo in this.TierModel.ItemInfoList)
      {
        // Select info
        if (itemInfo.SelectMethod.NeedToCreate && itemInfo.SelectMethod.DalAccess)
        {
          // Same helper and arguments as in the constant emitter, so class Order with key Id
          // yields one constant name in both places.
          string selectSqlConstant = ServiceBuilderHelper.GetSelectDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          // Produces a signature such as public OrderModel GetOrderById(ISession session, int id).
          // The key type comes from CSharpTypeHelper, and the argument is named by decapitalizing
          // the key property name.
          dalService.AppendLine(String.Format("\t\tpublic {0}Model Get{0}By{1}(ISession session, {2} {3})",
            itemInfo.ClassName,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
            CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn),
            ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name))
          );
          dalService.AppendLine("\t\t{");

          // The emitted method fetches a parameter cached under the SQL constant and builds and
          // caches one only on a miss. Because the cached instance is reused, its Value is
          // assigned after this block on every call.
          dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", selectSqlConstant));

          dalService.AppendLine("\t\t\tif (prm == null)");
          dalService.AppendLine("\t\t\t{");
          // The parameter name is the capitalized DB key column name, which must match the @-name
          // written into the SELECT constant. Here the key Length is always passed as the size.
          dalService.AppendLine(String.Format("\t\t\t\tprm = new SqlParameter(\"{0}\", SqlDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name),
            MsSqlColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type),
            itemInfo.KeyColumn.DbColumn.Length));

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", selectSqlConstant));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\tprm.Value = {0};", ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", selectSqlConstant));
          dalService.AppendLine();

          // When rows exist, the reader goes to the item's single-row helper with needReaderClose
          // true, so the helper closes it. Otherwise the emitted method closes the reader itself
          // and returns null.
          dalService.AppendLine("\t\t\tif (reader.HasRows)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\treturn Get{0}ModelFromDataReader(reader, true);", ServiceBuilderHelper.Capitalize(itemInfo.ClassName)));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t\telse");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine("\t\t\t\treturn null;");
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t}");
          dalService.AppendLine();
        }

        // Generate methods for selecting BLOB separately
        if (itemInfo.HasBlob)
        {
          // Each BLOB column flagged for separate loading gets its own getter returning byte[].
          // These columns are left out of the main SELECT and passed as null to the model
          // constructor, so this getter is the only way the emitted code reads them.
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (!columnInfo.IsBlob || !columnInfo.CSharpColumn.NeedSeparateLoad)
            {
              continue;
            }

            // The constant name is built from class, DB column and key names, for example class
            // Order, column Photo and key Id. GenerateInfoDalServiceConstant_TG builds the same
            // name for the matching one-column SELECT.
            string selectSqlConstant = ServiceBuilderHelper.GetSelectOneColumnDalQueryConstantName(itemInfo.ClassName,
                                                                                                   columnInfo.DbColumn.Name,
                                                                                                   itemInfo.KeyColumn.CSharpColumn.Name);

            dalService.AppendLine(String.Format("\t\tpublic byte[] Get{0}{1}By{2}(ISession session, {3} {4})",
              itemInfo.ClassName,
              columnInfo.CSharpColumn.Name,
              ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
              CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn),
              ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name))
            );
            dalService.AppendLine("\t\t{");

            dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", selectSqlConstant));

            dalService.AppendLine("\t\t\tif (prm == null)");
            dalService.AppendLine("\t\t\t{");
            // Unlike the inline key parameter in the by-key select, this goes through
            // GetDeclareSingleParameterFromModel, which omits the size when the key Length is
            // Int32.MaxValue.
            dalService.AppendLine(this.GetDeclareSingleParameterFromModel("prm", itemInfo.KeyColumn));
            dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", selectSqlConstant));
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine();

            dalService.AppendLine(String.Format("\t\t\tprm.Value = {0};", ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
            dalService.AppendLine();
            dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", selectSqlConstant));
            dalService.AppendLine();

            dalService.AppendLine("\t\t\tif (reader.HasRows)");
            dalService.AppendLine("\t\t\t{");
            // The emitted getter reads only the first row. GetBinaryValue receives an extra true
            // argument for IsGZipped columns, for example GetBinaryValue(reader["Photo"], true).
            dalService.AppendLine("\t\t\t\treader.Read();");
            dalService.AppendLine(String.Format("\t\t\t\tbyte[] value = DataConvertHelper.GetBinaryValue(reader[\"{0}\"]{1});", columnInfo.DbColumn.Name, columnInfo.CSharpColumn.IsGZipped ? ", true" : ""));
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t\treturn value;");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t\telse");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t\treturn null;");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t}");
            dalService.AppendLine();
          }
        }

        // Delete info
        if (itemInfo.DeleteMethod.NeedToCreate && itemInfo.DeleteMethod.DalAccess)
        {
          // Signature mirrors the by-key select, for example public void DeleteOrderById(ISession
          // session, int id), and the cached key parameter is built the same way.
          string deleteSqlConstant = ServiceBuilderHelper.GetDeleteDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          dalService.AppendLine(String.Format("\t\tpublic void Delete{0}By{1}(ISession session, {2} {3})",
            itemInfo.ClassName,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
            CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn),
            ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name))
          );
          dalService.AppendLine("\t\t{");

          dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", deleteSqlConstant));

          dalService.AppendLine("\t\t\tif (prm == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprm = new SqlParameter(\"{0}\", SqlDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name),
            MsSqlColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type),
            itemInfo.KeyColumn.DbColumn.Length));

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", deleteSqlConstant));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\tprm.Value = {0};", ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", deleteSqlConstant));
          dalService.AppendLine();
          // The delete constant ends with SELECT @@ERROR, so the emitted code reads column 0 of
          // the first row as the server error code and throws SqlDalException for any nonzero
          // value. If no row comes back, it only closes the reader.
          dalService.AppendLine("\t\t\tif (reader.Read())");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[0]);");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine();
          dalService.AppendLine("\t\t\t\tif (error != 0)");
          dalService.AppendLine("\t\t\t\t{");
          dalService.AppendLine("\t\t\t\t  throw new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
          dalService.AppendLine("\t\t\t\t}");
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t\telse");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t}");
          dalService.AppendLine();
        }

        // Insert info
        if (itemInfo.InsertMethod.NeedToCreate && itemInfo.InsertMethod.DalAccess)
        {
          // index is the next slot in the parameter array. The declaration pass and the value pass
          // must assign slots in the same order, so each pass starts from the same value and skips
          // the same columns.
          int index = 0;

          string insertSqlConstant = ServiceBuilderHelper.GetInsertDalQueryConstantName(itemInfo.ClassName);

          // Special handle for guid keys, whic should be generated within the insert
          if ((int)MsSqlColumnTypeEnum.UNIQUEIDENTIFIER == itemInfo.KeyColumn.DbColumn.Type.Type)
          {
            // With a generated key, the SQL declares a local variable with the key's column name
            // and fills it with NEWID(), so no key parameter is sent and the array gets one slot
            // fewer; for example, UpdatableColumnsCount 4 gives 3 slots.
            int propertyCount = (itemInfo.KeyColumn.NeedToGenerate) ? itemInfo.UpdatableColumnsCount - 1 : itemInfo.UpdatableColumnsCount;

            dalService.AppendLine(String.Format("\t\tpublic void Insert{0}(ISession session, {0}Model _{1})",
              itemInfo.ClassName,
              ServiceBuilderHelper.Decapitalize(itemInfo.ClassName))
            );
            dalService.AppendLine("\t\t{");

            dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", insertSqlConstant));

            dalService.AppendLine("\t\t\tif (prms == null)");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", propertyCount.ToString()));

            // A caller-supplied guid key takes slot 0 and the other columns start at 1. With a
            // generated key, slot 0 goes to the first writable non-key column.
            if (!itemInfo.KeyColumn.NeedToGenerate)
            {
              dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", itemInfo.KeyColumn, index));
              index = 1;
            }

            // Key and read-only columns are skipped here. The key is handled above, and read-only
            // columns are also absent from the INSERT field list that GetTableFields builds.
            foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
            {
              if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
              {
                continue;
              }

              dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", columnInfo, index));
              index++;
            }
            dalService.AppendLine();

            dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", insertSqlConstant));
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine();

            // Restarts at 0 so the value assignments land in the same slots the declarations used.
            index = 0;

            if (!itemInfo.KeyColumn.NeedToGenerate)
            {
              dalService.AppendLine(this.GetFillParameterSetFromModel(index, itemInfo.ClassName, itemInfo.KeyColumn));
              index = 1;
            }

            foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
            {
              if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
              {
                continue;
              }

              dalService.AppendLine(this.GetFillParameterSetFromModel(index, itemInfo.ClassName, columnInfo));
              index++;
            }

            dalService.AppendLine();
            dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", insertSqlConstant));
            dalService.AppendLine();

            dalService.AppendLine("\t\t\tif (reader.Read())");
            dalService.AppendLine("\t\t\t{");

            // The guid insert constant ends with SELECT @Key, @@ERROR. Column 0 carries the key
            // value, written back into the model parameter, and column 1 carries the error code.
            string value = "reader[0]";
            dalService.AppendLine(String.Format("\t\t\t\t_{0}.{1} = {2};",
              ServiceBuilderHelper.Decapitalize(itemInfo.ClassName),
              ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
              MsSqlColumnHelper.GetMsSqlValue(itemInfo.KeyColumn, value)));

            dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[1]);");
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine();
            dalService.AppendLine("\t\t\t\tif (error != 0)");
            dalService.AppendLine("\t\t\t\t{");
            dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
            dalService.AppendLine("\t\t\t\t}");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t\telse");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t}");
            dalService.AppendLine();
          }
          else
          {
            dalService.AppendLine(String.Format("\t\tpublic void Insert{0}(ISession session, {0}Model _{1})",
              itemInfo.ClassName,
              ServiceBuilderHelper.Decapitalize(itemInfo.ClassName))
            );
            dalService.AppendLine("\t\t{");
            dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", insertSqlConstant));

            dalService.AppendLine("\t\t\tif (prms == null)");
            dalService.AppendLine("\t\t\t{");
            // Here the key always occupies slot 0 and the other writable columns follow; for
            // example, key Id, then Name and Total in slots 1 and 2. The array length from
            // UpdatableColumnsCount has to cover all of them.
            dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", itemInfo.UpdatableColumnsCount.ToString()));

            dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", itemInfo.KeyColumn, index));
            index++;
            foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
            {
              if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
              {
                continue;
              }

              dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", columnInfo, index));
              index++;
            }
            dalService.AppendLine();

            dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", insertSqlConstant));
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine();

            index = 0;
            dalService.AppendLine(this.GetFillParameterSetFromModel(index, itemInfo.ClassName, itemInfo.KeyColumn));
            index++;
            foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
            {
              if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
              {
                continue;
              }

              dalService.AppendLine(this.GetFillParameterSetFromModel(index, itemInfo.ClassName, columnInfo));
              index++;
            }

            dalService.AppendLine();
            dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", insertSqlConstant));
            dalService.AppendLine();

            // The plain insert constant selects only @@ERROR, so column 0 is the error code and no
            // key value is read back into the model.
            dalService.AppendLine("\t\t\tif (reader.Read())");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[0]);");
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine();
            dalService.AppendLine("\t\t\t\tif (error != 0)");
            dalService.AppendLine("\t\t\t\t{");
            dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
            dalService.AppendLine("\t\t\t\t}");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t\telse");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t}");
            dalService.AppendLine("\t\t}");
            dalService.AppendLine();
          }

        } // end of if (itemInfo.InsertMethod.NeedToCreate)

        // Update info
        if (itemInfo.UpdateMethod.NeedToCreate && itemInfo.UpdateMethod.DalAccess)
        {
          // Starts at 1 because slot 0 is reserved for the key, which the UPDATE constant uses in
          // its WHERE clause.
          int index = 1;
          string updateSqlConstant = ServiceBuilderHelper.GetUpdateDalQueryConstantName(itemInfo.ClassName);

          dalService.AppendLine(String.Format("\t\tpublic void Update{0}(ISession session, {0}Model _{1})",
            itemInfo.ClassName,
            ServiceBuilderHelper.Decapitalize(itemInfo.ClassName))
          );
          dalService.AppendLine("\t\t{");
          dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", updateSqlConstant));

          dalService.AppendLine("\t\t\tif (prms == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", itemInfo.UpdatableColumnsCount.ToString()));

          dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", itemInfo.KeyColumn, 0));
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
            {
              continue;
            }

            dalService.AppendLine(this.GetDeclareMultipleParameterFromModel("prms", columnInfo, index));
            index++;
          }
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", updateSqlConstant));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          index = 0;
          // The post-increment puts the key in slot 0 and leaves index at 1 for the first writable
          // non-key column, matching the declaration pass above.
          dalService.AppendLine(this.GetFillParameterSetFromModel(index++, itemInfo.ClassName, itemInfo.KeyColumn));
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (columnInfo.IsPrimaryKey || columnInfo.IsReadOnly)
            {
              continue;
            }

            dalService.AppendLine(this.GetFillParameterSetFromModel(index, itemInfo.ClassName, columnInfo));
            index++;
          }
          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", updateSqlConstant));
          dalService.AppendLine();
          dalService.AppendLine("\t\t\tif (reader.Read())");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[0]);");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine();
          dalService.AppendLine("\t\t\t\tif (error != 0)");
          dalService.AppendLine("\t\t\t\t{");
          dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
          dalService.AppendLine("\t\t\t\t}");
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t\telse");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t}");
          dalService.AppendLine();
        }

        // Emitted for every ItemInfo, whatever its flags, because the select and user-defined
        // methods call it. The emitted code advances the reader once and builds one model from
        // that row. For a closed reader it returns a model made by the parameterless constructor
        // instead of null.
        dalService.AppendLine(String.Format("\t\tinternal static {0}Model Get{0}ModelFromDataReader(SqlDataReader reader, bool needReaderClose)",
          itemInfo.ClassName));
        dalService.AppendLine("\t\t{");
        dalService.AppendLine(String.Format("\t\t\t{0}Model _{1} = null;",
          itemInfo.ClassName,
          ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (!reader.IsClosed)");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\treader.Read();");

        dalService.AppendLine();
        // Each column becomes an ordinal lookup plus a typed local named _ followed by the
        // decapitalized property name. The key comes first, then every non-key column except BLOBs
        // loaded separately, which are absent from the row.
        dalService.AppendLine(String.Format("\t\t\t\t{0}",
          this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), itemInfo.KeyColumn)));

        foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }
          if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            continue;
          }
          dalService.AppendLine(String.Format("\t\t\t\t{0}",
            this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), columnInfo)));
        }

        dalService.AppendLine();

        // The constructor call passes the key local, then one argument per non-key column in
        // ColumnList order, with null for each separately loaded BLOB. For example, Id, Name and
        // Photo (separate) give new OrderModel(_id, _name, null), so the model constructor must
        // take arguments in that order.
        dalService.Append(String.Format("\t\t\t\t_{1} = new {0}Model(",
          itemInfo.ClassName,
          ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));

        dalService.Append(String.Format("_{0}",
          ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));

        foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }

          // The condition holds for every non-BLOB column and for BLOBs loaded with the row. The
          // else-if catches exactly the separately loaded BLOBs, so each non-key column yields
          // exactly one argument.
          if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
          {
            dalService.Append(String.Format(", _{0}",
              ServiceBuilderHelper.Decapitalize(columnInfo.CSharpColumn.Name)));
          }
          else if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            dalService.Append(", null");
          }
        }

        dalService.AppendLine(");");

        dalService.AppendLine();
        // With needReaderClose false, the emitted helper leaves the reader open for the caller.
        dalService.AppendLine("\t\t\t\tif (needReaderClose)");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\treader.Close();");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine("\t\t\telse");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine(String.Format("\t\t\t\t_{1} = new {0}Model();",
          itemInfo.ClassName,
          ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine(String.Format("\t\t\treturn _{0};",
          ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();

        // List variant of the same helper. It loops over every row, builds one model per row with
        // the same locals and argument order, and returns an empty list for a closed or empty
        // reader.
        dalService.AppendLine(String.Format("\t\tinternal static IList<{0}Model> Get{0}ModelListFromDataReader(SqlDataReader reader, bool needReaderClose)",
          itemInfo.ClassName));
        dalService.AppendLine("\t\t{");
        dalService.AppendLine(String.Format("\t\t\tIList<{0}Model> list = new List<{0}Model>();",
          itemInfo.ClassName));
        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (!reader.IsClosed)");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\twhile (reader.Read())");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
          this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), itemInfo.KeyColumn)));

        foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }
          if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            continue;
          }
          dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
            this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), columnInfo)));
        }

        dalService.AppendLine();

        dalService.Append(String.Format("\t\t\t\t\t{0}Model item = new {0}Model(",
          itemInfo.ClassName));

        dalService.Append(String.Format("_{0}",
          ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));

        foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }

          if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
          {
            dalService.Append(String.Format(", _{0}",
              ServiceBuilderHelper.Decapitalize(columnInfo.CSharpColumn.Name)));
          }
          else if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            dalService.Append(", null");
          }
        }

        dalService.AppendLine(");");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\t\tlist.Add(item);");

        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\tif (needReaderClose)");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\treader.Close();");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine();

        dalService.AppendLine("\t\t\treturn list;");
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();
      }

      // For list items, the helper named Get{X}ModelFromDataReader returns an IList rather than a
      // single model. That is why the ILIST branch of the user-defined selects calls this name for
      // local list items.
      foreach (ListItem listItem in this.TierModel.ListItemList)
      {
        dalService.AppendLine(String.Format("\t\tinternal static IList<{0}Model> Get{0}ModelFromDataReader(SqlDataReader reader, bool needReaderClose)",
          listItem.ClassName));
        dalService.AppendLine("\t\t{");
        dalService.AppendLine(String.Format("\t\t\tIList<{0}Model> list = new List<{0}Model>();",
          listItem.ClassName));
        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (!reader.IsClosed)");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\twhile (reader.Read())");
        dalService.AppendLine("\t\t\t\t{");

        dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
          this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(listItem.ClassName), listItem.KeyColumn)));

        foreach (ColumnInfo columnInfo in listItem.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }
          if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            continue;
          }
          dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
            this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(listItem.ClassName), columnInfo)));
        }

        dalService.AppendLine();

        dalService.Append(String.Format("\t\t\t\t\t{0}Model item = new {0}Model(",
          listItem.ClassName));

        dalService.Append(String.Format("_{0}",
          ServiceBuilderHelper.Decapitalize(listItem.KeyColumn.CSharpColumn.Name)));

        foreach (ColumnInfo columnInfo in listItem.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }

          if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
          {
            dalService.Append(String.Format(", _{0}",
              ServiceBuilderHelper.Decapitalize(columnInfo.CSharpColumn.Name)));
          }
          else if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            dalService.Append(", null");
          }
        }

        dalService.AppendLine(");");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\t\tlist.Add(item);");

        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\tif (needReaderClose)");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\treader.Close();");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\treturn list;");
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();

        // List Page
        dalService.AppendLine(String.Format("\t\tinternal static ListPage Get{0}ListPage(SqlDataReader reader, ListQuery query)",
          listItem.ClassName));
        dalService.AppendLine("\t\t{");
        dalService.AppendLine("\t\t\tListPage page = new ListPage();");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (!reader.IsClosed)");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\tif (reader.Read())");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\tpage.TotalRowCount = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t\telse");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(\" Sql Exception \");");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\treader.NextResult();");
        dalService.AppendLine("\t\t\t\twhile (reader.Read())");
        dalService.AppendLine("\t\t\t\t{");

        dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
          this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(listItem.ClassName), listItem.KeyColumn)));

        foreach (ColumnInfo columnInfo in listItem.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }
          if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            continue;
          }
          dalService.AppendLine(String.Format("\t\t\t\t\t{0}",
            this.GetFillInstanceConstructorFromDataReader("_" + ServiceBuilderHelper.Decapitalize(listItem.ClassName), columnInfo)));
        }

        dalService.AppendLine();

        dalService.Append(String.Format("\t\t\t\t\t{0}Model row = new {0}Model(",
          listItem.ClassName));

        dalService.Append(String.Format("_{0}",
          ServiceBuilderHelper.Decapitalize(listItem.KeyColumn.CSharpColumn.Name)));

        foreach (ColumnInfo columnInfo in listItem.ColumnList)
        {
          if (columnInfo.IsPrimaryKey)
          {
            continue;
          }

          if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
          {
            dalService.Append(String.Format(", _{0}",
              ServiceBuilderHelper.Decapitalize(columnInfo.CSharpColumn.Name)));
          }
          else if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
          {
            dalService.Append(", null");
          }
        }

        dalService.AppendLine(");");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\t\tpage.AddRow(row);");

        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\treader.Close();");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\treturn page;");
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Closes the class and namespace braces opened by GenerateDalServiceHeader_TG, so it has to be
    /// the last append.
    /// </summary>
    private void GenerateDalServiceFooter_TG(StringBuilder dalService)
    {
      dalService.AppendLine("\t}");
      dalService.AppendLine("}");
    }

    #endregion

    #region Dal Service methods

    /// <summary>
    /// Builds the hand-editable half: the same usings, namespace and partial class header as the
    /// generated half, with an empty body, without AdditionalUsingString and without a constructor.
    /// 2000 is only an initial capacity.
    /// </summary>
    private StringBuilder GenerateEmptyDalText()
    {
      StringBuilder dalService = new StringBuilder(2000);
      dalService.AppendLine("using System;");
      dalService.AppendLine("using System.Text;");
      dalService.AppendLine("using System.Data;");
      dalService.AppendLine("using System.Data.Common;");
      dalService.AppendLine("using System.Data.SqlClient;");
      dalService.AppendLine("using System.Collections.Generic;");
      dalService.AppendLine();
      dalService.AppendLine(String.Format("using {0}.Common.Data;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.Common.Exception;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.Model.{1};", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine(String.Format("using {0}.MsSqlDal.Util;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.IDal;", this.TierModel.Solution));
      dalService.AppendLine(String.Format("using {0}.IDal.{1};", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine(String.Format("using {0}.Common.Util;", this.TierModel.Solution));
      dalService.AppendLine();
      dalService.AppendLine(String.Format("namespace {0}.MsSqlDal.{1}", this.TierModel.Solution, this.TierModel.Namespace));
      dalService.AppendLine("{");
      dalService.AppendLine(String.Format("\tpublic partial class {0}Dal : I{0}Dal", this.ServiceName));
      dalService.AppendLine("\t{");
      dalService.AppendLine();
      dalService.AppendLine("\t}");
      dalService.AppendLine("}");

      return dalService;
    }

    #endregion

    #region Common functions

    /// <summary>
    /// Emits one private const verbatim string per SQL statement for each ItemInfo, under the same
    /// NeedToCreate and DalAccess flags that GenerateInfoDalService_TG checks. The constant names
    /// come from the ServiceBuilderHelper name helpers that the method emitters also call.
    /// </summary>
    private void GenerateInfoDalServiceConstant_TG(StringBuilder dalService)
    {
      foreach (ItemInfo itemInfo in this.TierModel.ItemInfoList)
      {
        #region Select Info
        if (itemInfo.SelectMethod.NeedToCreate && itemInfo.SelectMethod.DalAccess)
        {
          // A non-empty DbViewName takes precedence for the by-key SELECT, so reads can go through
          // a view. Insert, update, delete and the one-column BLOB selects use DbTableName.
          string table = !String.IsNullOrEmpty(itemInfo.DbViewName) ? itemInfo.DbViewName : itemInfo.DbTableName;
          string selectSqlConstant = ServiceBuilderHelper.GetSelectDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          // The column list skips separately loaded BLOBs, so the main row read does not carry
          // them. For example, Id, Name and Photo (separate) give SELECT Id, Name FROM [Orders]
          // WHERE Id = @Id.
          StringBuilder columns = new StringBuilder(500);
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
            {
              // The field value will be loaded it later, on demand.
              continue;
            }

            if (columns.Length > 0)
            {
              columns.Append(", ");
            }
            columns.Append(columnInfo.DbColumn.Name);
          }

          dalService.AppendLine(String.Format("\t\tprivate const string {0} =", selectSqlConstant));
          // The table name is bracketed but column names are not. The name after @ is the
          // capitalized key column name, matching the SqlParameter name the by-key select method
          // creates.
          dalService.AppendLine(String.Format("\t\t\t@\"SELECT {0} FROM [{1}] WHERE {2} = @{3}\";",
            columns.ToString(),
            table,
            itemInfo.KeyColumn.DbColumn.Name,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
          dalService.AppendLine();
        }
        #endregion

        #region Generate methods for selecting BLOB separately
        if (itemInfo.HasBlob)
        {
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (!columnInfo.IsBlob || !columnInfo.CSharpColumn.NeedSeparateLoad)
            {
              continue;
            }

            // One-column SELECT per separately loaded BLOB, for example SELECT Photo FROM [Orders]
            // WHERE Id = @Id, which the matching byte[] getter executes.
            string selectSqlConstant = ServiceBuilderHelper.GetSelectOneColumnDalQueryConstantName(itemInfo.ClassName,
                                                                                                   columnInfo.DbColumn.Name,
                                                                                                   itemInfo.KeyColumn.CSharpColumn.Name);

            dalService.AppendLine(String.Format("\t\tprivate const string {0} =", selectSqlConstant));
            dalService.AppendLine(String.Format("\t\t\t@\"SELECT {0} FROM [{1}] WHERE {2} = @{3}\";",
              columnInfo.DbColumn.Name,
              itemInfo.DbTableName,
              itemInfo.KeyColumn.DbColumn.Name,
              ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
            dalService.AppendLine();
          }
        }
        #endregion

        #region Insert Info
        if (itemInfo.InsertMethod.NeedToCreate && itemInfo.InsertMethod.DalAccess)
        {
          string insertSqlConstant = ServiceBuilderHelper.GetInsertDalQueryConstantName(itemInfo.ClassName);
          // The field and value lists both skip only read-only columns, in the same order. The key
          // is included whenever it is writable, and the nth field pairs with the nth @value.
          string tableFields = this.GetTableFields(itemInfo.ColumnList);
          string tableValues = this.GetTableValues(itemInfo.ColumnList);

          // Special handle for guid keys, which should be generated within the insert.
          // Before it we declare a variable with the same name as the database table key field to 
          // be able to return it with the insert'statement.
          if ((int)MsSqlColumnTypeEnum.UNIQUEIDENTIFIER == itemInfo.KeyColumn.DbColumn.Type.Type)
          {
            // With a generated key, the statement declares the key variable, fills it with
            // NEWID(), inserts through the shared value list and selects it back with @@ERROR. For
            // example, key Id gives DECLARE @Id UNIQUEIDENTIFIER; SET @Id = NEWID(); INSERT INTO
            // [Orders](Id, Name) VALUES (@Id, @Name); SELECT @Id, @@ERROR;.
            if (itemInfo.KeyColumn.NeedToGenerate)
            {
              dalService.AppendLine(String.Format("\t\tprivate const string {0} =", insertSqlConstant));
              dalService.AppendLine(String.Format("\t\t\t@\"DECLARE @{0} UNIQUEIDENTIFIER; SET @{0} = NEWID(); INSERT INTO [{1}]({2}) VALUES ({3}); SELECT @{0}, @@ERROR;\";",
                itemInfo.KeyColumn.DbColumn.Name,
                itemInfo.DbTableName,
                tableFields,
                tableValues));
            }
            else
            {
              dalService.AppendLine(String.Format("\t\tprivate const string {0} =", insertSqlConstant));
              // A caller-supplied guid key arrives as a parameter and is still selected back
              // first, so the emitted insert reads columns 0 and 1 the same way in both guid
              // cases.
              dalService.AppendLine(String.Format("\t\t\t@\"INSERT INTO [{1}]({2}) VALUES ({3}); SELECT @{0}, @@ERROR;\";",
                itemInfo.KeyColumn.DbColumn.Name,
                itemInfo.DbTableName,
                tableFields,
                tableValues));
            }
          }
          else
          {
            dalService.AppendLine(String.Format("\t\tprivate const string {0} =", insertSqlConstant));
            // Non-guid keys are not selected back; only @@ERROR is returned, and it is read as
            // column 0.
            dalService.AppendLine(String.Format("\t\t\t@\"INSERT INTO [{0}]({1}) VALUES ({2}); SELECT @@ERROR;\";",
              itemInfo.DbTableName,
              tableFields,
              tableValues));
          }
          dalService.AppendLine();
        }
        #endregion

        #region Update Info
        if (itemInfo.UpdateMethod.NeedToCreate && itemInfo.UpdateMethod.DalAccess)
        {
          string updateSqlConstant = ServiceBuilderHelper.GetUpdateDalQueryConstantName(itemInfo.ClassName);
          // For example, UPDATE [Orders] SET Id=@Id, Name=@Name, Photo=ISNULL(@Photo,Photo) WHERE
          // Id = @Id; SELECT @@ERROR. The key appears in SET too unless it is read-only.
          string tableFieldValuePairs = this.GetTableFieldValuePairs(itemInfo.ColumnList);

          dalService.AppendLine(String.Format("\t\tprivate const string {0} =", updateSqlConstant));
          dalService.AppendLine(String.Format("\t\t\t@\"UPDATE [{0}] SET {1} WHERE {2} = @{3}; SELECT @@ERROR\";",
            itemInfo.DbTableName,
            tableFieldValuePairs,
            itemInfo.KeyColumn.DbColumn.Name,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
          dalService.AppendLine();
        }
        #endregion

        #region Delete Info
        if (itemInfo.DeleteMethod.NeedToCreate && itemInfo.DeleteMethod.DalAccess)
        {
          string deleteSqlConstant = ServiceBuilderHelper.GetDeleteDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          dalService.AppendLine(String.Format("\t\tprivate const string {0} =", deleteSqlConstant));
          // For example, DELETE FROM [Orders] WHERE Id = @Id; SELECT @@ERROR;, whose single result
          // the emitted delete reads as the error code.
          dalService.AppendLine(String.Format("\t\t\t@\"DELETE FROM [{0}] WHERE {1} = @{2}; SELECT @@ERROR;\";",
            itemInfo.DbTableName,
            itemInfo.KeyColumn.DbColumn.Name,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));

          dalService.AppendLine();
        }
        #endregion
      }
    }

    private void GenerateUdfDalServiceConstant_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in this.TierModel.SelectMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        // The constant name derives only from the method name, so names must be unique across the
        // select, update and delete lists or duplicate constants are emitted.
        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);
        dalService.AppendLine(String.Format("\t\tprivate const string {0} =", CONST_METHOD_SQLQUERY_NAME));
        dalService.AppendLine(String.Format("\t\t\t@\"{0}\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }

      foreach (UdfInfo udfInfo in this.TierModel.UpdateMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);
        dalService.AppendLine(String.Format("\t\tprivate const string {0} =", CONST_METHOD_SQLQUERY_NAME));
        dalService.AppendLine(String.Format("\t\t\t@\"{0}; SELECT @@ERROR;\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }

      foreach (UdfInfo udfInfo in this.TierModel.DeleteMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);
        dalService.AppendLine(String.Format("\t\tprivate const string {0} =", CONST_METHOD_SQLQUERY_NAME));
        dalService.AppendLine(String.Format("\t\t\t@\"{0}; SELECT @@ERROR;\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// For each user-defined select with DalAccess, emits a method in three parts. The signature
    /// depends on ReturnType, the body binds zero, one or several parameters, and the tail maps the
    /// reader to the return value. The constant name built here is also the parameter cache key in
    /// the emitted body.
    /// </summary>
    private void GenerateSelectUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in this.TierModel.SelectMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);
        #region Generate function definition
        if (!String.IsNullOrEmpty(udfInfo.Comment))
        {
          // A non-empty comment is copied as a // line directly above the emitted method.
          dalService.AppendLine(String.Format("\t\t// {0}", udfInfo.Comment));
        }

        // Return type is local type
        if (!CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
        {
          // Non-simple return types: ILIST gives IList<T>, LIST_PAGE adds a ListQuery argument
          // after the session, and ITEM_INFO and LIST_ITEM return {Type}Model. UNDEFINED with an
          // empty Type emits no signature line.
          switch (udfInfo.ReturnType)
          {
            case CSharpTypeEnum.ILIST:
              dalService.AppendLine(String.Format("\t\tpublic IList<{0}> {1}(ISession session{2})",
                CSharpTypeHelper.GetCSharpTypeName(udfInfo.Type),
                udfInfo.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              break;
            case CSharpTypeEnum.LIST_PAGE:
              dalService.AppendLine(String.Format("\t\tpublic ListPage {0}(ISession session, ListQuery query{1})",
                udfInfo.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              break;
            case CSharpTypeEnum.ITEM_INFO:
            case CSharpTypeEnum.LIST_ITEM:
              dalService.AppendLine(String.Format("\t\tpublic {0}Model {1}(ISession session{2})",
                udfInfo.Type,
                udfInfo.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              break;
            case CSharpTypeEnum.UNDEFINED:
              if (!String.IsNullOrEmpty(udfInfo.Type))
              {
                dalService.AppendLine(String.Format("\t\tpublic {0}Model {1}(ISession session{2})",
                  udfInfo.Type,
                  udfInfo.Name,
                  ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              }
              break;
          }
        }
        // simple type
        else
        {
          // Among simple types, ENUM returns the custom type named in Type, other defined types
          // map through CSharpTypeHelper, and UNDEFINED falls back to {Type}Model.
          if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
          {
            dalService.AppendLine(String.Format("\t\tpublic {0} {1}(ISession session{2})",
              udfInfo.Type,
              udfInfo.Name,
              ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
          else if (udfInfo.ReturnType != CSharpTypeEnum.UNDEFINED)
          {
            dalService.AppendLine(String.Format("\t\tpublic {0} {1}(ISession session{2})",
              CSharpTypeHelper.GetCSharpTypeName(udfInfo.ReturnType),
              udfInfo.Name,
              ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
          else
          {
            dalService.AppendLine(String.Format("\t\tpublic {0}Model {1}(ISession session{2})",
                udfInfo.Type,
                udfInfo.Name,
                ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
        }
        #endregion

        #region Function body
        dalService.AppendLine("\t\t{");

        // The column count picks the binding style. Exactly one column uses a single cached
        // SqlParameter, more than one uses a cached array filled in ColumnList order, and none
        // sends no parameters.
        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prm == null)");
          dalService.AppendLine("\t\t\t{");
          // The parameter name and SQL type come from the DB column, while the value comes from
          // the like-named method argument through GetFillParameterFromModel.
          dalService.AppendLine(String.Format("\t\t\t\tprm = new SqlParameter(\"{0}\", SqlDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name),
            MsSqlColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type),
            udfInfo.ColumnList[0].DbColumn.Length));

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          dalService.AppendLine(this.GetFillParameterFromModel(udfInfo.ColumnList[0]));

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            // For paged results the SQL is built at run time by ListQueryHelper from the query,
            // the list item's key column and the stored constant. GetListItemByName must find a
            // ListItem named by Type.
            ListItem listItem = this.TierModel.GetListItemByName(udfInfo.Type);

            dalService.AppendLine(String.Format("\t\t\tstring sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});",
              listItem.KeyColumn.DbColumn.Name,
              ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));

            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery, prm);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          int index = 0;
          dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prms == null)");
          dalService.AppendLine("\t\t\t{");
          // Slot i is declared and later filled from ColumnList[i]; for example, columns From and
          // To give prms[0] and prms[1] in both passes.
          dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(String.Format("\t\t\t\tprms[{0}] = new SqlParameter(\"{1}\", SqlDbType.{2}, {3});",
              index.ToString(),
              ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(columnInfo.DbColumn.Type),
              columnInfo.DbColumn.Length));
            index++;
          }
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          index = 0;
          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(this.GetFillParameterSetFromModel(index, columnInfo));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            ListItem listItem = this.TierModel.GetListItemByName(udfInfo.Type);

            dalService.AppendLine(String.Format("\t\t\tstring sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});",
              listItem.KeyColumn.DbColumn.Name,
              ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));

            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery, prms);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count == 0) // there is no in-params in the query - not recommended.
        {
          // With no columns, the statement runs without parameters and no cache lookup is emitted.
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            ListItem listItem = this.TierModel.GetListItemByName(udfInfo.Type);

            dalService.AppendLine(String.Format("\t\t\tstring sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});",
              listItem.KeyColumn.DbColumn.Name,
              ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));

            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", CONST_METHOD_SQLQUERY_NAME));
          }
        }

        // Fill output parameters.
        if (udfInfo.ReturnType == CSharpTypeEnum.ILIST)
        {
          // GetDeclaredTypeAttributes classifies Type as local or from an included service, and as
          // an item info or a list item. That classification picks the reader helper used for the
          // list.
          ItemAttributes itemAttributes = this.TierModel.GetDeclaredTypeAttributes(udfInfo.Type);
          if (itemAttributes.IsLocal)
          {
            if (itemAttributes.IsItemInfo)
            {
              // ILIST mapping: local item infos use the list helper, local list items use
              // Get{Type}ModelFromDataReader, and local simple types use
              // DalUtil.GetListFromDataReader. Item infos from another service call that service's
              // static helper, prefixed with IncludeServiceName.
              dalService.AppendLine(String.Format("\t\t\treturn Get{0}ModelListFromDataReader(reader, true);", udfInfo.Type));
            }
            else if (itemAttributes.IsListItem)
            {
              dalService.AppendLine(String.Format("\t\t\treturn Get{0}ModelFromDataReader(reader, true);", udfInfo.Type));
            }
            else if (CSharpTypeHelper.IsSimpleType(CSharpTypeHelper.GetCSharpTypeEnum(udfInfo.Type)))
            {
              dalService.AppendLine(String.Format("\t\t\treturn DalUtil.GetListFromDataReader<{0}>(reader, true);", udfInfo.Type));
            }
          }
          else // from another service
          {
            if (itemAttributes.IsItemInfo)
            {
              dalService.AppendLine(String.Format("\t\t\treturn {0}ServiceDal.Get{1}ModelListFromDataReader(reader, true);",
                                                  itemAttributes.IncludeServiceName,
                                                  udfInfo.Type));
            }
          }
        }
        else if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
        {
          // Paged results with rows go to Get{Type}ListPage, which reads the count and row sets.
          // An empty result closes the reader and returns null.
          dalService.AppendLine();
          dalService.AppendLine("\t\t\tif (reader.HasRows)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\treturn Get{0}ListPage(reader, query);", udfInfo.Type));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t\telse");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine("\t\t\t\treturn null;");
          dalService.AppendLine("\t\t\t}");
        }
        else
        {
          // Each branch below opens an if block on reader.Read() or reader.HasRows. The shared
          // tail after them closes that block and adds an else that closes the reader and returns
          // the null value CSharpTypeHelper gives for the return type.
          string value = "reader[0]";
          if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
          {
            dalService.AppendLine();
            dalService.AppendLine("\t\t\tif (reader.Read())");
            dalService.AppendLine("\t\t\t{");
            // Enum results are converted from column 0 through DataConvertHelper.GetEnumValue with
            // the enum's Type, then cast to it.
            dalService.AppendLine(String.Format("\t\t\t\t{0} val = ({0})DataConvertHelper.GetEnumValue(typeof({0}), reader[0]);", udfInfo.Type));
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t\treturn val;");
          }
          else if (CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
          {
            // Simple results map the C# return type to an MS SQL column type so that
            // MsSqlColumnHelper can emit the conversion of reader[0].
            MsSqlColumnTypeEnum type = MsSqlColumnHelper.GetMsSqlColumnTypeEnum(udfInfo.ReturnType);
            dalService.AppendLine();
            dalService.AppendLine("\t\t\tif (reader.Read())");
            dalService.AppendLine("\t\t\t{");
            dalService.AppendLine(String.Format("\t\t\t\t{0} val = {1};", CSharpTypeHelper.GetCSharpTypeName(udfInfo.ReturnType), MsSqlColumnHelper.GetMsSqlValue(udfInfo.ReturnType, udfInfo.Type, type, value)));
            dalService.AppendLine("\t\t\t\treader.Close();");
            dalService.AppendLine("\t\t\t\treturn val;");
          }
          else
          {
            // Model results read one row with the item's single-row helper, either the local one
            // or the one on the including service's DAL class.
            ItemAttributes itemAttributes = this.TierModel.GetDeclaredTypeAttributes(udfInfo.Type);
            if (itemAttributes.IsLocal)
            {
              if (itemAttributes.IsItemInfo)
              {
                dalService.AppendLine();
                dalService.AppendLine("\t\t\tif (reader.HasRows)");
                dalService.AppendLine("\t\t\t{");
                dalService.AppendLine(String.Format("\t\t\t\treturn Get{0}ModelFromDataReader(reader, true);", udfInfo.Type));
              }
              // Don't generated return value for List

            }
            else // from another service
            {
              if (itemAttributes.IsItemInfo)
              {
                dalService.AppendLine();
                dalService.AppendLine("\t\t\tif (reader.HasRows)");
                dalService.AppendLine("\t\t\t{");
                dalService.AppendLine(String.Format("\t\t\t\treturn {0}ServiceDal.Get{1}ModelFromDataReader(reader, true);",
                                                    itemAttributes.IncludeServiceName,
                                                    udfInfo.Type));
              }
            }
          }

          // Closes the block opened by whichever branch above ran, then emits the empty-result
          // path.
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine("\t\t\telse");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine("\t\t\t\treader.Close();");
          dalService.AppendLine(String.Format("\t\t\t\treturn {0};", CSharpTypeHelper.GetCSharpNull(udfInfo.ReturnType, udfInfo.Type)));
          dalService.AppendLine("\t\t\t}");
        }

        dalService.AppendLine("\t\t}");
        dalService.AppendLine();
        #endregion
      }
    }

    private void GenerateUpdateUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in this.TierModel.UpdateMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(String.Format("\t\tpublic void {0}(ISession session{1})",
          udfInfo.Name,
          ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));

        dalService.AppendLine("\t\t{");

        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prm == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprm = new SqlParameter(\"{0}\", SqlDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name),
            MsSqlColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type),
            udfInfo.ColumnList[0].DbColumn.Length));

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          // The value is assigned after the cache block on every call, since a cached parameter
          // still holds the previous call's value.
          dalService.AppendLine(this.GetFillParameterFromModel(udfInfo.ColumnList[0]));

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prm);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          int index = 0;

          dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prms == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(String.Format("\t\t\t\tprms[{0}] = new SqlParameter(\"{1}\", SqlDbType.{2}, {3});",
              index.ToString(),
              ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(columnInfo.DbColumn.Type),
              columnInfo.DbColumn.Length));
            index++;
          }
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          index = 0;
          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(this.GetFillParameterSetFromModel(index, columnInfo));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prms);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count == 0) // there is no in-params in the query - not recommended.
        {
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query));");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", CONST_METHOD_SQLQUERY_NAME));
          }
        }

        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (reader.Read())");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("\t\t\t\treader.Close();");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\tif (error != 0)");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine("\t\t\treader.Close();");
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();
      }
    }

    private void GenerateDeleteUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in this.TierModel.DeleteMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string CONST_METHOD_SQLQUERY_NAME = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(String.Format("\t\tpublic void {0}(ISession session{1})",
          udfInfo.Name,
          ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));

        dalService.AppendLine("\t\t{");

        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(String.Format("\t\t\tSqlParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prm == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprm = new SqlParameter(\"{0}\", SqlDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name),
            MsSqlColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type),
            udfInfo.ColumnList[0].DbColumn.Length));

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameter({0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          dalService.AppendLine(this.GetFillParameterFromModel(udfInfo.ColumnList[0]));

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prm);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          int index = 0;
          dalService.AppendLine(String.Format("\t\t\tSqlParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", CONST_METHOD_SQLQUERY_NAME));

          dalService.AppendLine("\t\t\tif (prms == null)");
          dalService.AppendLine("\t\t\t{");
          dalService.AppendLine(String.Format("\t\t\t\tprms = new SqlParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(String.Format("\t\t\t\tprms[{0}] = new SqlParameter(\"{1}\", SqlDbType.{2}, {3});",
              index.ToString(),
              ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(columnInfo.DbColumn.Type),
              columnInfo.DbColumn.Length));
            index++;
          }
          dalService.AppendLine();

          dalService.AppendLine(String.Format("\t\t\t\tSqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          dalService.AppendLine("\t\t\t}");
          dalService.AppendLine();

          index = 0;
          foreach (ColumnInfo columnInfo in udfInfo.ColumnList)
          {
            dalService.AppendLine(this.GetFillParameterSetFromModel(index, columnInfo));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prms);");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        else if (udfInfo.ColumnList.Count == 0) // there is no in-params in the query - not recommended.
        {
          dalService.AppendLine("\t\t\tSession sqlSession = Session.GetSqlSession(session);");
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query));");
          }
          else
          {
            dalService.AppendLine(String.Format("\t\t\tSqlDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", CONST_METHOD_SQLQUERY_NAME));
          }
        }
        dalService.AppendLine();
        dalService.AppendLine("\t\t\tif (reader.Read())");
        dalService.AppendLine("\t\t\t{");
        dalService.AppendLine("\t\t\t\tint error = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("\t\t\t\treader.Close();");
        dalService.AppendLine();
        dalService.AppendLine("\t\t\t\tif (error != 0)");
        dalService.AppendLine("\t\t\t\t{");
        dalService.AppendLine("\t\t\t\t\tthrow new SqlDalException(String.Concat(\"MS SQL Server error code = \", error.ToString()));");
        dalService.AppendLine("\t\t\t\t}");
        dalService.AppendLine("\t\t\t}");
        dalService.AppendLine("\t\t\treader.Close();");
        dalService.AppendLine("\t\t}");
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Comma-joins the DB names of all non-read-only columns, key included, for the INSERT field
    /// list. For example, Id, Name and CreatedOn (read-only) give Id, Name, and a list of only
    /// read-only columns gives an empty string.
    /// </summary>
    private string GetTableFields(IList<ColumnInfo> columnList)
    {
      StringBuilder fields = new StringBuilder(500);

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly)
        {
          continue;
        }

        if (fields.Length > 0)
        {
          fields.Append(", ");
        }
        fields.Append(columnInfo.DbColumn.Name);
      }

      return fields.ToString();
    }

    private string GetTableValues(IList<ColumnInfo> columnList)
    {
      StringBuilder values = new StringBuilder(500);

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly)
        {
          continue;
        }

        if (values.Length > 0)
        {
          values.Append(", ");
        }
        values.Append("@" + columnInfo.DbColumn.Name);
      }

      return values.ToString();
    }

    /// <summary>
    /// Builds the UPDATE SET list over non-read-only columns, joined by commas. Separately loaded
    /// BLOBs use ISNULL, so a null parameter keeps the stored value. An update from a model whose
    /// BLOB was never loaded and is still null leaves that column unchanged.
    /// </summary>
    private string GetTableFieldValuePairs(IList<ColumnInfo> columnList)
    {
      StringBuilder fieldValuePairs = new StringBuilder(500);

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly)
        {
          continue;
        }

        if (fieldValuePairs.Length > 0)
        {
          fieldValuePairs.Append(", ");
        }

        if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
        {
          fieldValuePairs.Append(String.Format("{0}=@{1}", columnInfo.DbColumn.Name, ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name)));
        }
        else
        {
          // If null then do not update the value
          fieldValuePairs.Append(String.Format("{0}=ISNULL(@{1},{0})", columnInfo.DbColumn.Name, ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name)));
        }
      }

      return fieldValuePairs.ToString();
    }

    /// <summary>
    /// Emits one row.Add{Type} call for a column. It passes the property name and a cast of a
    /// conditional that converts the reader value when it is not DBNull.Value, and otherwise uses
    /// the C# null value from CSharpTypeHelper for the column's type.
    /// </summary>
    private string GetListRowPropertyFromDataReader(ColumnInfo column)
    {
      StringBuilder bodyBuilder = new StringBuilder(200);
      string value = "reader[\"" + column.DbColumn.Name + "\"]";
      bodyBuilder.Append(String.Format(
        "row.Add{0}(\"{1}\", ({2}) (reader[\"{3}\"] != DBNull.Value ? {4} : {5}));",
        ServiceBuilderHelper.Capitalize(CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn)),
        column.CSharpColumn.Name,
        CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn),
        column.DbColumn.Name,
        MsSqlColumnHelper.GetMsSqlValue(column, value),
        CSharpTypeHelper.GetCSharpNull(column.CSharpColumn.Type, column.CSharpColumn.CustomType)
        )
      );
      return bodyBuilder.ToString();
    }

    /// <summary>
    /// Builds one emitted line that declares an ordinal and a typed local, for example int ordName
    /// = reader.GetOrdinal("Name"); then the local _name. The initializer comes from a custom
    /// format string, an enum cast around GetMsSqlValueV2, or GetMsSqlValueV2 alone, given the
    /// value text, local name and ordinal name.
    /// </summary>
    private string GetFillInstanceConstructorFromDataReader(string instance, ColumnInfo column)
    {
      StringBuilder fieldBuilder = new StringBuilder(200);
      string value = "reader[\"" + column.DbColumn.Name + "\"]";
      string field = "_" + ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name);
      string ordinal = "ord" + ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name);

      fieldBuilder.Append("int ");
      fieldBuilder.Append(ordinal);
      fieldBuilder.Append(" = reader.GetOrdinal(\"");
      fieldBuilder.Append(column.DbColumn.Name);
      fieldBuilder.Append("\"); ");

      fieldBuilder.Append(CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn));

      fieldBuilder.Append(" ");
      fieldBuilder.Append(field);
      fieldBuilder.Append(" = ");

      // For nullable columns the local is first set to null and the statement ends. The text
      // appended next then starts a new statement that refers to the local by name.
      if (column.DbColumn.IsNullable)
      {
        fieldBuilder.Append("null; ");
      }

      if (!String.IsNullOrEmpty(column.CSharpColumn.CustomConvertStringFromDb))
      {
        // CustomConvertStringFromDb is a format string whose {0} receives the reader indexer text,
        // for example reader["Name"]; it replaces the default conversion entirely.
        fieldBuilder.Append(String.Format(column.CSharpColumn.CustomConvertStringFromDb, value));
      }
      else
      {
        if (column.CSharpColumn.Type == CSharpTypeEnum.ENUM)
        {
          fieldBuilder.Append(String.Format("({0})", column.CSharpColumn.CustomType));
          fieldBuilder.Append("(");
          fieldBuilder.Append(MsSqlColumnHelper.GetMsSqlValueV2(column, value, field, ordinal));
          fieldBuilder.Append(")");
        }
        else
        {
          fieldBuilder.Append(MsSqlColumnHelper.GetMsSqlValueV2(column, value, field, ordinal));
        }
      }

      fieldBuilder.Append(";");

      return fieldBuilder.ToString();
    }

    /// <summary>
    /// Same shape as the constructor variant, but it assigns to instance.Property instead of
    /// declaring a local; for example, instance _order and column Name give _order.Name.
    /// </summary>
    private string GetFillInstancePropertyFromDataReader(string instance, ColumnInfo column)
    {
      StringBuilder bodyBuilder = new StringBuilder(200);
      string value = "reader[\"" + column.DbColumn.Name + "\"]";
      string field = instance + "." + ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name);
      string ordinal = "ord" + ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name);

      bodyBuilder.Append("int ");
      bodyBuilder.Append(ordinal);
      bodyBuilder.Append(" = reader.GetOrdinal(\"");
      bodyBuilder.Append(column.DbColumn.Name);
      bodyBuilder.Append("\"); ");

      bodyBuilder.Append(field);
      bodyBuilder.Append(" = ");

      if (column.DbColumn.IsNullable)
      {
        bodyBuilder.Append("null; ");
      }

      if (!String.IsNullOrEmpty(column.CSharpColumn.CustomConvertStringFromDb))
      {
        bodyBuilder.Append(String.Format(column.CSharpColumn.CustomConvertStringFromDb, value));
      }
      else
      {
        if (column.CSharpColumn.Type == CSharpTypeEnum.ENUM)
        {
          bodyBuilder.Append(String.Format("({0})", column.CSharpColumn.CustomType));
          bodyBuilder.Append("(");
          bodyBuilder.Append(MsSqlColumnHelper.GetMsSqlValueV2(column, value, field, ordinal));
          bodyBuilder.Append(")");
        }
        else
        {
          bodyBuilder.Append(MsSqlColumnHelper.GetMsSqlValueV2(column, value, field, ordinal));
        }
      }
      bodyBuilder.Append(";");

      return bodyBuilder.ToString();
    }

    /// <summary>
    /// Emits the assignment of one array slot from the model argument named _ plus the
    /// decapitalized class name, the name the Insert and Update signatures give it. For example:
    /// prms[1].Value = DataConvertHelper.GetDbValue(_order.Name);, with , true appended for GZipped
    /// columns. Enum columns use GetDbValue&lt;CustomType&gt;.
    /// </summary>
    private string GetFillParameterSetFromModel(int index, string className, ColumnInfo column)
    {
      if (column.CSharpColumn.Type != CSharpTypeEnum.ENUM)
      {
        string gzip = column.CSharpColumn.IsGZipped ? ", true" : String.Empty;
        return String.Format("\t\t\tprms[{0}].Value = DataConvertHelper.GetDbValue(_{1}.{2}{3});",
          index.ToString(),
          ServiceBuilderHelper.Decapitalize(className),
          ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name),
          gzip);
      }
      else
      {
        return String.Format("\t\t\tprms[{0}].Value = DataConvertHelper.GetDbValue<{1}>(_{2}.{3});",
                           index.ToString(),
                           column.CSharpColumn.CustomType,
                           ServiceBuilderHelper.Decapitalize(className),
                           ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name));
      }
    }

    /// <summary>
    /// Single-parameter counterpart that reads the method argument named by decapitalizing the
    /// column name. It is used by user-defined methods with exactly one column.
    /// </summary>
    private string GetFillParameterFromModel(ColumnInfo column)
    {
      if (column.CSharpColumn.Type != CSharpTypeEnum.ENUM)
      {
        string gzip = column.CSharpColumn.IsGZipped ? ", true" : String.Empty;
        return String.Format("\t\t\tprm.Value = DataConvertHelper.GetDbValue({0}{1});",
          ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name),
          gzip);
      }
      else
      {
        return String.Format("\t\t\tprm.Value = DataConvertHelper.GetDbValue<{0}>({1});",
        column.CSharpColumn.CustomType,
        ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name));
      }
    }

    /// <summary>
    /// Array counterpart for user-defined methods that fills slot index from the like-named method
    /// argument rather than from a model property.
    /// </summary>
    private string GetFillParameterSetFromModel(int index, ColumnInfo column)
    {
      if (column.CSharpColumn.Type != CSharpTypeEnum.ENUM)
      {
        string gzip = column.CSharpColumn.IsGZipped ? ", true" : String.Empty;
        return String.Format("\t\t\tprms[{0}].Value = DataConvertHelper.GetDbValue({1}{2});",
          index.ToString(),
          ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name),
          gzip);
      }
      else
      {
        return String.Format("\t\t\tprms[{0}].Value = DataConvertHelper.GetDbValue<{1}>({2});",
          index.ToString(),
          column.CSharpColumn.CustomType,
          ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name));
      }
    }

    /// <summary>
    /// Emits the assignment to a single parameter variable; for example, column Id with Length 4
    /// gives prm = new SqlParameter("Id", SqlDbType.&lt;type&gt;, 4);, where &lt;type&gt; comes
    /// from MsSqlColumnHelper.
    /// </summary>
    private string GetDeclareSingleParameterFromModel(string param, ColumnInfo column)
    {
      // Don't set the parameter size for blobs
      if (column.DbColumn.Length < Int32.MaxValue)
      {
        return String.Format("\t\t\t\t{0} = new SqlParameter(\"{1}\", SqlDbType.{2}, {3});",
              param,
              ServiceBuilderHelper.Capitalize(column.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(column.DbColumn.Type),
              column.DbColumn.Length);
      }
      else
      {
        return String.Format("\t\t\t\t{0} = new SqlParameter(\"{1}\", SqlDbType.{2});",
              param,
              ServiceBuilderHelper.Capitalize(column.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(column.DbColumn.Type));
      }
    }

    /// <summary>
    /// Array form used by Insert and Update. It writes into slot index, so slot order is set by the
    /// caller's index sequence.
    /// </summary>
    private string GetDeclareMultipleParameterFromModel(string param, ColumnInfo column, int index)
    {
      // Don't set the parameter size for blobs
      if (column.DbColumn.Length < Int32.MaxValue)
      {
        return String.Format("\t\t\t\t{0}[{1}] = new SqlParameter(\"{2}\", SqlDbType.{3}, {4});",
              param,
              index.ToString(),
              ServiceBuilderHelper.Capitalize(column.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(column.DbColumn.Type),
              column.DbColumn.Length);
      }
      else
      {
        return String.Format("\t\t\t\t{0}[{1}] = new SqlParameter(\"{2}\", SqlDbType.{3});",
              param,
              index.ToString(),
              ServiceBuilderHelper.Capitalize(column.DbColumn.Name),
              MsSqlColumnHelper.GetSqlDbTypeString(column.DbColumn.Type));
      }      
    }

    #endregion

  }
}
