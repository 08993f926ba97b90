/*
 * Builds the C# source of a Microsoft Access data-access class for one service and writes it as
 * two partial-class files. Generate first writes a stub file only when it is missing, so code a
 * developer adds there survives, then rebuilds the generated half in one StringBuilder and
 * overwrites it on every run. The generated half is written in a fixed order: header, SQL
 * constants, entity methods and reader-mapping helpers, user-defined select, update and delete
 * methods, then the footer. Every writer reads the same TierModel and the service name derived
 * from it. The method writers refer to the SQL constants by names from ServiceBuilderHelper, so
 * the constant writers and method writers must build those names from the same inputs under the
 * same conditions.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using TierGenerator.Common.Util.MsAccess;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Model;

namespace TierGenerator.Common.Util.MsAccess.ObjectGenerate
{
  /// <summary>
  /// Each instance serves one TierModel. The name is worked out once in the constructor, and each
  /// call to Generate rebuilds both output files from the model's current contents.
  /// </summary>
  internal class DalBuilder
  {
    /// <summary>
    /// The model whose item, list-item, include and user-defined method lists decide every member
    /// that is emitted. It is set once in the constructor and is only read after that.
    /// </summary>
    TierModel tierModel;
    /// <summary>
    /// The stem of the generated class name. It becomes "{stem}Dal" for the class, "I{stem}Dal" for
    /// its interface, and the start of both output file names.
    /// </summary>
    string serviceName;

    public DalBuilder(TierModel tierModel)
    {
      this.tierModel = tierModel;
      // The name is computed here, once. If TierModel.ServiceName changes after construction, the
      // generated code still uses the old value.
      serviceName = ServiceBuilderHelper.GetServiceNameByNamespace(tierModel.ServiceName);
    }

    public TierModel TierModel
    {
      get
      {
        return tierModel;
      }
    }

    public string ServiceName
    {
      get
      {
        return serviceName;
      }
    }

    /// <summary>
    /// The stub is written before the generated file. The stub is left alone if it already exists,
    /// while the ".ntg.cs" file is replaced on every call.
    /// </summary>
    public void Generate()
    {
      GenerateDalService();
      GenerateDalService_TG();
    }

    /// <summary>
    /// Creates the .cs source file if it doesn't exist yet. Then the developer can add any custom code and methods.
    /// </summary>
    void GenerateDalService()
    {
      // The path is the namespace folder under Settings.DalPath plus "{ServiceName}Dal.cs". For
      // example, a ServiceName of "Order" gives "OrderDal.cs" in that folder.
      string filename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.DalPath, TierModel.Namespace) + ServiceName + "Dal.cs";

      // An existing stub is never overwritten, so hand-written members in it are kept across
      // regenerations.
      if (File.Exists(filename))
      {
        return;
      }

      StringBuilder dalService = GenerateEmptyDalText();
      ServiceBuilderHelper.SaveToFile(filename, dalService.ToString());
    }

    void GenerateDalService_TG()
    {
      // 4000 is only the starting capacity. The builder grows as needed for large models.
      StringBuilder dalService = new StringBuilder(4000);

      // The order of these calls matters. The header opens the namespace and class braces and the
      // footer closes them, so everything appended between them ends up inside the class body.
      GenerateDalServiceHeader_TG(dalService);
      GenerateDalServiceConstant_TG(dalService);
      GenerateInfoDalService_TG(dalService);
      GenerateSelectUdfDalService_TG(dalService);
      GenerateUpdateUdfDalService_TG(dalService);
      GenerateDeleteUdfDalService_TG(dalService);
      GenerateDalServiceFooter_TG(dalService);

      // The ".ntg.cs" suffix keeps this file apart from the stub's "Dal.cs". This file is saved
      // every time, with no existence check.
      string filename = ServiceBuilderHelper.MakeNamespaceFolder(TierModel.Settings.DalPath, TierModel.Namespace) + ServiceName + "Dal.ntg.cs";
      ServiceBuilderHelper.SaveToFile(filename, dalService.ToString());
    }

    void GenerateDalServiceHeader_TG(StringBuilder dalService)
    {
      // These usings include System.Data.OleDb because every emitted data method uses
      // OleDbParameter and OleDbDataReader.
      dalService.AppendLine("using System;");
      dalService.AppendLine("using System.Text;");
      dalService.AppendLine("using System.Data;");
      dalService.AppendLine("using System.Data.Common;");
      dalService.AppendLine("using System.Data.OleDb;");
      dalService.AppendLine("using System.Collections.Generic;");
      dalService.AppendLine();
      // Each "{0}" is filled with TierModel.Solution. For example, a solution "Shop" gives "using
      // Shop.Common.Data;".
      dalService.AppendLine(string.Format("using {0}.Common.Data;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.Common.Exception;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.Model.{1};", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine(string.Format("using {0}.MsAccess.Util;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.IDal;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.IDal.{1};", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine(string.Format("using {0}.Common.Util;", TierModel.Solution));

      // AdditionalUsingString is added only when DeclarationList has entries. It is written with
      // Append rather than AppendLine, so any line breaks must come from the string itself.
      if (TierModel.DeclarationList.Count > 0)
      {
        dalService.Append(TierModel.AdditionalUsingString);
      }

      dalService.AppendLine();
      // The namespace follows the pattern Solution.MsAccessDal.Namespace. For example, Solution
      // "Shop" and Namespace "Sales" give "Shop.MsAccessDal.Sales". The stub text uses the same
      // pattern so the two partial halves join into one class.
      dalService.AppendLine(string.Format("namespace {0}.MsAccessDal.{1}", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine("{");
      dalService.AppendLine(string.Format("  public partial class {0}Dal : I{0}Dal", ServiceName));
      dalService.AppendLine("  {");
      dalService.AppendLine();
      // The generated half declares the class's parameterless constructor. A second declaration of
      // it in the stub would not compile, because both halves are the same class.
      dalService.AppendLine(string.Format("    public {0}Dal()", ServiceName));
      dalService.AppendLine("    {");
      dalService.AppendLine("    }");
      dalService.AppendLine();
    }

    /// <summary>
    /// All SQL text is emitted as private static readonly fields inside one #region. Entity
    /// constants come first, then the constants for user-defined methods.
    /// </summary>
    void GenerateDalServiceConstant_TG(StringBuilder dalService)
    {
      dalService.AppendLine("    #region Sql queries constants");
      dalService.AppendLine();

      // The constants must be emitted under the same conditions as the methods that use them, or
      // an emitted method would refer to a field that does not exist.
      GenerateInfoDalServiceConstant_TG(dalService);
      GenerateUdfDalServiceConstant_TG(dalService);

      dalService.AppendLine("    #endregion");
      dalService.AppendLine();
    }

    /// <summary>
    /// For each ItemInfo, emits a select-by-key method, one loader per separately loaded blob,
    /// delete, insert and update, each only when enabled. It then always emits a single-row and a
    /// list mapping helper. After that, each ListItem gets a list mapper and a paging builder. The
    /// user-defined methods later call these helpers by name.
    /// </summary>
    void GenerateInfoDalService_TG(StringBuilder dalService)
    {
      foreach (ItemInfo itemInfo in TierModel.ItemInfoList)
      {
        // The method is emitted only when both NeedToCreate and DalAccess are true.
        // GenerateInfoDalServiceConstant_TG uses the same test to emit the matching SELECT
        // constant.
        if (itemInfo.SelectMethod.NeedToCreate &&
          itemInfo.SelectMethod.DalAccess)
        {
          // queryName is the identifier of the generated constant, not SQL text. The emitted code
          // uses it both as the cache key and as the command text.
          string queryName = ServiceBuilderHelper.GetSelectDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          dalService.AppendLine(string.Format("    public {0}Model Get{0}By{1}(ISession session, {2} {3})",
            itemInfo.ClassName, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name), CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn), ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine("    {");
          // The emitted code looks up a cached parameter by query constant. On a miss it creates
          // the parameter, named after the capitalized database key column with the mapped OleDb
          // type and column length, and caches it. Later calls reuse the same object and only set
          // its Value.
          dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
          dalService.AppendLine("      if (prm == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type), itemInfo.KeyColumn.DbColumn.Length));
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          dalService.AppendLine(string.Format("      prm.Value = {0};", ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine();
          // The caller's ISession is turned into a Session by Session.GetSqlSession before the
          // query runs. Every emitted data method follows this pattern.
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");
          dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", queryName));
          dalService.AppendLine();
          // HasRows decides between found and not found. On a match the mapper is called with
          // needReaderClose set to true, so the mapper closes the reader. With no rows, the reader
          // is closed here and null is returned.
          dalService.AppendLine("      if (reader.HasRows)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        return Get{0}ModelFromDataReader(reader, true);", ServiceBuilderHelper.Capitalize(itemInfo.ClassName)));
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine("        return null;");
          dalService.AppendLine("      }");
          dalService.AppendLine("    }");
          dalService.AppendLine();
        }

        // Blob columns marked NeedSeparateLoad are left out of the mapping helpers and the item
        // SELECT list. Each one gets its own method that returns only that column's bytes, looked
        // up by key.
        if (itemInfo.HasBlob)
        {
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
            {
              // The constant name is built from the class name, the database column name and the
              // key name. The constant writer uses the same call, so the two names match.
              string queryName = ServiceBuilderHelper.GetSelectOneColumnDalQueryConstantName(itemInfo.ClassName, columnInfo.DbColumn.Name, itemInfo.KeyColumn.CSharpColumn.Name);

              dalService.AppendLine(string.Format("    public byte[] Get{0}{1}By{2}(ISession session, {3} {4})",
                itemInfo.ClassName, columnInfo.CSharpColumn.Name, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name),
                CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn), ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
              dalService.AppendLine("    {");
              dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
              dalService.AppendLine("      if (prm == null)");
              dalService.AppendLine("      {");
              dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
                ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type), itemInfo.KeyColumn.DbColumn.Length));
              dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
              dalService.AppendLine("      }");
              dalService.AppendLine();
              dalService.AppendLine(string.Format("      prm.Value = {0};", ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
              dalService.AppendLine();
              dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");
              dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", queryName));
              dalService.AppendLine();
              dalService.AppendLine("      if (reader.HasRows)");
              dalService.AppendLine("      {");
              // The emitted code reads only the first row. The value is taken by database column
              // name, not by position.
              dalService.AppendLine("        reader.Read();");
              // The ", true" argument is added only for gzipped columns. For example, a gzipped
              // column "Photo" gives "DataConvertHelper.GetBinaryValue(reader["Photo"], true)".
              // Otherwise the column value is passed alone.
              dalService.AppendLine(string.Format("        byte[] value = DataConvertHelper.GetBinaryValue(reader[\"{0}\"]{1});", columnInfo.DbColumn.Name, columnInfo.CSharpColumn.IsGZipped ? ", true" : ""));
              dalService.AppendLine("        reader.Close();");
              dalService.AppendLine("        return value;");
              dalService.AppendLine("      }");
              dalService.AppendLine("      else");
              dalService.AppendLine("      {");
              dalService.AppendLine("        reader.Close();");
              dalService.AppendLine("        return null;");
              dalService.AppendLine("      }");
              dalService.AppendLine("    }");
              dalService.AppendLine();
            }
          }
        }

        // Delete-by-key gets the same single cached parameter as the select. Its query ends with a
        // SELECT that returns an error code, and the method checks that code.
        if (itemInfo.DeleteMethod.NeedToCreate && 
          itemInfo.DeleteMethod.DalAccess)
        {
          string queryName = ServiceBuilderHelper.GetDeleteDalQueryConstantName(
            itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          dalService.AppendLine(string.Format("    public void Delete{0}By{1}(ISession session, {2} {3})",
            itemInfo.ClassName, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.CSharpColumn.Name), 
            CSharpTypeHelper.GetCSharpTypeName(itemInfo.KeyColumn.CSharpColumn), 
            ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine("    {");
          dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
          dalService.AppendLine("      if (prm == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name), 
            MsAccessColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type), 
            itemInfo.KeyColumn.DbColumn.Length));
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          dalService.AppendLine(string.Format("      prm.Value = {0};", 
            ServiceBuilderHelper.Decapitalize(itemInfo.KeyColumn.CSharpColumn.Name)));
          dalService.AppendLine();
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", 
            queryName));
          dalService.AppendLine();
          // The emitted code treats the first column of the first row as an int error code. Any
          // value other than zero throws SqlDalException. If no row comes back, the reader is just
          // closed and the method returns normally.
          dalService.AppendLine("      if (reader.Read())");
          dalService.AppendLine("      {");
          dalService.AppendLine("        int error = DataConvertHelper.GetInt32Value(reader[0]);");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine();
          dalService.AppendLine("        if (error != 0)");
          dalService.AppendLine("        {");
          dalService.AppendLine("          throw new SqlDalException(\"MS SQL Server error code = \" + error.ToString());");
          dalService.AppendLine("        }");
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine("      }");
          dalService.AppendLine("    }");
          dalService.AppendLine();
        }

        // Insert takes the key first, then every column that is neither primary key nor read-only,
        // in ColumnList order. It then fills those slots from the model argument in the same
        // order.
        if (itemInfo.InsertMethod.NeedToCreate && 
          itemInfo.InsertMethod.DalAccess)
        {
          int index = 0;
          string queryName = ServiceBuilderHelper.GetInsertDalQueryConstantName(
            itemInfo.ClassName);

          // The model argument is named "_" plus the decapitalized class name, for example
          // "_customer". GetFillParameterSetFromModel builds that same variable name, so the two
          // must stay in step.
          dalService.AppendLine(string.Format("    public void Insert{0}(ISession session, {0}Model _{1})", 
            itemInfo.ClassName, ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
          dalService.AppendLine("    {");
          dalService.AppendLine(string.Format("      OleDbParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", queryName));
          dalService.AppendLine("      if (prms == null)");
          dalService.AppendLine("      {");

          // The array is sized by UpdatableColumnsCount. The length is emitted as a number, so it
          // is fixed when the code is generated.
          dalService.AppendLine(string.Format("        prms = new OleDbParameter[{0}];", itemInfo.UpdatableColumnsCount.ToString()));
          // The key always takes slot 0 of the insert parameter array.
          dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});", 
            index.ToString(), ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name), 
            MsAccessColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type), 
            itemInfo.KeyColumn.DbColumn.Length));
          index++;

          foreach (ColumnInfo column in itemInfo.ColumnList)
          {
            // Primary-key columns are skipped here because the key was already added at slot 0.
            // Read-only columns are skipped because the statement does not write them.
            if (!column.IsPrimaryKey && !column.IsReadOnly)
            {
              dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});", 
                index.ToString(), ServiceBuilderHelper.Capitalize(column.DbColumn.Name), 
                MsAccessColumnHelper.GetSqlDbTypeString(column.DbColumn.Type), column.DbColumn.Length));
              index++;
            }
          }

          dalService.AppendLine();
          // The whole array is cached under the query constant. On later calls the cache hit skips
          // construction, and only the Value assignments below run.
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();

          // For example, key Id with columns Name and Email gives prms[0] for Id, prms[1] for Name
          // and prms[2] for Email. The fill lines then assign _customer.Id, _customer.Name and
          // _customer.Email to those slots.
          index = 0;

          dalService.AppendLine(GetFillParameterSetFromModel(index, itemInfo.ClassName, itemInfo.KeyColumn));
          index++;

          foreach (ColumnInfo column in itemInfo.ColumnList)
          {
            if (!column.IsPrimaryKey && !column.IsReadOnly)
            {
              dalService.AppendLine(GetFillParameterSetFromModel(index, itemInfo.ClassName, column));
              index++;
            }
          }

          dalService.AppendLine();
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");
          // The statement runs through ExecuteReader, not a non-query call, because the emitted
          // SQL ends with a SELECT whose single value is checked as an error code.
          dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", queryName));
          dalService.AppendLine();
          dalService.AppendLine("      if (reader.Read())");
          dalService.AppendLine("      {");
          dalService.AppendLine("        int error = DataConvertHelper.GetInt32Value(reader[0]);");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine();
          dalService.AppendLine("        if (error != 0)");
          dalService.AppendLine("        {");
          dalService.AppendLine("          throw new SqlDalException(\"MS SQL Server error code = \" + error.ToString());");
          dalService.AppendLine("        }");
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine("      }");
          dalService.AppendLine("    }");
          dalService.AppendLine();
        }

        // Update puts the non-key updatable columns first and the key last. This order matches the
        // SET list followed by the WHERE clause in the constant built by GetTableFieldValuePairs.
        if (itemInfo.UpdateMethod.NeedToCreate && 
          itemInfo.UpdateMethod.DalAccess)
        {
          int index = 0;
          string queryName = ServiceBuilderHelper.GetUpdateDalQueryConstantName(itemInfo.ClassName);

          dalService.AppendLine(string.Format("    public void Update{0}(ISession session, {0}Model _{1})", itemInfo.ClassName, ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
          dalService.AppendLine("    {");
          dalService.AppendLine(string.Format("      OleDbParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", queryName));
          dalService.AppendLine("      if (prms == null)");
          dalService.AppendLine("      {");
          // The array length comes from UpdatableColumnsCount, the same value the insert method
          // uses.
          dalService.AppendLine(string.Format("        prms = new OleDbParameter[{0}];", itemInfo.UpdatableColumnsCount.ToString()));

          foreach (ColumnInfo column in itemInfo.ColumnList)
          {
            if (!column.IsPrimaryKey && !column.IsReadOnly)
            {
              dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});",
                index.ToString(), ServiceBuilderHelper.Capitalize(column.DbColumn.Name),
                MsAccessColumnHelper.GetSqlDbTypeString(column.DbColumn.Type), column.DbColumn.Length));
              index++;
            }
          }

          // OleDb binds by position: the key comes last, as in the WHERE clause
          dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});", 
            index.ToString(), ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name), 
            MsAccessColumnHelper.GetSqlDbTypeString(itemInfo.KeyColumn.DbColumn.Type), 
            itemInfo.KeyColumn.DbColumn.Length));

          dalService.AppendLine();
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();

          // The fill order matches the creation order. The updatable columns take slots 0 to n-1
          // in ColumnList order, and the key takes slot n.
          index = 0;

          foreach (ColumnInfo column in itemInfo.ColumnList)
          {
            if (!column.IsPrimaryKey && !column.IsReadOnly)
            {
              dalService.AppendLine(GetFillParameterSetFromModel(index, itemInfo.ClassName, column));
              index++;
            }
          }
          // After the loop, index equals the number of updatable non-key columns. For example,
          // with Name and Email the key value goes into prms[2].
          dalService.AppendLine(GetFillParameterSetFromModel(index, itemInfo.ClassName, itemInfo.KeyColumn));

          dalService.AppendLine();
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");
          dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", queryName));
          dalService.AppendLine();
          dalService.AppendLine("      if (reader.Read())");
          dalService.AppendLine("      {");
          dalService.AppendLine("        int error = DataConvertHelper.GetInt32Value(reader[0]);");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine();
          dalService.AppendLine("        if (error != 0)");
          dalService.AppendLine("        {");
          dalService.AppendLine("          throw new SqlDalException(\"MS SQL Server error code = \" + error.ToString());");
          dalService.AppendLine("        }");
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine("      }");
          dalService.AppendLine("    }");
          dalService.AppendLine();
        }

        // The single-row mapper always creates a model. If the reader is open, it calls Read once
        // and copies the key and other columns into the model. It does not check what Read
        // returns, so callers test HasRows before calling it.
        dalService.AppendLine(string.Format("    internal static {0}Model Get{0}ModelFromDataReader(OleDbDataReader reader, bool needReaderClose)",
          itemInfo.ClassName));
        dalService.AppendLine("    {");
        dalService.AppendLine(string.Format("      {0}Model _{1} = new {0}Model();",
          itemInfo.ClassName, ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        dalService.AppendLine();
        // A closed reader gives back an empty model rather than null.
        dalService.AppendLine("      if (!reader.IsClosed)");
        dalService.AppendLine("      {");
        dalService.AppendLine("        reader.Read();");
        dalService.AppendLine();
        // The key property is assigned first. The other columns follow in ColumnList order.
        dalService.AppendLine(string.Format("        {0}", GetFillInstancePropertyFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), itemInfo.KeyColumn)));

        foreach (ColumnInfo column in itemInfo.ColumnList)
        {
          // A column is mapped when it is not the primary key and is either not a blob or a blob
          // without NeedSeparateLoad. Unlike insert and update, read-only columns are included
          // here.
          if (!column.IsPrimaryKey && (!column.IsBlob || (column.IsBlob && !column.CSharpColumn.NeedSeparateLoad)))
          {
            dalService.AppendLine(string.Format("        {0}", GetFillInstancePropertyFromDataReader("_" + ServiceBuilderHelper.Decapitalize(itemInfo.ClassName), column)));
          }
        }
        dalService.AppendLine();
        // needReaderClose lets a caller keep the reader open after mapping. Every call emitted by
        // this class passes true.
        dalService.AppendLine("        if (needReaderClose)");
        dalService.AppendLine("        {");
        dalService.AppendLine("          reader.Close();");
        dalService.AppendLine("        }");
        dalService.AppendLine("      }");
        dalService.AppendLine();
        dalService.AppendLine(string.Format("      return _{0};", ServiceBuilderHelper.Decapitalize(itemInfo.ClassName)));
        dalService.AppendLine("    }");
        dalService.AppendLine();
        // The list mapper creates one model for each row until Read returns false, using the same
        // column filter as the single-row mapper. An empty result gives an empty list, not null.
        dalService.AppendLine(string.Format("    internal static IList<{0}Model> Get{0}ModelListFromDataReader(OleDbDataReader reader, bool needReaderClose)",
          itemInfo.ClassName));
        dalService.AppendLine("    {");
        dalService.AppendLine(string.Format("      IList<{0}Model> list = new List<{0}Model>();", itemInfo.ClassName));
        dalService.AppendLine();
        dalService.AppendLine("      if (!reader.IsClosed)");
        dalService.AppendLine("      {");
        dalService.AppendLine("        while (reader.Read())");
        dalService.AppendLine("        {");
        dalService.AppendLine(string.Format("          {0}Model item = new {0}Model();", itemInfo.ClassName));
        dalService.AppendLine();
        dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("item", itemInfo.KeyColumn)));

        foreach (ColumnInfo column in itemInfo.ColumnList)
        {
          if (!column.IsPrimaryKey && (!column.IsBlob || (column.IsBlob && !column.CSharpColumn.NeedSeparateLoad)))
          {
            dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("item", column)));
          }
        }

        dalService.AppendLine();
        dalService.AppendLine("          list.Add(item);");
        dalService.AppendLine("        }");
        dalService.AppendLine();
        dalService.AppendLine("        if (needReaderClose)");
        dalService.AppendLine("        {");
        dalService.AppendLine("          reader.Close();");
        dalService.AppendLine("        }");
        dalService.AppendLine("      }");
        dalService.AppendLine();
        dalService.AppendLine("      return list;");
        dalService.AppendLine("    }");
        dalService.AppendLine();
      }

      // Each ListItem gets a mapper named Get{Class}ModelFromDataReader that returns IList, not a
      // single model. The ILIST branch of the select writer relies on this when the return type is
      // a list item.
      foreach (ListItem listItem in TierModel.ListItemList)
      {
        dalService.AppendLine(string.Format("    internal static IList<{0}Model> Get{0}ModelFromDataReader(OleDbDataReader reader, bool needReaderClose)",
          listItem.ClassName));
        dalService.AppendLine("    {");
        dalService.AppendLine(string.Format("      IList<{0}Model> list = new List<{0}Model>();", listItem.ClassName));
        dalService.AppendLine();
        dalService.AppendLine("      if (!reader.IsClosed)");
        dalService.AppendLine("      {");
        dalService.AppendLine("        while (reader.Read())");
        dalService.AppendLine("        {");
        dalService.AppendLine(string.Format("          {0}Model item = new {0}Model();", listItem.ClassName));
        dalService.AppendLine();
        dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("item", listItem.KeyColumn)));

        foreach (ColumnInfo column in listItem.ColumnList)
        {
          if (!column.IsPrimaryKey && (!column.IsBlob || (column.IsBlob && !column.CSharpColumn.NeedSeparateLoad)))
          {
            dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("item", column)));
          }
        }

        dalService.AppendLine();
        dalService.AppendLine("          list.Add(item);");
        dalService.AppendLine("        }");
        dalService.AppendLine();
        dalService.AppendLine("        if (needReaderClose)");
        dalService.AppendLine("        {");
        dalService.AppendLine("          reader.Close();");
        dalService.AppendLine("        }");
        dalService.AppendLine("      }");
        dalService.AppendLine();
        dalService.AppendLine("      return list;");
        dalService.AppendLine("    }");
        dalService.AppendLine();

        // The page builder expects two result sets. The first holds the total row count in column
        // 0 of its first row. The second holds the page rows, which go to page.AddRow.
        dalService.AppendLine(string.Format("    internal static ListPage Get{0}ListPage(OleDbDataReader reader, ListQuery query)", listItem.ClassName));
        dalService.AppendLine("    {");
        dalService.AppendLine("      ListPage page = new ListPage();");
        dalService.AppendLine();
        dalService.AppendLine("      if (!reader.IsClosed)");
        dalService.AppendLine("      {");
        // If the first result set has no row, the emitted code throws SqlDalException before it
        // reads any page rows.
        dalService.AppendLine("        if (reader.Read())");
        dalService.AppendLine("        {");
        // For example, if the first result set holds 42, TotalRowCount becomes 42, however many
        // rows the second set contains.
        dalService.AppendLine("          page.TotalRowCount = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("        }");
        dalService.AppendLine("        else");
        dalService.AppendLine("        {");
        dalService.AppendLine("          throw new SqlDalException(\" Sql Exception \");");
        dalService.AppendLine("        }");
        dalService.AppendLine();
        // NextResult moves to the rows result set. The loop then maps each row with the same
        // column filter as the other mappers.
        dalService.AppendLine("        reader.NextResult();");
        dalService.AppendLine("        while (reader.Read())");
        dalService.AppendLine("        {");
        dalService.AppendLine(string.Format("          {0}Model row = new {0}Model();", listItem.ClassName));
        dalService.AppendLine();
        dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("row", listItem.KeyColumn)));

        foreach (ColumnInfo column in listItem.ColumnList)
        {
          if (!column.IsPrimaryKey && (!column.IsBlob || (column.IsBlob && !column.CSharpColumn.NeedSeparateLoad)))
          {
            dalService.AppendLine(string.Format("          {0}", GetFillInstancePropertyFromDataReader("row", column)));
          }
        }

        dalService.AppendLine();
        dalService.AppendLine("          page.AddRow(row);");
        dalService.AppendLine("        }");
        dalService.AppendLine();
        // The reader is closed here in every case, because this builder has no needReaderClose
        // argument.
        dalService.AppendLine("        reader.Close();");
        dalService.AppendLine("      }");
        dalService.AppendLine();
        dalService.AppendLine("      return page;");
        dalService.AppendLine("    }");
        dalService.AppendLine();
      }
    }

    void GenerateDalServiceFooter_TG(StringBuilder dalService)
    {
      // These close the class and namespace opened by GenerateDalServiceHeader_TG, so nothing may
      // be appended after this method runs.
      dalService.AppendLine("  }");
      dalService.AppendLine("}");
    }

    /// <summary>
    /// Generates the dal text for a .cs source file.
    /// </summary>
    /// <returns>Returns the generated dal text</returns>
    StringBuilder GenerateEmptyDalText()
    {
      // The stub uses the same namespace, partial class and interface as the generated header,
      // with an empty body. Its usings import System.Data.SqlClient rather than System.Data.OleDb,
      // so OleDb types used in hand-written code need their own using.
      StringBuilder dalService = new StringBuilder(4000);

      dalService.AppendLine("using System;");
      dalService.AppendLine("using System.Text;");
      dalService.AppendLine("using System.Data;");
      dalService.AppendLine("using System.Data.Common;");
      dalService.AppendLine("using System.Data.SqlClient;");
      dalService.AppendLine("using System.Collections.Generic;");
      dalService.AppendLine();
      dalService.AppendLine(string.Format("using {0}.Common.Data;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.Common.Exception;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.Model.{1};", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine(string.Format("using {0}.MsAccess.Util;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.IDal;", TierModel.Solution));
      dalService.AppendLine(string.Format("using {0}.IDal.{1};", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine(string.Format("using {0}.Common.Util;", TierModel.Solution));
      dalService.AppendLine();

      dalService.AppendLine(string.Format("namespace {0}.MsAccessDal.{1}", TierModel.Solution, TierModel.Namespace));
      dalService.AppendLine("{");
      dalService.AppendLine(string.Format("  public partial class {0}Dal : I{0}Dal", ServiceName));
      dalService.AppendLine("  {");
      dalService.AppendLine();
      dalService.AppendLine("  }");
      dalService.AppendLine("}");

      return dalService;
    }

    /// <summary>
    /// Emits a SQL constant for each enabled entity method, with the same names and conditions as
    /// GenerateInfoDalService_TG. The order here is select, blob loaders, insert, update, delete.
    /// The order does not matter because they are all static fields.
    /// </summary>
    void GenerateInfoDalServiceConstant_TG(StringBuilder dalService)
    {
      foreach (ItemInfo itemInfo in TierModel.ItemInfoList)
      {
        if (itemInfo.SelectMethod.NeedToCreate &&
          itemInfo.SelectMethod.DalAccess)
        {
          string tableOrView = !string.IsNullOrEmpty(itemInfo.DbViewName) ? itemInfo.DbViewName : itemInfo.DbTableName;
          string queryName = ServiceBuilderHelper.GetSelectDalQueryConstantName(itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);
          StringBuilder tableFields = new StringBuilder(200);

          foreach (ColumnInfo column in itemInfo.ColumnList)
          {
            // The effect is that every column is listed unless it is a blob with NeedSeparateLoad.
            // This is the same set the mapping helpers read by name.
            if (!column.IsBlob || (column.IsBlob && !column.IsBlob || (column.IsBlob && !column.CSharpColumn.NeedSeparateLoad)))
            {
              // A comma goes in before every field except the first. For example, Id and Name give
              // "Id, Name".
              if (tableFields.Length > 0)
              {
                tableFields.Append(", ");
              }

              tableFields.Append(column.DbColumn.Name);
            }
          }

          dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
          // For example, "SELECT Id, Name FROM Customer WHERE Id = @Id". The placeholder uses the
          // capitalized key column name, which is also the name given to the emitted
          // OleDbParameter.
          dalService.AppendLine(string.Format("      @\"SELECT {0} FROM {1} WHERE {2} = @{3}\";", tableFields.ToString(), tableOrView, itemInfo.KeyColumn.DbColumn.Name, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
          dalService.AppendLine();
        }

        if (itemInfo.HasBlob)
        {
          foreach (ColumnInfo columnInfo in itemInfo.ColumnList)
          {
            if (columnInfo.IsBlob && columnInfo.CSharpColumn.NeedSeparateLoad)
            {
              string queryName = ServiceBuilderHelper.GetSelectOneColumnDalQueryConstantName(itemInfo.ClassName, columnInfo.DbColumn.Name, itemInfo.KeyColumn.CSharpColumn.Name);

              dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
              // For example, a blob column Photo on table Customer gives "SELECT Photo FROM
              // Customer WHERE Id = @Id".
              dalService.AppendLine(string.Format("      @\"SELECT {0} FROM {1} WHERE {2} = @{3}\";", columnInfo.DbColumn.Name, itemInfo.DbTableName, itemInfo.KeyColumn.DbColumn.Name, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
              dalService.AppendLine();
            }
          }
        }

        if (itemInfo.InsertMethod.NeedToCreate && 
          itemInfo.InsertMethod.DalAccess)
        {
          string queryName = ServiceBuilderHelper.GetInsertDalQueryConstantName(itemInfo.ClassName);
          // Both lists skip read-only columns and keep the primary key when it is not read-only.
          // They follow ColumnList order, so column and value positions match each other.
          string tableFields = GetTableFields(itemInfo.ColumnList);
          string tableValues = GetTableValues(itemInfo.ColumnList);

          dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
          // For example, "INSERT INTO Customer(Id, Name) VALUES (@Id, @Name); SELECT @@ERROR;".
          // The trailing SELECT gives the one value that the emitted insert method reads as its
          // error code.
          dalService.AppendLine(string.Format("      @\"INSERT INTO {0}({1}) VALUES ({2}); SELECT @@ERROR;\";", itemInfo.DbTableName, tableFields, tableValues));
          dalService.AppendLine();
        }

        if (itemInfo.UpdateMethod.NeedToCreate && 
          itemInfo.UpdateMethod.DalAccess)
        {
          string queryName = ServiceBuilderHelper.GetUpdateDalQueryConstantName(itemInfo.ClassName);
          string tableFieldValuePairs = GetTableFieldValuePairs(itemInfo.ColumnList);

          dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
          // The SET list comes from GetTableFieldValuePairs. The key placeholder goes last, which
          // matches the key's final slot in the emitted parameter array.
          dalService.AppendLine(string.Format("      @\"UPDATE {0} SET {1} WHERE {2} = @{3}; SELECT @@ERROR\";", itemInfo.DbTableName, tableFieldValuePairs, itemInfo.KeyColumn.DbColumn.Name, ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
          dalService.AppendLine();
        }

        if (itemInfo.DeleteMethod.NeedToCreate && 
          itemInfo.DeleteMethod.DalAccess)
        {
          string queryName = ServiceBuilderHelper.GetDeleteDalQueryConstantName(
            itemInfo.ClassName, itemInfo.KeyColumn.CSharpColumn.Name);

          dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
          // For example, "DELETE FROM Customer WHERE Id = @Id; SELECT @@ERROR;". The emitted
          // delete method checks the selected value.
          dalService.AppendLine(string.Format("      @\"DELETE FROM {0} WHERE {1} = @{2}; SELECT @@ERROR;\";", 
            itemInfo.DbTableName, itemInfo.KeyColumn.DbColumn.Name,
            ServiceBuilderHelper.Capitalize(itemInfo.KeyColumn.DbColumn.Name)));
          dalService.AppendLine();
        }
      }
    }

    /// <summary>
    /// Copies the SQL of each user-defined method into a verbatim string constant. Select queries
    /// are copied as they are, while update and delete queries get a trailing ";". A double quote
    /// inside SqlQuery must already be doubled, or the emitted literal ends early.
    /// </summary>
    void GenerateUdfDalServiceConstant_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in TierModel.SelectMethodList)
      {
        // Methods without DalAccess are skipped here and in the matching method writers, so each
        // emitted method has its constant and no constant is left without one.
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
        dalService.AppendLine(string.Format("      @\"{0}\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }

      foreach (UdfInfo udfInfo in TierModel.UpdateMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
        dalService.AppendLine(string.Format("      @\"{0};\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }

      foreach (UdfInfo udfInfo in TierModel.DeleteMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(string.Format("    private static readonly string {0} =", queryName));
        dalService.AppendLine(string.Format("      @\"{0};\";", udfInfo.SqlQuery));
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Each enabled user-defined select becomes a method in three steps. The signature is chosen by
    /// return type. Parameter setup is chosen by the number of columns: none, one, or more. Result
    /// mapping is chosen by return type again, using the helpers emitted earlier.
    /// </summary>
    void GenerateSelectUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in TierModel.SelectMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        // The method's Comment is emitted as a single "//" line above the generated method.
        if (!string.IsNullOrEmpty(udfInfo.Comment))
        {
          dalService.AppendLine(string.Format("    // {0}", udfInfo.Comment));
        }

        // ILIST returns IList of the mapped C# type, and LIST_PAGE returns ListPage with an extra
        // ListQuery argument. ITEM_INFO and LIST_ITEM return "{Type}Model". UNDEFINED gives a
        // "{Type}Model" signature only when Type is not empty.
        if (!CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
        {
          switch (udfInfo.ReturnType)
          {
            case CSharpTypeEnum.ILIST:
              dalService.AppendLine(string.Format("    public IList<{0}> {1}(ISession session{2})", 
                CSharpTypeHelper.GetCSharpTypeName(udfInfo.Type), 
                udfInfo.Name, ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
                break;
            case CSharpTypeEnum.LIST_PAGE:
              dalService.AppendLine(string.Format("    public ListPage {0}(ISession session, ListQuery query{1})",
                udfInfo.Name, ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              break;
            case CSharpTypeEnum.ITEM_INFO:
            case CSharpTypeEnum.LIST_ITEM:
              dalService.AppendLine(string.Format("    public {0}Model {1}(ISession session{2})",
                udfInfo.Type, udfInfo.Name, 
                ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              break;
            case CSharpTypeEnum.UNDEFINED:
              if (!string.IsNullOrEmpty(udfInfo.Type))
              {
                dalService.AppendLine(string.Format("    public {0}Model {1}(ISession session{2})", udfInfo.Type, udfInfo.Name,
                  ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
              }
              break;
          }
        }
        else
        {
          // Among simple types, ENUM uses the Type text itself as the return type. Any other
          // defined type goes through GetCSharpTypeName, and UNDEFINED falls back to
          // "{Type}Model".
          if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
          {
            dalService.AppendLine(string.Format("    public {0} {1}(ISession session{2})", udfInfo.Type, udfInfo.Name,
              ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
          else if (udfInfo.ReturnType != CSharpTypeEnum.UNDEFINED)
          {
            dalService.AppendLine(string.Format("    public {0} {1}(ISession session{2})", CSharpTypeHelper.GetCSharpTypeName(udfInfo.ReturnType), udfInfo.Name,
              ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
          else
          {
            dalService.AppendLine(string.Format("    public {0}Model {1}(ISession session{2})", udfInfo.Type, udfInfo.Name,
              ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
          }
        }

        dalService.AppendLine("    {");

        // With one column, a single cached parameter is used. Its value comes from the method
        // argument named after the decapitalized C# column name, as built by
        // GetFillParameterFromModel.
        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
          dalService.AppendLine("      if (prm == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type), udfInfo.ColumnList[0].DbColumn.Length));
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          dalService.AppendLine(GetFillParameterFromModel(udfInfo.ColumnList[0]));
          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          // For a paged result, the command text is built at run time by ListQueryHelper from the
          // caller's ListQuery, the list item's key column name and the base constant. listItem is
          // dereferenced, so Type must name a list item in the model.
          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            ListItem listItem = TierModel.GetListItemByName(udfInfo.Type);

            dalService.AppendLine(string.Format("      string sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});", 
              listItem.KeyColumn.DbColumn.Name, ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery, prm);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          // With several columns, every column becomes a parameter in ColumnList order. There is
          // no primary-key or read-only filter here, unlike the entity insert and update.
          int index = 0;

          dalService.AppendLine(string.Format("      OleDbParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", queryName));
          dalService.AppendLine("      if (prms == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prms = new OleDbParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});",
              index.ToString(), ServiceBuilderHelper.Capitalize(column.DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(column.DbColumn.Type), column.DbColumn.Length));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          index = 0;

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(GetFillParameterSetFromModel(index, column));
            index++;
          }
          
          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            ListItem listItem = TierModel.GetListItemByName(udfInfo.Type);
            dalService.AppendLine(string.Format("      string sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});",
              listItem.KeyColumn.DbColumn.Name, ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery, prms);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count == 0)
        {
          // With no columns, no parameters are created, and ExecuteReader is called with the
          // command text alone.
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            ListItem listItem = TierModel.GetListItemByName(udfInfo.Type);

            dalService.AppendLine(string.Format("      string sqlQuery = ListQueryHelper.GetListQuerySqlStatement(query, \"{0}\", {1});",
              listItem.KeyColumn.DbColumn.Name, ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name)));
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlQuery);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", queryName));
          }
        }

        // For a list result, the code decides which mapper to call by searching for Type among the
        // ItemInfos, ListItems and Includes. A matching Include wins, and its mapper is called on
        // the other service's Dal class.
        if (udfInfo.ReturnType == CSharpTypeEnum.ILIST)
        {
          bool itemInfoFlag = false;
          bool listItemFlag = false;
          bool includeFlag = false;
          string otherServiceName = String.Empty;

          foreach (ItemInfo itemInfo in TierModel.ItemInfoList)
          {
            if (itemInfo.ClassName == udfInfo.Type)
            {
              itemInfoFlag = true;
              break;
            }
          }

          foreach (ListItem listItem in TierModel.ListItemList)
          {
            if (listItem.ClassName == udfInfo.Type)
            {
              listItemFlag = true;
              break;
            }
          }

          foreach (Include include in TierModel.IncludeList)
          {
            if (include.Item.ClassName == udfInfo.Type)
            {
              includeFlag = true;
              otherServiceName = include.ServiceName;
              // For an include, itemInfoFlag is replaced by whether the included item's runtime
              // type is ItemInfo. Any other item type is treated as a list item.
              itemInfoFlag = include.Item.GetType().Equals(typeof(ItemInfo));
              break;
            }
          }

          // For local types, an ItemInfo uses its list mapper, and a ListItem uses its
          // Get{Type}ModelFromDataReader, which already returns IList. A type name that maps to a
          // simple C# type uses DalUtil.GetListFromDataReader.
          if (!includeFlag)
          {

            if (itemInfoFlag)
            {
              dalService.AppendLine(string.Format("      return Get{0}ModelListFromDataReader(reader, true);", udfInfo.Type));
            }
            else if (listItemFlag)
            {
              dalService.AppendLine(string.Format("      return Get{0}ModelFromDataReader(reader, true);", udfInfo.Type));
            }
            else if (CSharpTypeHelper.IsSimpleType(CSharpTypeHelper.GetCSharpTypeEnum(udfInfo.Type)))
            {
              dalService.AppendLine(string.Format("      return DalUtil.GetListFromDataReader<{0}>(reader, true);", udfInfo.Type));
            }
          }
          else
          {
            if (itemInfoFlag)
            {
              // For example, an include from service "Catalog" with type "Product" gives "return
              // CatalogServiceDal.GetProductModelListFromDataReader(reader, true);".
              dalService.AppendLine(string.Format("      return {0}ServiceDal.Get{1}ModelListFromDataReader(reader, true);", otherServiceName, udfInfo.Type));
            }
            else
            {
              dalService.AppendLine(string.Format("      return {0}ServiceDal.Get{1}ModelFromDataReader(reader, true);", otherServiceName, udfInfo.Type));
            }
          }
        }
        else if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
        {
          // A paged result is built only when the reader has rows. Otherwise the reader is closed
          // and null is returned.
          dalService.AppendLine();
          dalService.AppendLine("      if (reader.HasRows)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        return Get{0}ListPage(reader, query);", udfInfo.Type));
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine("        return null;");
          dalService.AppendLine("      }");
        }
        else
        {
          // Scalar results are always read from the first column of the first row.
          string value = "reader[0]";

          if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
          {
            dalService.AppendLine();
            dalService.AppendLine("      if (reader.Read())");
            dalService.AppendLine("      {");
            // For example, Type "OrderStatus" gives a cast of
            // DataConvertHelper.GetEnumValue(typeof(OrderStatus), reader[0]) to OrderStatus.
            dalService.AppendLine(string.Format("        {0} val = ({0})DataConvertHelper.GetEnumValue(typeof({0}), reader[0]);", udfInfo.Type));
            dalService.AppendLine("        reader.Close();");
            dalService.AppendLine("        return val;");
          }
          else if (CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
          {
            // The C# return type is mapped to an Access column type so MsAccessColumnHelper can
            // produce the conversion expression for reader[0]. A DBNull value becomes
            // GetCSharpNull for that type.
            MsAccessColumnTypeEnum dbColumnType = MsAccessColumnHelper.GetMsAccessColumnTypeEnum(udfInfo.ReturnType);

            dalService.AppendLine();
            dalService.AppendLine("      if (reader.Read())");
            dalService.AppendLine("      {");
            dalService.AppendLine(string.Format("        {0} val = reader[0] != DBNull.Value ? {1} : {2};", CSharpTypeHelper.GetCSharpTypeName(udfInfo.ReturnType), MsAccessColumnHelper.GetMsAccessValue(dbColumnType, value), CSharpTypeHelper.GetCSharpNull(udfInfo.ReturnType, udfInfo.Type)));
            dalService.AppendLine("        reader.Close();");
            dalService.AppendLine("        return val;");
          }
          else
          {
            // Any other return type is treated as a model. The single-row mapper reads one row and
            // closes the reader.
            dalService.AppendLine();
            dalService.AppendLine("      if (reader.HasRows)");
            dalService.AppendLine("      {");
            dalService.AppendLine(string.Format("        return Get{0}ModelFromDataReader(reader, true);", udfInfo.Type));
          }

          // The ENUM, simple and model branches above all leave their if block open. This shared
          // closing else closes the reader and returns GetCSharpNull when there are no rows.
          dalService.AppendLine("      }");
          dalService.AppendLine("      else");
          dalService.AppendLine("      {");
          dalService.AppendLine("        reader.Close();");
          dalService.AppendLine(string.Format("        return {0};", CSharpTypeHelper.GetCSharpNull(udfInfo.ReturnType, udfInfo.Type)));
          dalService.AppendLine("      }");
        }

        dalService.AppendLine("    }");
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Each enabled user-defined update becomes a void method. It sets up parameters the same way
    /// the select writer does, by column count, then runs the constant's SQL and treats the first
    /// value returned as an error code.
    /// </summary>
    void GenerateUpdateUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in TierModel.UpdateMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(string.Format("    public void {0}(ISession session{1})", udfInfo.Name,
          ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
        dalService.AppendLine("    {");

        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
          dalService.AppendLine("      if (prm == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type), udfInfo.ColumnList[0].DbColumn.Length));
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          dalService.AppendLine(GetFillParameterFromModel(udfInfo.ColumnList[0]));
          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            // For LIST_PAGE, the command text comes from sqlSession.GetListCommandText(query)
            // instead of the method's constant.
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prm);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          int index = 0;

          dalService.AppendLine(string.Format("      OleDbParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", queryName));
          dalService.AppendLine("      if (prms == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prms = new OleDbParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});",
              index.ToString(), ServiceBuilderHelper.Capitalize(column.DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(column.DbColumn.Type), column.DbColumn.Length));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          index = 0;

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(GetFillParameterSetFromModel(index, column));
            index++;
          }

          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prms);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count == 0)
        {
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query));");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", queryName));
          }
        }

        dalService.AppendLine();
        // A non-zero first value throws SqlDalException. When no row is returned, the method
        // finishes without error after the reader is closed.
        dalService.AppendLine("      if (reader.Read())");
        dalService.AppendLine("      {");
        dalService.AppendLine("        int error = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("        reader.Close();");
        dalService.AppendLine();
        dalService.AppendLine("        if (error != 0)");
        dalService.AppendLine("        {");
        dalService.AppendLine("          throw new SqlDalException(\"MS SQL Server error code = \" + error.ToString());");
        dalService.AppendLine("        }");
        dalService.AppendLine("      }");
        dalService.AppendLine("      reader.Close();");
        dalService.AppendLine("    }");
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Each enabled user-defined delete becomes a method with the same parameter setup, execution
    /// and error-code check as the update writer.
    /// </summary>
    void GenerateDeleteUdfDalService_TG(StringBuilder dalService)
    {
      foreach (UdfInfo udfInfo in TierModel.DeleteMethodList)
      {
        if (!udfInfo.DalAccess)
        {
          continue;
        }

        string queryName = ServiceBuilderHelper.GetMethodDalQueryConstantName(udfInfo.Name);

        dalService.AppendLine(string.Format("    public void {0}(ISession session{1})", udfInfo.Name,
          ServiceBuilderHelper.GetPropertyCSharpFields(udfInfo, false)));
        dalService.AppendLine("    {");

        if (udfInfo.ColumnList.Count == 1)
        {
          dalService.AppendLine(string.Format("      OleDbParameter prm = SqlHelperParameterCacheMy.GetSpParameter({0});", queryName));
          dalService.AppendLine("      if (prm == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prm = new OleDbParameter(\"{0}\", OleDbType.{1}, {2});",
            ServiceBuilderHelper.Capitalize(udfInfo.ColumnList[0].DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(udfInfo.ColumnList[0].DbColumn.Type), udfInfo.ColumnList[0].DbColumn.Length));
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameter({0}, prm);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          dalService.AppendLine(GetFillParameterFromModel(udfInfo.ColumnList[0]));
          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prm);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prm);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count > 1)
        {
          int index = 0;

          dalService.AppendLine(string.Format("      OleDbParameter[] prms = SqlHelperParameterCacheMy.GetSpParameterSet({0});", queryName));
          dalService.AppendLine("      if (prms == null)");
          dalService.AppendLine("      {");
          dalService.AppendLine(string.Format("        prms = new OleDbParameter[{0}];", udfInfo.ColumnList.Count));

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(string.Format("        prms[{0}] = new OleDbParameter(\"{1}\", OleDbType.{2}, {3});",
              index.ToString(), ServiceBuilderHelper.Capitalize(column.DbColumn.Name), MsAccessColumnHelper.GetSqlDbTypeString(column.DbColumn.Type), column.DbColumn.Length));
            index++;
          }

          dalService.AppendLine();
          dalService.AppendLine(string.Format("        SqlHelperParameterCacheMy.CacheParameterSet({0}, prms);", queryName));
          dalService.AppendLine("      }");
          dalService.AppendLine();
          index = 0;

          foreach (ColumnInfo column in udfInfo.ColumnList)
          {
            dalService.AppendLine(GetFillParameterSetFromModel(index, column));
            index++;
          }

          dalService.AppendLine();

          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query), prms);");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0}, prms);", queryName));
          }
        }
        else if (udfInfo.ColumnList.Count == 0)
        {
          dalService.AppendLine("      Session sqlSession = Session.GetSqlSession(session);");

          if (udfInfo.ReturnType == CSharpTypeEnum.LIST_PAGE)
          {
            dalService.AppendLine("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, sqlSession.GetListCommandText(query));");
          }
          else
          {
            dalService.AppendLine(string.Format("      OleDbDataReader reader = sqlSession.ExecuteReader(CommandType.Text, {0});", queryName));
          }
        }

        dalService.AppendLine();
        dalService.AppendLine("      if (reader.Read())");
        dalService.AppendLine("      {");
        dalService.AppendLine("        int error = DataConvertHelper.GetInt32Value(reader[0]);");
        dalService.AppendLine("        reader.Close();");
        dalService.AppendLine();
        dalService.AppendLine("        if (error != 0)");
        dalService.AppendLine("        {");
        dalService.AppendLine("          throw new SqlDalException(\"MS SQL Server error code = \" + error.ToString());");
        dalService.AppendLine("        }");
        dalService.AppendLine("      }");
        dalService.AppendLine("      reader.Close();");
        dalService.AppendLine("    }");
        dalService.AppendLine();
      }
    }

    /// <summary>
    /// Builds the INSERT column list. Read-only columns are skipped, and the primary key stays in
    /// when it is not read-only. For example, Id, Name and a read-only Stamp give "Id, Name".
    /// </summary>
    string GetTableFields(IList<ColumnInfo> columnList)
    {
      StringBuilder sb = new StringBuilder();

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly)
        {
          continue;
        }

        if (sb.Length > 0)
        {
          sb.Append(", ");
        }

        sb.Append(columnInfo.DbColumn.Name);
      }

      return sb.ToString();
    }

    string GetTableValues(IList<ColumnInfo> columnList)
    {
      StringBuilder sb = new StringBuilder();

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly)
        {
          continue;
        }

        if (sb.Length > 0)
        {
          sb.Append(", ");
        }

        sb.Append("@" + columnInfo.DbColumn.Name);
      }

      return sb.ToString();
    }

    string GetTableFieldValuePairs(IList<ColumnInfo> columnList)
    {
      StringBuilder sb = new StringBuilder();

      foreach (ColumnInfo columnInfo in columnList)
      {
        if (columnInfo.IsReadOnly || columnInfo.IsPrimaryKey)
        {
          continue;
        }

        // The separator is added before choosing the form, because each kept column adds exactly
        // one pair. For example, Name and Email give "Name=@Name, Email=@Email".
        if (sb.Length > 0)
        {
          sb.Append(", ");
        }

        if (!columnInfo.IsBlob || (columnInfo.IsBlob && !columnInfo.CSharpColumn.NeedSeparateLoad))
        {
          sb.Append(string.Format("{0}=@{1}", columnInfo.DbColumn.Name, ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name)));
        }
        else
        {
          sb.Append(string.Format("{0}=IIF(ISNULL(@{1}),{0},@{1})", columnInfo.DbColumn.Name, ServiceBuilderHelper.Capitalize(columnInfo.DbColumn.Name)));
        }
      }

      return sb.ToString();
    }

    /// <summary>
    /// Returns a statement that adds one column value to a "row" variable through an Add method
    /// named after the capitalized C# type name. DBNull becomes the type's null value from
    /// GetCSharpNull. For example, a string column Name gives row.AddString("Name", (string)
    /// (...)).
    /// </summary>
    string GetListRowPropertyFromDataReader(ColumnInfo column)
    {
      StringBuilder sb = new StringBuilder();
      string value = "reader[\"" + column.DbColumn.Name + "\"]";

      sb.Append(
        string.Format("row.Add{0}(\"{1}\", ({2}) (reader[\"{3}\"] != DBNull.Value ? {4} : {5}));",
        ServiceBuilderHelper.Capitalize(CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn)), 
        column.CSharpColumn.Name, CSharpTypeHelper.GetCSharpTypeName(column.CSharpColumn), 
        column.DbColumn.Name, MsAccessColumnHelper.GetMsAccessValue(column.DbColumn.Type, value),
        CSharpTypeHelper.GetCSharpNull(column.CSharpColumn.Type, column.CSharpColumn.CustomType)));

      return sb.ToString();
    }

    /// <summary>
    /// Returns a statement that assigns one reader column, read by database column name, to a
    /// property of the given variable. For example, instance "item" and column Name give something
    /// like item.Name = conversion of reader["Name"].
    /// </summary>
    string GetFillInstancePropertyFromDataReader(string instance, ColumnInfo column)
    {
      StringBuilder sb = new StringBuilder();
      string value = "reader[\"" + column.DbColumn.Name + "\"]";

      sb.Append(instance);
      sb.Append(".");
      sb.Append(ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name));
      sb.Append(" = ");

      // CustomConvertStringFromDb is used as a string.Format pattern, with {0} replaced by the
      // reader expression. Literal braces in it must be doubled. For example, "Parse({0})" gives
      // Parse(reader["Name"]).
      if (!string.IsNullOrEmpty(column.CSharpColumn.CustomConvertStringFromDb))
      {
        sb.Append(string.Format(column.CSharpColumn.CustomConvertStringFromDb, value));
      }
      else
      {
        // An enum property gets a cast to CustomType in front of the converted value, so the
        // assignment matches the enum property's type.
        if (column.CSharpColumn.Type == CSharpTypeEnum.ENUM)
        {
          sb.Append(string.Format("({0})", column.CSharpColumn.CustomType));
          sb.Append(MsAccessColumnHelper.GetMsAccessValue(column, "reader[\"" + column.DbColumn.Name + "\"]"));
        }
        else
        {
          sb.Append(MsAccessColumnHelper.GetMsAccessValue(column, "reader[\"" + column.DbColumn.Name + "\"]"));
        }
      }

      sb.Append(";");

      return sb.ToString();
    }

    /// <summary>
    /// Returns a line that fills array slot index from the "_"-prefixed model variable through
    /// DataConvertHelper.GetDbValue, adding ", true" for gzipped columns. For example, index 1 with
    /// class Customer and column Name gives "prms[1].Value =
    /// DataConvertHelper.GetDbValue(_customer.Name);".
    /// </summary>
    string GetFillParameterSetFromModel(int index, string className, ColumnInfo column)
    {
      string isGzipped = column.CSharpColumn.IsGZipped ? ", true" : "";

      return string.Format("      prms[{0}].Value = DataConvertHelper.GetDbValue(_{1}.{2}{3});", 
        index.ToString(), ServiceBuilderHelper.Decapitalize(className), 
        ServiceBuilderHelper.Capitalize(column.CSharpColumn.Name), isGzipped);
    }

    /// <summary>
    /// Fills the single cached parameter from the method argument named after the decapitalized C#
    /// column name. The user-defined method writers use it when there is exactly one column.
    /// </summary>
    string GetFillParameterFromModel(ColumnInfo column)
    {
      string isGzipped = column.CSharpColumn.IsGZipped ? ", true" : "";

      return string.Format("      prm.Value = DataConvertHelper.GetDbValue({0}{1});",
        ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name), isGzipped);
    }

    /// <summary>
    /// Fills array slot index from a method argument rather than a model property. The user-defined
    /// method writers use it when there are several columns. For example, index 0 with column
    /// "From" gives "prms[0].Value = DataConvertHelper.GetDbValue(from);".
    /// </summary>
    string GetFillParameterSetFromModel(int index, ColumnInfo column)
    {
      string isGzipped = column.CSharpColumn.IsGZipped ? ", true" : "";

      return string.Format("      prms[{0}].Value = DataConvertHelper.GetDbValue({1}{2});", index.ToString(),
        ServiceBuilderHelper.Decapitalize(column.CSharpColumn.Name), isGzipped);
    }
  }
}
