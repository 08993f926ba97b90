/*
 * Builds and saves an XML description of a data tier for one service from database metadata. A
 * caller sets Namespace, ServiceName, InfoModel and, if wanted, ListItemModel and the two key
 * columns, then calls GenerateXmlModel, which rebuilds the shared XmlDocument from scratch. The
 * document gets a TierModel root, an ItemModel element for the table with one property per column
 * and four CRUD method stubs, and, when a view is given, a ListItemModel element plus a root-level
 * select method over that view. Column types and lengths are translated through the SQL Server
 * helpers, and the file is written to a folder derived from the settings' model path and the
 * namespace.
 */
using System;
using System.Xml;

using TierGenerator.Model.DataBase;
using TierGenerator.Common;
using TierGenerator.Common.Exception;
using TierGenerator.Common.Util.MsSql;
using TierGenerator.Common.Util.Settings;

namespace TierGenerator.Common.Util.Generate.XmlModel
{
    public class XmlBuilder
    {
        #region Private members

        /// <summary>
        /// Shared by every private generator method and replaced with a new document on each
        /// GenerateXmlModel call. ModelXmlDocument is therefore null until the first call and
        /// afterwards reflects only the latest run.
        /// </summary>
        private XmlDocument doc;

        /// <summary>
        /// Only its TierModelPath is read, to build the output path.
        /// </summary>
        private TierGeneratorSettings _settings;

        private string _namespace;
        private string _serviceName;

        /// <summary>
        /// Written as ClassName on the ItemModel element; GenerateXmlModel refuses to run while it
        /// is null.
        /// </summary>
        private string _infoModel;
        /// <summary>
        /// Column whose property is written as KeyProperty in the ItemModel. It is matched with ==
        /// against each column, so unless ColumnListItemModel overloads ==, it has to be the same
        /// object as the entry in the columns list. When it is null, no item property is a key.
        /// </summary>
        private ColumnListItemModel _itemKeyColumn;

        /// <summary>
        /// Class name for the view element, and the base for the list select method's name and
        /// return Type; nothing checks it for null.
        /// </summary>
        private string _listItemModel;
        /// <summary>
        /// Same role as _itemKeyColumn, but for the view columns of the ListItemModel.
        /// </summary>
        private ColumnListItemModel _listItemKeyColumn;

        /// <summary>
        /// Set by GenerateXmlModel just before saving, so it holds the path even if the save then
        /// fails.
        /// </summary>
        private string _xmlModelFilePath;
        #endregion
        #region Prop

        public XmlDocument ModelXmlDocument
        {
            get
            {
                return doc;
            }
        }

        public string Namespace
        {
            get
            {
                return this._namespace;
            }
            set
            {
                this._namespace = value;

            }
        }
        public string ServiceName
        {
            get
            {
                return this._serviceName;
            }
            set
            {
                this._serviceName = value;
            }
        }


        public string InfoModel
        {
            get
            {
                return this._infoModel;
            }
            set
            {
                this._infoModel = value;
            }
        }
        public ColumnListItemModel ItemKeyColumn
        {
            get
            {
                return this._itemKeyColumn;
            }
            set
            {
                this._itemKeyColumn = value;
            }
        }

        public string ListItemModel
        {
            get
            {
                return this._listItemModel;
            }
            set
            {
                this._listItemModel = value;
            }
        }
        public ColumnListItemModel ListItemKeyColumn
        {
            get
            {
                return this._listItemKeyColumn;
            }
            set
            {
                this._listItemKeyColumn = value;
            }
        }

        public string XmlModelFilePath
        {
            get
            {
                return this._xmlModelFilePath;
            }
            set
            {
                this._xmlModelFilePath = value;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Keeps the settings reference; nothing is built until GenerateXmlModel is called.
        /// </summary>
        public XmlBuilder(TierGeneratorSettings _settings)
        {
            this._settings = _settings;
        }

        
        #endregion
        #region Public methods
        /// <summary>
        /// Checks the three required names, then builds the document in a fixed order and saves it.
        /// ListItemModel and the key columns are not checked here; a null ListItemModel only shows
        /// in the output when a view is supplied.
        /// </summary>
        public void GenerateXmlModel(TableListItemModel table, System.Collections.Generic.IList<ColumnListItemModel> tableColumns, TableListItemModel view, System.Collections.Generic.IList<ColumnListItemModel> viewColumns)
        {
            if (this._namespace == null)
            {
                throw new InvalidDataException("Namespace is not defined!");
            }
            if (this._serviceName == null)
            {
                throw new InvalidDataException("Service name is not defined!");
            }
            if (this._infoModel == null)
            {
                throw new InvalidDataException("Info model name is not defined!");
            }

            // The header has to be created first: the later steps append to doc.DocumentElement,
            // which stays null until the TierModel root exists.
            doc = new System.Xml.XmlDocument();
            GenerateXmlModelHeader();
            GenerateItemInfoXmlModel(table, tableColumns);
            // Both the view and its columns must be present. If either is null, the whole list
            // part, including its select method, is left out.
            if (view != null && viewColumns != null)
            {
                GenerateListItemXmlModel(view, viewColumns);
            }

            // ServiceName and the .xml extension are appended directly to the folder string
            // returned by MakeNamespaceFolder, so a service named Orders becomes Orders.xml in
            // that folder.
            XmlModelFilePath = ServiceBuilderHelper.MakeNamespaceFolder(this._settings.TierModelPath, this.Namespace) + this.ServiceName + ".xml";


            
            // XmlDocument.Save creates the file at this path or overwrites it.
            doc.Save(this.XmlModelFilePath);


        }
        #endregion
        #region Private methods
        /// <summary>
        /// Root element; its Namespace and ServiceName attributes come from the properties that
        /// GenerateXmlModel has already checked for null.
        /// </summary>
        private void GenerateXmlModelHeader()
        {
            XmlNode xmlHeader = doc.CreateNode(XmlNodeType.Element, "TierModel", null);

            XmlAttribute attributeNamespace = doc.CreateAttribute("Namespace");
            attributeNamespace.Value = this.Namespace;
            xmlHeader.Attributes.Append(attributeNamespace);

            XmlAttribute attributeServiceName = doc.CreateAttribute("ServiceName");
            attributeServiceName.Value = this.ServiceName;
            xmlHeader.Attributes.Append(attributeServiceName);
            doc.AppendChild(xmlHeader);
        }

        /// <summary>
        /// Writes the table's element with fixed flags: Caching False, History True, Equatable True
        /// and an empty Parent. These are constants, not taken from the table or its columns.
        /// </summary>
        private void GenerateItemInfoXmlModel(TableListItemModel table, System.Collections.Generic.IList<ColumnListItemModel> columns)
        {
            XmlNode itemNode = doc.CreateNode(XmlNodeType.Element, "ItemModel", null);

            XmlAttribute attributeDbTable = doc.CreateAttribute("DbTable");
            attributeDbTable.Value = table.Name;
            itemNode.Attributes.Append(attributeDbTable);

            XmlAttribute attributeClassName = doc.CreateAttribute("ClassName");
            attributeClassName.Value = this.InfoModel;
            itemNode.Attributes.Append(attributeClassName);

            XmlAttribute attributeCaching = doc.CreateAttribute("Caching");
            attributeCaching.Value = System.Boolean.FalseString;
            itemNode.Attributes.Append(attributeCaching);

            XmlAttribute attributeHistory = doc.CreateAttribute("History");
            attributeHistory.Value = System.Boolean.TrueString;
            itemNode.Attributes.Append(attributeHistory);

            XmlAttribute attributeEquatable = doc.CreateAttribute("Equatable");
            attributeEquatable.Value = System.Boolean.TrueString;
            itemNode.Attributes.Append(attributeEquatable);

            XmlAttribute attributeParent = doc.CreateAttribute("Parent");
            attributeParent.Value = string.Empty;
            itemNode.Attributes.Append(attributeParent);

            // An empty Comment element is the first child, ahead of the property elements and
            // method stubs added below.
            XmlNode xmlComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
            itemNode.AppendChild(xmlComment);

            // Properties go in before the method stubs, which fixes the child order: Comment,
            // properties, then Select, Insert, Update and Delete.
            GenerateItemInfoPropertiesXmlModel(itemNode, columns);
            GenerateItemInfoBasicMethods(itemNode);

            // Attached to the root only after all its children are built.
            doc.DocumentElement.AppendChild(itemNode);
        }

        /// <summary>
        /// Emits one property element per column, in list order, each with Comment, CSharp and Db
        /// children.
        /// </summary>
        private void GenerateItemInfoPropertiesXmlModel(XmlNode itemNode, System.Collections.Generic.IList<ColumnListItemModel> columns)
        {
            foreach (ColumnListItemModel column in columns)
            {
                MsSqlColumnTypeEnum msSqlColumnTypeEnum = MsSqlColumnHelper.GetMsSqlColumnTypeEnum(column.Type);
                bool isFixedLengthString = false;
                bool isBlob = MsSqlColumnHelper.IsBlob(msSqlColumnTypeEnum);

                // A stored length of -1 is treated as an unbounded column and becomes
                // int.MaxValue, which later prints as max. Otherwise the length is scaled by the
                // type's divider and rounded. For instance, a divider of 0.5 with a length of 101
                // gives Math.Round(50.5), which is 50 because Math.Round rounds halves to even by
                // default.
                int length = 0;
                if (column.Length == -1)
                {
                    length = int.MaxValue;
                }
                else
                {
                    length = (int)Math.Round(MsSqlColumnHelper.GetLengthDivider(msSqlColumnTypeEnum) * column.Length);
                    // Only bounded columns can be flagged as fixed-length strings here, so an
                    // unbounded column never gets a Length on its CSharp element.
                    isFixedLengthString = MsSqlColumnHelper.IsFixedLengthString(msSqlColumnTypeEnum);
                }

                XmlNode xmlProperty;
                if (column == ItemKeyColumn)
                {
                    // Only the key property carries NeedToGenerate, written as lowercase true
                    // rather than Boolean.TrueString.
                    XmlAttribute xmlNeedToGenerate = doc.CreateAttribute("NeedToGenerate");
                    xmlNeedToGenerate.Value = "true";

                    xmlProperty = doc.CreateNode(XmlNodeType.Element, "KeyProperty", null);
                    xmlProperty.Attributes.Append(xmlNeedToGenerate);
                }
                else
                {
                    xmlProperty = doc.CreateNode(XmlNodeType.Element, "Property", null);
                }


                // Every item property starts as not read-only; the list properties written later
                // get no ReadOnly attribute at all.
                XmlAttribute attributeReadOnly = doc.CreateAttribute("ReadOnly");
                attributeReadOnly.Value = System.Boolean.FalseString;
                xmlProperty.Attributes.Append(attributeReadOnly);

                // Created now but attached after the Comment element, so that Comment stays the
                // first child.
                XmlNode xmlCsharp = doc.CreateNode(XmlNodeType.Element, "CSharp", null);

                XmlNode xmlComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
                xmlProperty.AppendChild(xmlComment);

                XmlAttribute attributeCSharpName = doc.CreateAttribute("CSharpName");
                // The C# property name is derived from the column name by CSharpTypeHelper, while
                // DbName below keeps the raw column name.
                attributeCSharpName.Value = CSharpTypeHelper.GetCSharpPropertyName(column.Name);
                xmlCsharp.Attributes.Append(attributeCSharpName);

                XmlAttribute attributeCSharpType = doc.CreateAttribute("CSharpType");
                // The C# type is chosen from the whole column object, not only from its type
                // string.
                CSharpTypeEnum cSharpTypeEnum = MsSqlColumnHelper.GetCSharpTypeEnum(column);
                attributeCSharpType.Value = CSharpTypeHelper.GetCSharpTypeName(cSharpTypeEnum);
                xmlCsharp.Attributes.Append(attributeCSharpType);

                // Length appears on the CSharp element only for bounded fixed-length string types.
                // In any other case the attribute object is created but never attached.
                if (isFixedLengthString)
                {
                    XmlAttribute attributeCSharpLength = doc.CreateAttribute("Length");
                    if (length < int.MaxValue)
                    {
                        attributeCSharpLength.Value = length.ToString();
                        xmlCsharp.Attributes.Append(attributeCSharpLength);
                    }
                }

                // Binary columns get IsGZipped and NeedSeparateLoad, both written as False; other
                // columns get neither attribute.
                if (isBlob)
                {
                    XmlAttribute attributeCSharpIsGzipped = doc.CreateAttribute("IsGZipped");
                    attributeCSharpIsGzipped.Value = System.Boolean.FalseString;
                    xmlCsharp.Attributes.Append(attributeCSharpIsGzipped);

                    XmlAttribute attributeCSharpNeedSeparateLoad = doc.CreateAttribute("NeedSeparateLoad");
                    attributeCSharpNeedSeparateLoad.Value = System.Boolean.FalseString;
                    xmlCsharp.Attributes.Append(attributeCSharpNeedSeparateLoad);
                }


                xmlProperty.AppendChild(xmlCsharp);

                XmlNode xmlDb = doc.CreateNode(XmlNodeType.Element, "Db", null);
                XmlAttribute attributeDbName = doc.CreateAttribute("DbName");
                attributeDbName.Value = column.Name;
                xmlDb.Attributes.Append(attributeDbName);

                XmlAttribute attributeDbType = doc.CreateAttribute("DbType");
                // DbType keeps the database type string exactly as it was read.
                attributeDbType.Value = column.Type;
                xmlDb.Attributes.Append(attributeDbType);

                XmlAttribute attributeIsNullable = doc.CreateAttribute("IsNullable");
                attributeIsNullable.Value = column.IsNullable.ToString();
                xmlDb.Attributes.Append(attributeIsNullable);

                // Unlike the CSharp Length, the Db element always gets a Length: the scaled
                // number, or max for columns stored with length -1.
                XmlAttribute attributeDbLength = doc.CreateAttribute("Length");
                if (length < int.MaxValue)
                {
                    attributeDbLength.Value = length.ToString();
                }
                else
                {
                    attributeDbLength.Value = "max";
                }
                xmlDb.Attributes.Append(attributeDbLength);

                xmlProperty.AppendChild(xmlDb);

                itemNode.AppendChild(xmlProperty);
            }
        }

        /// <summary>
        /// Adds Select, Insert, Update and Delete elements, each with NeedToCreate, DalAccess and
        /// BllAccess set to True, the capitalised form that bool.ToString returns.
        /// </summary>
        private void GenerateItemInfoBasicMethods(XmlNode item)
        {

            XmlNode xmlSelectMethod = doc.CreateNode(XmlNodeType.Element, "SelectMethod", null);
            XmlAttribute attributeSelectMethodNeedToCreate = doc.CreateAttribute("NeedToCreate");
            attributeSelectMethodNeedToCreate.Value = true.ToString();
            xmlSelectMethod.Attributes.Append(attributeSelectMethodNeedToCreate);

            XmlAttribute attributeSelectMethodDalAccess = doc.CreateAttribute("DalAccess");
            attributeSelectMethodDalAccess.Value = true.ToString();
            xmlSelectMethod.Attributes.Append(attributeSelectMethodDalAccess);

            XmlAttribute attributeSelectMethodBllAccess = doc.CreateAttribute("BllAccess");
            attributeSelectMethodBllAccess.Value = true.ToString();
            xmlSelectMethod.Attributes.Append(attributeSelectMethodBllAccess);

            item.AppendChild(xmlSelectMethod);

            XmlNode xmlInsertMethod = doc.CreateNode(XmlNodeType.Element, "InsertMethod", null);
            XmlAttribute attributeInsertMethodNeedToCreate = doc.CreateAttribute("NeedToCreate");
            attributeInsertMethodNeedToCreate.Value = true.ToString();
            xmlInsertMethod.Attributes.Append(attributeInsertMethodNeedToCreate);

            XmlAttribute attributeInsertMethodDalAccess = doc.CreateAttribute("DalAccess");
            attributeInsertMethodDalAccess.Value = true.ToString();
            xmlInsertMethod.Attributes.Append(attributeInsertMethodDalAccess);

            XmlAttribute attributeInsertMethodBllAccess = doc.CreateAttribute("BllAccess");
            attributeInsertMethodBllAccess.Value = true.ToString();
            xmlInsertMethod.Attributes.Append(attributeInsertMethodBllAccess);

            item.AppendChild(xmlInsertMethod);

            XmlNode xmlUpdateMethod = doc.CreateNode(XmlNodeType.Element, "UpdateMethod", null);
            XmlAttribute attributeUpdateMethodNeedToCreate = doc.CreateAttribute("NeedToCreate");
            attributeUpdateMethodNeedToCreate.Value = true.ToString();
            xmlUpdateMethod.Attributes.Append(attributeUpdateMethodNeedToCreate);

            XmlAttribute attributeUpdateMethodDalAccess = doc.CreateAttribute("DalAccess");
            attributeUpdateMethodDalAccess.Value = true.ToString();
            xmlUpdateMethod.Attributes.Append(attributeUpdateMethodDalAccess);

            XmlAttribute attributeUpdateMethodBllAccess = doc.CreateAttribute("BllAccess");
            attributeUpdateMethodBllAccess.Value = true.ToString();
            xmlUpdateMethod.Attributes.Append(attributeUpdateMethodBllAccess);

            item.AppendChild(xmlUpdateMethod);

            XmlNode xmlDeleteMethod = doc.CreateNode(XmlNodeType.Element, "DeleteMethod", null);
            XmlAttribute attributeDeleteMethodNeedToCreate = doc.CreateAttribute("NeedToCreate");
            attributeDeleteMethodNeedToCreate.Value = true.ToString();
            xmlDeleteMethod.Attributes.Append(attributeDeleteMethodNeedToCreate);

            XmlAttribute attributeDeleteMethodDalAccess = doc.CreateAttribute("DalAccess");
            attributeDeleteMethodDalAccess.Value = true.ToString();
            xmlDeleteMethod.Attributes.Append(attributeDeleteMethodDalAccess);

            XmlAttribute attributeDeleteMethodBllAccess = doc.CreateAttribute("BllAccess");
            attributeDeleteMethodBllAccess.Value = true.ToString();
            xmlDeleteMethod.Attributes.Append(attributeDeleteMethodBllAccess);

            item.AppendChild(xmlDeleteMethod);
        }

        /// <summary>
        /// Builds the view's element with ClassName taken from ListItemModel and an empty Parent,
        /// then adds a select method for the view.
        /// </summary>
        private void GenerateListItemXmlModel(TableListItemModel view, System.Collections.Generic.IList<ColumnListItemModel> columns)
        {
            XmlNode itemNode = doc.CreateNode(XmlNodeType.Element, "ListItemModel", null);

            XmlAttribute attributeDbView = doc.CreateAttribute("DbView");
            attributeDbView.Value = view.Name;
            itemNode.Attributes.Append(attributeDbView);

            XmlAttribute attributeClassName = doc.CreateAttribute("ClassName");
            attributeClassName.Value = this.ListItemModel;
            itemNode.Attributes.Append(attributeClassName);

            XmlAttribute attributeParent = doc.CreateAttribute("Parent");
            attributeParent.Value = string.Empty;
            itemNode.Attributes.Append(attributeParent);

            XmlNode xmlComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
            itemNode.AppendChild(xmlComment);

            GenerateListItemPropertiesXmlModel(itemNode, columns);

            // The list element is attached before the select method is built, so in the saved file
            // the SelectMethod follows ListItemModel as a sibling under the root, not as its
            // child.
            doc.DocumentElement.AppendChild(itemNode);

            GenerateListItemBasicMethods(view);
        }

        /// <summary>
        /// Follows the item property writer but with fewer attributes: no ReadOnly, no
        /// NeedToGenerate on the key and no binary flags.
        /// </summary>
        private void GenerateListItemPropertiesXmlModel(XmlNode itemNode, System.Collections.Generic.IList<ColumnListItemModel> columns)
        {
            foreach (ColumnListItemModel column in columns)
            {
                MsSqlColumnTypeEnum msSqlColumnTypeEnum = MsSqlColumnHelper.GetMsSqlColumnTypeEnum(column.Type);
                // Same length rule as the item properties: -1 becomes int.MaxValue, any other
                // value is scaled and rounded.
                int length = (column.Length == -1) ? int.MaxValue : (int)Math.Round(MsSqlColumnHelper.GetLengthDivider(msSqlColumnTypeEnum) * column.Length);

                // Putting the bound check into the flag means a CSharp Length is written only for
                // bounded fixed-length strings, the same result the item writer reaches with two
                // separate checks.
                bool isFixedLengthString = MsSqlColumnHelper.IsFixedLengthString(msSqlColumnTypeEnum) && (length < int.MaxValue);
                
                XmlNode xmlProperty;
                // Matched with == against ListItemKeyColumn; when nothing matches, every column is
                // a plain Property.
                if (column == ListItemKeyColumn)
                {
                    xmlProperty = doc.CreateNode(XmlNodeType.Element, "KeyProperty", null);
                }
                else
                {
                    xmlProperty = doc.CreateNode(XmlNodeType.Element, "Property", null);
                }



                XmlNode xmlCsharp = doc.CreateNode(XmlNodeType.Element, "CSharp", null);

                XmlNode xmlComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
                xmlProperty.AppendChild(xmlComment);

                XmlAttribute attributeCSharpName = doc.CreateAttribute("CSharpName");
                attributeCSharpName.Value = CSharpTypeHelper.GetCSharpPropertyName(column.Name);
                xmlCsharp.Attributes.Append(attributeCSharpName);

                XmlAttribute attributeCSharpType = doc.CreateAttribute("CSharpType");
                CSharpTypeEnum cSharpTypeEnum = MsSqlColumnHelper.GetCSharpTypeEnum(column);
                attributeCSharpType.Value = CSharpTypeHelper.GetCSharpTypeName(cSharpTypeEnum);
                xmlCsharp.Attributes.Append(attributeCSharpType);

                if (isFixedLengthString)
                {
                    XmlAttribute attributeCSharpLength = doc.CreateAttribute("Length");
                    attributeCSharpLength.Value = length.ToString();
                    xmlCsharp.Attributes.Append(attributeCSharpLength);
                }

                xmlProperty.AppendChild(xmlCsharp);

                XmlNode xmlDb = doc.CreateNode(XmlNodeType.Element, "Db", null);
                XmlAttribute attributeDbName = doc.CreateAttribute("DbName");
                attributeDbName.Value = column.Name;
                xmlDb.Attributes.Append(attributeDbName);

                XmlAttribute attributeDbType = doc.CreateAttribute("DbType");
                attributeDbType.Value = column.Type;
                xmlDb.Attributes.Append(attributeDbType);

                XmlAttribute attributeIsNullable = doc.CreateAttribute("IsNullable");
                attributeIsNullable.Value = column.IsNullable.ToString();
                xmlDb.Attributes.Append(attributeIsNullable);

                XmlAttribute attributeDbLength = doc.CreateAttribute("Length");
                // Prints the scaled number or max, as in the item writer.
                attributeDbLength.Value = (length < int.MaxValue) ? length.ToString() : "max";
                xmlDb.Attributes.Append(attributeDbLength);

                xmlProperty.AppendChild(xmlDb);

                itemNode.AppendChild(xmlProperty);
            }
        }

        /// <summary>
        /// Builds one select method named Get followed by the list service name that
        /// ServiceBuilderHelper derives from ListItemModel.
        /// </summary>
        private void GenerateListItemBasicMethods(TableListItemModel view)
        {

            XmlNode xmlSelectMethod = doc.CreateNode(XmlNodeType.Element, "SelectMethod", null);

            XmlAttribute attributeSelectMethodName = doc.CreateAttribute("Name");
            attributeSelectMethodName.Value = string.Format("Get{0}", ServiceBuilderHelper.GetListServiceName(this.ListItemModel));
            xmlSelectMethod.Attributes.Append(attributeSelectMethodName);

            XmlNode xmlComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
            xmlSelectMethod.AppendChild(xmlComment);

            XmlNode xmlResult = doc.CreateNode(XmlNodeType.Element, "Return", null);
            XmlNode xmlResultComment = doc.CreateNode(XmlNodeType.Element, "Comment", null);
            xmlResult.AppendChild(xmlResultComment);
            
            // ReturnType and Type together describe the result as an IList of the list item class.
            XmlAttribute attributeResultReturnType = doc.CreateAttribute("ReturnType");
            attributeResultReturnType.Value = "IList";
            xmlResult.Attributes.Append(attributeResultReturnType);

            XmlAttribute attributeResultType = doc.CreateAttribute("Type");
            attributeResultType.Value = this.ListItemModel;
            xmlResult.Attributes.Append(attributeResultType);

            xmlSelectMethod.AppendChild(xmlResult);

            
            XmlNode xmlSql = doc.CreateNode(XmlNodeType.Element, "Sql", null);


            XmlNode xmlQuery = doc.CreateNode(XmlNodeType.Element, "Query", null);

            // Default query selecting every column of the view; the view name is inserted exactly
            // as given, without quoting.
            string defaultSelectQuery = "SELECT * FROM " + view.Name;
            // Stored as a CDATA section so the query text is not escaped as XML markup.
            XmlCDataSection xmlQueryData = doc.CreateCDataSection(defaultSelectQuery);
            xmlQuery.AppendChild(xmlQueryData);
            xmlSql.AppendChild(xmlQuery);

            xmlSelectMethod.AppendChild(xmlSql);

            // Appended to the root, not to the ListItemModel element.
            doc.DocumentElement.AppendChild(xmlSelectMethod);
        }
        #endregion
    }
}
