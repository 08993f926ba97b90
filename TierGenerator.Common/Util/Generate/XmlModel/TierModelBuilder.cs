/*
 * Parses a tier XML model file into a TierModel, then checks the result. The model collects
 * declarations, item models, list item models, includes of other model files, and custom select,
 * update and delete methods. Parse runs these steps in a fixed order against the XmlDocument
 * stored on the model. Includes are resolved recursively by child builders that keep a link to
 * their parent. An include naming a file already being parsed higher up the chain reuses that
 * ancestor's model instead of parsing the file again. Missing or malformed input ends in an
 * exception, mostly InvalidDataException.
 */
using System;
using System.Xml;
using TierGenerator.Common.Util.Model;
using TierGenerator.Common.Util.Settings;
using System.IO;

namespace TierGenerator.Common.Util.Generate.XmlModel
{
    public class TierModelBuilder
    {
        #region Fields

        /// <summary>
        /// The builder of the file that included this one, or null for the root builder.
        /// TryGetParentFromPath walks the chain these links form.
        /// </summary>
        TierModelBuilder parentTierModelBuilder;

        TierModel tierModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Seeds the model with the solution name, file path and settings. Nothing is read from
        /// disk until Parse is called.
        /// </summary>
        public TierModelBuilder(TierGeneratorSettings _settings, string _tierXmlModelPath)
        {
            tierModel = new TierModel();

            TierModel.Solution = _settings.Solution;
            TierModel.ModelPath = _tierXmlModelPath;
            TierModel.Settings = _settings;
        }

        /// <summary>
        /// Used only for included files, so that the child can find its ancestors by path and does
        /// not parse them again.
        /// </summary>
        TierModelBuilder(TierModelBuilder parentTierModelBuilder, TierGeneratorSettings _settings, string _tierXmlModelPath) :
            this(_settings, _tierXmlModelPath)
        {
            this.parentTierModelBuilder = parentTierModelBuilder;
        }

        #endregion

        #region Properties

        public TierModel TierModel
        {
            get { return tierModel; }
            set { tierModel = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Item and list item models are parsed before includes for a reason. If an include leads
        /// back to an ancestor, that ancestor's model is reused while its own Parse is still
        /// running. Lookups in it can only find what it has already parsed. Validate runs last
        /// because it inspects every list filled above.
        /// </summary>
        public void Parse()
        {
            if (!File.Exists(TierModel.ModelPath))
            {
                throw new InvalidDataException(string.Format("File {0} does not exists.", TierModel.ModelPath));
            }

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(TierModel.ModelPath);

            XmlNode documentElement = xmlDocument.DocumentElement;

            TierModel.XmlDocument = xmlDocument;
            // Namespace and ServiceName are required on the root element. If either is missing, a
            // NullReferenceException is thrown.
            TierModel.Namespace = documentElement.Attributes["Namespace"].Value;
            TierModel.ServiceName = documentElement.Attributes["ServiceName"].Value;

            ParseDeclaration();
            ParseInfoModel();
            ParseListItemModel();
            ParseIncludes();

            ParseUdf();

            Validate();
        }

        void ParseDeclaration()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList declarationNodeList = documentElement.SelectNodes("/TierModel/Declare");

            foreach (XmlNode declarationNode in declarationNodeList)
            {
                Declaration declaration = new Declaration();
                declaration.FullType = declarationNode.Attributes["Type"].Value;

                // skipping declarations with namespace "Common"
                string type = declaration.FullType;
                // Types under the solution's own Common.Data, Common.Exception or Common.Util
                // namespaces are not added. For example, with Solution "Shop",
                // "Shop.Common.Util.Foo" is skipped while "Shop.Orders.Foo" is kept.
                if (type.StartsWith(TierModel.Solution + ".Common.Data") ||
                    type.StartsWith(TierModel.Solution + ".Common.Exception") ||
                    type.StartsWith(TierModel.Solution + ".Common.Util")
                    )
                    continue;
                TierModel.DeclarationList.Add(declaration);
            }
        }

        void ParseIncludes()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList includeNodeList = documentElement.SelectNodes("/TierModel/Include");

            foreach (XmlNode includeNode in includeNodeList)
            {
                string path = includeNode.Attributes["Path"].Value;
                string type = includeNode.Attributes["Type"].Value;

                // Include paths are resolved against the settings' TierModelPath, not against the
                // folder of the including file.
                string xmlFileName = Path.Combine(TierModel.Settings.TierModelPath, path);

                TierModelBuilder includedTierModelBuilder = null;
                // If an ancestor already has this path, its builder is reused, which ends include
                // cycles. Otherwise a new child builder parses the file completely, including its
                // own includes and its own Validate.
                if (!TryGetParentFromPath(xmlFileName, out includedTierModelBuilder))
                {
                    includedTierModelBuilder = new TierModelBuilder(this, TierModel.Settings, xmlFileName);
                    includedTierModelBuilder.Parse();
                }

                // The named type is looked up among item models first and then among list item
                // models. If neither has it, item stays null and Validate below rejects the
                // include.
                IItem item = includedTierModelBuilder.TierModel.GetItemInfoByName(type);

                if (item == null)
                {
                    item = includedTierModelBuilder.TierModel.GetListItemByName(type);
                }

                Include include = new Include(item, includedTierModelBuilder.TierModel.Namespace, includedTierModelBuilder.TierModel.ServiceName, path, type);
                TierModel.IncludeList.Add(include);
            }
        }

        void ParseInfoModel()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList infoModelNodeList = documentElement.SelectNodes("/TierModel/ItemModel");
            foreach (XmlNode infoModelNode in infoModelNodeList)
            {
                ItemInfo info = new ItemInfo();
                // ClassName and DbTable are required. DbView, Caching, History and Equatable are
                // optional and keep ItemInfo's defaults when absent.
                info.ClassName = infoModelNode.Attributes["ClassName"].Value;
                info.DbTableName = infoModelNode.Attributes["DbTable"].Value;

                if (infoModelNode.Attributes["DbView"] != null)
                {
                    info.DbViewName = infoModelNode.Attributes["DbView"].Value;
                }

                if (infoModelNode.Attributes["Caching"] != null)
                {
                    // bool.Parse accepts only "true" or "false" in any letter case. Any other text
                    // throws a FormatException.
                    info.AllowCaching = bool.Parse(infoModelNode.Attributes["Caching"].Value);
                }
                                
                if (infoModelNode.Attributes["History"] != null)
                {
                    info.AllowHistory = bool.Parse(infoModelNode.Attributes["History"].Value);
                }

                if (infoModelNode.Attributes["Equatable"] != null)
                {
                    info.Equatable = bool.Parse(infoModelNode.Attributes["Equatable"].Value);
                }

                XmlNodeList keyPropertyNodeList = infoModelNode.SelectNodes("KeyProperty");

                // Only the first KeyProperty is read, and it becomes the first column. An item
                // model with no KeyProperty is accepted here.
                if (keyPropertyNodeList.Count > 0)
                {
                    info.ColumnList.Add(TierModelHelper.ParseColumn(this, keyPropertyNodeList[0]));
                }

                XmlNodeList propertyNodeList = infoModelNode.SelectNodes("Property");
                foreach (XmlNode propertyNode in propertyNodeList)
                {
                    info.ColumnList.Add(TierModelHelper.ParseColumn(this, propertyNode));
                }

                XmlNodeList selectMethodNodeList = infoModelNode.SelectNodes("SelectMethod");
                XmlNodeList insertMethodNodeList = infoModelNode.SelectNodes("InsertMethod");
                XmlNodeList updateMethodNodeList = infoModelNode.SelectNodes("UpdateMethod");
                XmlNodeList deleteMethodNodeList = infoModelNode.SelectNodes("DeleteMethod");

                // Each of the four standard methods must be declared exactly once. Zero
                // declarations or more than one throw.
                if (selectMethodNodeList.Count != 1)
                {
                    throw new InvalidDataException(String.Format("{0} must have only one select method declaration.",
                        info.ClassName
                        ));
                }
                if (insertMethodNodeList.Count != 1)
                {
                    throw new InvalidDataException(String.Format("{0} must have only one insert method declaration.",
                        info.ClassName
                        ));
                }
                if (updateMethodNodeList.Count != 1)
                {
                    throw new InvalidDataException(String.Format("{0} must have only one update method declaration.",
                        info.ClassName
                        ));
                }
                if (deleteMethodNodeList.Count != 1)
                {
                    throw new InvalidDataException(String.Format("{0} must have only one delete method declaration.",
                        info.ClassName
                        ));
                }

                // NeedToCreate is required on each standard method. BllAccess and DalAccess are
                // optional and keep ItemMethod's defaults when absent. Values are lower-cased
                // before Convert.ToBoolean reads them.
                info.SelectMethod.NeedToCreate = Convert.ToBoolean(selectMethodNodeList[0].Attributes["NeedToCreate"].Value.ToLower());
                if (selectMethodNodeList[0].Attributes["BllAccess"] != null)
                {
                    info.SelectMethod.BllAccess = Convert.ToBoolean(selectMethodNodeList[0].Attributes["BllAccess"].Value.ToLower());
                }
                if (selectMethodNodeList[0].Attributes["DalAccess"] != null)
                {
                    info.SelectMethod.DalAccess = Convert.ToBoolean(selectMethodNodeList[0].Attributes["DalAccess"].Value.ToLower());
                }
                
                info.InsertMethod.NeedToCreate = Convert.ToBoolean(insertMethodNodeList[0].Attributes["NeedToCreate"].Value.ToLower());
                if (insertMethodNodeList[0].Attributes["BllAccess"] != null)
                {
                    info.InsertMethod.BllAccess = Convert.ToBoolean(insertMethodNodeList[0].Attributes["BllAccess"].Value.ToLower());
                }
                if (insertMethodNodeList[0].Attributes["DalAccess"] != null)
                {
                    info.InsertMethod.DalAccess = Convert.ToBoolean(insertMethodNodeList[0].Attributes["DalAccess"].Value.ToLower());
                }
                
                info.UpdateMethod.NeedToCreate = Convert.ToBoolean(updateMethodNodeList[0].Attributes["NeedToCreate"].Value.ToLower());
                if (updateMethodNodeList[0].Attributes["BllAccess"] != null)
                {
                    info.UpdateMethod.BllAccess = Convert.ToBoolean(updateMethodNodeList[0].Attributes["BllAccess"].Value.ToLower());
                }
                if (updateMethodNodeList[0].Attributes["DalAccess"] != null)
                {
                    info.UpdateMethod.DalAccess = Convert.ToBoolean(updateMethodNodeList[0].Attributes["DalAccess"].Value.ToLower());
                }                                
                
                info.DeleteMethod.NeedToCreate = Convert.ToBoolean(deleteMethodNodeList[0].Attributes["NeedToCreate"].Value.ToLower());
                if (deleteMethodNodeList[0].Attributes["BllAccess"] != null)
                {
                    info.DeleteMethod.BllAccess = Convert.ToBoolean(deleteMethodNodeList[0].Attributes["BllAccess"].Value.ToLower());
                }
                if (deleteMethodNodeList[0].Attributes["DalAccess"] != null)
                {
                    info.DeleteMethod.DalAccess = Convert.ToBoolean(deleteMethodNodeList[0].Attributes["DalAccess"].Value.ToLower());
                }

                TierModel.ItemInfoList.Add(info);
            }
        }

        void ParseListItemModel()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList listItemModelNodeList = documentElement.SelectNodes("/TierModel/ListItemModel");
            foreach (XmlNode infoModelNode in listItemModelNodeList)
            {
                ListItem listItem = new ListItem();
                listItem.ClassName = infoModelNode.Attributes["ClassName"].Value;
                // Unlike item models, a list item model has no table attribute, and DbView is
                // required.
                listItem.DbViewName = infoModelNode.Attributes["DbView"].Value;

                XmlNodeList keyPropertyNodeList = infoModelNode.SelectNodes("KeyProperty");
                // A list item model needs exactly one KeyProperty, which is added as its first
                // column.
                if (keyPropertyNodeList.Count != 1)
                {
                    throw new InvalidDataException(string.Format("{0} must have excatly one key property.", listItem.ClassName));
                }
                else
                {
                    listItem.ColumnList.Add(TierModelHelper.ParseColumn(this, keyPropertyNodeList[0]));
                }

                XmlNodeList propertyNodeList = infoModelNode.SelectNodes("Property");
                foreach (XmlNode propertyNode in propertyNodeList)
                {
                    listItem.ColumnList.Add(TierModelHelper.ParseColumn(this, propertyNode));
                }

                TierModel.ListItemList.Add(listItem);
            }
        }

        /// <summary>
        /// Custom methods come from top-level SelectMethod, UpdateMethod and DeleteMethod elements,
        /// which are separate from the per-item method elements. Only these three kinds are read.
        /// </summary>
        void ParseUdf()
        {
            ParseSelectMethod();
            ParseUpdateMethod();
            ParseDeleteMethod();
        }

        void ParseSelectMethod()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList selectMethodNodeList = documentElement.SelectNodes("/TierModel/SelectMethod");
            foreach (XmlNode selectMethodNode in selectMethodNodeList)
            {
                UdfInfo udfInfo = new UdfInfo();
                udfInfo.Name = selectMethodNode.Attributes["Name"].Value;
                if (selectMethodNode.Attributes["BllAccess"] != null)
                {
                    udfInfo.BllAccess = Convert.ToBoolean(selectMethodNode.Attributes["BllAccess"].Value);
                }
                if (selectMethodNode.Attributes["DalAccess"] != null)
                {
                    udfInfo.DalAccess = Convert.ToBoolean(selectMethodNode.Attributes["DalAccess"].Value);
                }
                // The Comment child and the Sql/Query child are required. SelectSingleNode returns
                // null when one is missing, and reading InnerText from that null throws.
                udfInfo.Comment = selectMethodNode.SelectSingleNode("Comment").InnerText;
                udfInfo.SqlQuery = selectMethodNode.SelectSingleNode("Sql").SelectSingleNode("Query").InnerText;
                XmlNodeList propertyNodeList = selectMethodNode.SelectNodes("Property");
                foreach (XmlNode propertyNode in propertyNodeList)
                {
                    udfInfo.ColumnList.Add(TierModelHelper.ParseColumn(this, propertyNode));
                }
                XmlNode returnNode = selectMethodNode.SelectSingleNode("Return");
                // The ReturnType text is mapped to a C# type enum. For non-simple types, Type
                // takes the Type attribute if present, otherwise the raw ReturnType text. Among
                // simple types, only ENUM keeps the raw ReturnType text in Type.
                udfInfo.ReturnType = CSharpTypeHelper.GetCSharpTypeEnum(returnNode.Attributes["ReturnType"].Value);
                if (!CSharpTypeHelper.IsSimpleType(udfInfo.ReturnType))
                {
                    // If "Type" is defined then this is the correct "ResultType"
                    if (returnNode.Attributes["Type"] != null)
                    {
                        udfInfo.Type = returnNode.Attributes["Type"].Value;
                    }
                    else if (returnNode.Attributes["ReturnType"] != null)
                    {
                        udfInfo.Type = returnNode.Attributes["ReturnType"].Value;
                    }
                }
                else
                {
                    if (udfInfo.ReturnType == CSharpTypeEnum.ENUM)
                    {
                        udfInfo.Type = returnNode.Attributes["ReturnType"].Value;
                    }
                }
                TierModel.SelectMethodList.Add(udfInfo);
            }
        }

        /// <summary>
        /// Same layout as custom select methods, but without a Return element. Comment and
        /// Sql/Query are required in the same way.
        /// </summary>
        void ParseUpdateMethod()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList updateMethodNodeList = documentElement.SelectNodes("/TierModel/UpdateMethod");
            foreach (XmlNode updateMethodNode in updateMethodNodeList)
            {
                UdfInfo udfInfo = new UdfInfo();
                udfInfo.Name = updateMethodNode.Attributes["Name"].Value;
                if (updateMethodNode.Attributes["BllAccess"] != null)
                {
                    udfInfo.BllAccess = Convert.ToBoolean(updateMethodNode.Attributes["BllAccess"].Value);
                }
                if (updateMethodNode.Attributes["DalAccess"] != null)
                {
                    udfInfo.DalAccess = Convert.ToBoolean(updateMethodNode.Attributes["DalAccess"].Value);
                }
                udfInfo.Comment = updateMethodNode.SelectSingleNode("Comment").InnerText;
                udfInfo.SqlQuery = updateMethodNode.SelectSingleNode("Sql").SelectSingleNode("Query").InnerText;
                XmlNodeList propertyNodeList = updateMethodNode.SelectNodes("Property");
                foreach (XmlNode propertyNode in propertyNodeList)
                {
                    udfInfo.ColumnList.Add(TierModelHelper.ParseColumn(this, propertyNode));
                }
                TierModel.UpdateMethodList.Add(udfInfo);
            }
        }

        /// <summary>
        /// Mirrors ParseUpdateMethod for top-level DeleteMethod elements and fills
        /// DeleteMethodList.
        /// </summary>
        void ParseDeleteMethod()
        {
            XmlNode documentElement = TierModel.XmlDocument.DocumentElement;
            XmlNodeList deleteMethodNodeList = documentElement.SelectNodes("/TierModel/DeleteMethod");
            foreach (XmlNode deleteMethodNode in deleteMethodNodeList)
            {
                UdfInfo udfInfo = new UdfInfo();
                udfInfo.Name = deleteMethodNode.Attributes["Name"].Value;
                if (deleteMethodNode.Attributes["BllAccess"] != null)
                {
                    udfInfo.BllAccess = Convert.ToBoolean(deleteMethodNode.Attributes["BllAccess"].Value);
                }
                if (deleteMethodNode.Attributes["DalAccess"] != null)
                {
                    udfInfo.DalAccess = Convert.ToBoolean(deleteMethodNode.Attributes["DalAccess"].Value);
                }
                udfInfo.Comment = deleteMethodNode.SelectSingleNode("Comment").InnerText;
                udfInfo.SqlQuery = deleteMethodNode.SelectSingleNode("Sql").SelectSingleNode("Query").InnerText;
                XmlNodeList propertyNodeList = deleteMethodNode.SelectNodes("Property");
                foreach (XmlNode propertyNode in propertyNodeList)
                {
                    udfInfo.ColumnList.Add(TierModelHelper.ParseColumn(this, propertyNode));
                }
                TierModel.DeleteMethodList.Add(udfInfo);
            }
        }

        /// <summary>
        /// Runs three checks on the finished model, and the first failure throws an
        /// InvalidDataException.
        /// </summary>
        void Validate()
        {
            foreach (ListItem listItem in TierModel.ListItemList)
            {
                foreach (ColumnInfo columnInfo in listItem.ColumnList)
                {
                    // No column of any list item model may have the BLOB type.
                    if (columnInfo.CSharpColumn.Type == CSharpTypeEnum.BLOB)
                    {
                        throw new InvalidDataException(String.Format("{0} ListItemModel must not have blob fields",
                            listItem.ClassName));
                    }
                }
            }

            // Compares every ordered pair of distinct entries, so each duplicate pair is reached
            // twice but throws on the first. Two entries with equal ShortType are rejected even
            // when their FullType differs.
            foreach (Declaration first in TierModel.DeclarationList)
            {
                foreach (Declaration second in TierModel.DeclarationList)
                {
                    if (object.ReferenceEquals(first, second))
                        continue; // skip test for same obect

                    if (first.ShortType == second.ShortType)
                    {
                        throw new InvalidDataException(String.Format("Declarations with the same name {0} is not allowed ListItemModel must not have blob fields",
                            first.ShortType));
                    }
                    if (first.FullType == second.FullType)
                    {
                        throw new InvalidDataException(String.Format("Declarations with the same name {0} is not allowed ListItemModel must not have blob fields",
                            first.FullType));
                    }
                }
            }

            // Rejects includes whose type was not found among the included file's item or list
            // item models.
            foreach (Include include in TierModel.IncludeList)
            {
                if (include.Item == null)
                {
                    throw new InvalidDataException(String.Format("Include type {0} is not in the Path \"{1}\"",
                        include.Type, include.Path
                        ));
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor whose ModelPath matches,
        /// compared as a case-insensitive string. Example: if root A includes B and B includes A,
        /// B's builder matches its parent A and reuses A's builder. Only ancestors are checked, so
        /// a file included from two separate branches is parsed twice. Paths must also match as
        /// text: a different spelling of the same file does not match.
        /// </summary>
        bool TryGetParentFromPath(string xmlModelPath, out TierModelBuilder parentTierModelBuilder)
        {
            parentTierModelBuilder = null;
            if (this.parentTierModelBuilder != null)
            {
                if (string.Compare(this.parentTierModelBuilder.TierModel.ModelPath, xmlModelPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    parentTierModelBuilder = this.parentTierModelBuilder;
                    return true;
                }
                else
                {
                    return this.parentTierModelBuilder.TryGetParentFromPath(xmlModelPath, out parentTierModelBuilder);
                }
            }

            return false;
        }

        #endregion
    }
}
