/*
 * Supplies the naming, file-system and project-file steps used when writing generated service
 * code. Name helpers build service names, DAL query constant names such as "GET_ORDER_LINE_BY_ID",
 * and comma-joined parameter or argument lists. MakeNamespaceFolder and SaveToFile lay out and
 * write the output files. GetCsprojFile locates the project file, and UpdateCsprojFile adds a
 * ProjectItem to it. Before adding, IsCsprojFileContainsNode checks that the item's Xpath matches
 * nothing yet, so repeated runs do not duplicate entries.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using TierGenerator.Common.Util.Model;

namespace TierGenerator.Common.Util.Generate
{
    internal static class ServiceBuilderHelper
    {
        #region Internal constants

        internal const string CSPROJ_FILE_NAME_MASK = "*.csproj";

        /// <summary>
        /// This prefix is bound to the MSBuild namespace in both XPath lookups. Elements of a
        /// project file declaring that namespace live in it, so item XPath expressions must qualify
        /// element names with "ns:" to match anything.
        /// </summary>
        internal const string CSPROJ_XMLNS_ABBR = "ns";
        internal const string CSPROJ_XMLNS = "http://schemas.microsoft.com/developer/msbuild/2003";

        #endregion

        #region Public methods

        /// <summary>
        /// Return the name of the csproj file in the path
        /// </summary>
		/// <param name="path">Path of the project files</param>
		/// <returns>The name of the project file in the path</returns>
        public static string GetCsprojFile(string path)
        {
            // Returns the full path, not only the name, of a project file directly inside path.
            // Null, empty or missing directories raise DirectoryNotFoundException, and a directory
            // with no .csproj raises ApplicationException. When there are several, the first one
            // the file system lists is taken.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                throw new DirectoryNotFoundException(string.Format("Directory {0} not found.", path));
            }

            FileInfo[] fileInfoList = new DirectoryInfo(path).GetFiles(CSPROJ_FILE_NAME_MASK, SearchOption.TopDirectoryOnly);
            if (fileInfoList.Length == 0)
            {
                throw new ApplicationException(string.Format("There is no {0} in the directory {1}", CSPROJ_FILE_NAME_MASK, path));
            }

            return fileInfoList[0].FullName;
        }

        /// <summary>
        /// Updates CSProj file with the item file to be included.
        /// </summary>
        public static void UpdateCsprojFile(string csprojPath, ProjectItem item)
        {
            // Returns without any change when there is no item or no file, or when item.Xpath
            // already matches a node, so repeating a call with the same item has no effect.
            if (item == null ||
                string.IsNullOrEmpty(csprojPath) ||
                !File.Exists(csprojPath) ||
                IsCsprojFileContainsNode(csprojPath, item))
            {
                return;
            }

            Console.WriteLine(String.Format("Starting update {0} file with {1}", csprojPath, item.Name));

            XmlDocument doc = new XmlDocument();
            // With no resolver, external resources referenced by the file are not fetched during
            // Load.
            doc.XmlResolver = null;
            doc.Load(csprojPath);

            XPathNavigator nav = doc.CreateNavigator();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);

            // GenericXpath, unlike the Xpath used in the presence check, selects the anchor node;
            // the item's Xml is inserted as a sibling before the first match.
            XPathExpression expr = nav.Compile(item.GenericXpath);

            nsmgr.AddNamespace(CSPROJ_XMLNS_ABBR, CSPROJ_XMLNS);
            expr.SetContext(nsmgr);

            XPathNodeIterator nodes = nav.Select(expr);
            // If the anchor matches nothing the item is not added, but the document is still saved
            // back as XmlDocument serializes it.
            if (nodes.Count > 0)
            {
                nodes.MoveNext();
                nodes.Current.InsertBefore(item.Xml);
            }

            doc.Save(csprojPath);

        }

        /// <summary>
        /// Loads the project into a read-only XPathDocument with DTDs ignored and no resolver,
        /// closing the reader once loaded. It then reports whether item.Xpath selects at least one
        /// node.
        /// </summary>
        private static bool IsCsprojFileContainsNode(string csprojPath, ProjectItem item)
        {
            XPathDocument doc;
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            readerSettings.DtdProcessing = DtdProcessing.Ignore;
            readerSettings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(csprojPath, readerSettings))
            {
                doc = new XPathDocument(reader);
            }

            XPathNavigator nav = doc.CreateNavigator();
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nav.NameTable);

            XPathExpression expr = nav.Compile(item.Xpath);

            nsmgr.AddNamespace(CSPROJ_XMLNS_ABBR, CSPROJ_XMLNS);
            expr.SetContext(nsmgr);

            XPathNodeIterator nodes = nav.Select(expr);
            return nodes.Count > 0;
        }

        /// <summary>
        /// Uppercases only the first character, so "order" gives "Order"; null or empty input gives
        /// an empty string.
        /// </summary>
        public static string Capitalize(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(str.Substring(0, 1).ToUpper());
                if (str.Length > 1)
                {
                    sb.Append(str.Substring(1));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Two-character names are lowercased entirely, so "ID" gives "id". Longer names only lower
        /// their first character, so "IDs" gives "iDs" and "CustomerId" gives "customerId".
        /// </summary>
        public static string Decapitalize(string str)
        {
            if(string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            else if(str.Length == 2)
            {
                return str.ToLower();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(str.Substring(0, 1).ToLower());
                if (str.Length > 1)
                {
                    sb.Append(str.Substring(1)); 
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Strips the last dot-separated segment, so "Shop.Model.OrderInfo" gives "Shop.Model".
        /// fullType must contain a dot, because a LastIndexOf of -1 makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetNamespaceFromFullTypeName(string fullType)
        {
            int index = fullType.LastIndexOf('.');
            return fullType.Substring(0, index);
        }

        /// <summary>
        /// Replaces a case-sensitive "Info" suffix, so "CustomerInfo" gives "CustomerService".
        /// "Customer" and "Customerinfo" just get "Service" appended.
        /// </summary>
        public static string GetServiceName(string infoClassName)
        {
            if (infoClassName.EndsWith("Info"))
            {
                return infoClassName.Substring(0, infoClassName.Length - 4) + "Service";
            }
            return infoClassName + "Service";
        }

        /// <summary>
        /// Uses the last namespace segment, so "Shop.Sales.Orders" gives "OrdersService"; a name
        /// with no dot is used whole.
        /// </summary>
        public static string GetServiceNameByNamespace(string _namespace)
        {
            string[] split = _namespace.Split('.');
            return split[split.Length - 1] + "Service";
        }

        /// <summary>
        /// Turns dots into backslashes and adds a trailing one: "Shop.Sales" gives "Shop\Sales\",
        /// and "Shop" gives "Shop\".
        /// </summary>
        private static string GetNamespaceSubFolder(string _namespace)
        {
            int index = _namespace.LastIndexOf(".");
            if (index == -1)
            {
                return _namespace + "\\";
            }
            return Regex.Replace(_namespace, "\\.", "\\") + "\\";
        }

        /// <summary>
        /// Creates the folder for the namespace and returns the new path to the folder
        /// </summary>
        /// <param name="_path">Folder to put the namespace in</param>
        /// <param name="_namespace">The namespace</param>
        /// <returns>The path to the namespace folder</returns>
        public static string MakeNamespaceFolder(string _path, string _namespace)
        {
            string subPath = ServiceBuilderHelper.GetNamespaceSubFolder(_namespace);

            // Each "segment\" match becomes one folder level, created parent first when missing.
            // _path is concatenated directly, so it needs a trailing separator: "C:\out\" with
            // "Shop.Sales" returns "C:\out\Shop\Sales\".
            MatchCollection mc = Regex.Matches(subPath, "(\\w+)\\\\");
            string tmpPath = _path;
            foreach (Match m in mc)
            {
                tmpPath += m.Groups[1].Value + Path.DirectorySeparatorChar;
                if (!Directory.Exists(tmpPath))
                {
                    Directory.CreateDirectory(tmpPath);
                }
            }
            return tmpPath;
        }

        public static void SaveToFile(string filePath, string str)
        {
            // Any existing file is removed first, so the file ends up holding only str, written
            // with File.WriteAllText's default encoding.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            File.WriteAllText(filePath, str);
        }

        /// <summary>
        /// Drops a case-sensitive "Item" suffix, so "OrderListItem" gives "OrderList"; other names
        /// pass through unchanged.
        /// </summary>
        public static string GetListServiceName(string fullClassName)
        {
            if (fullClassName.EndsWith("Item"))
            {
                return fullClassName.Substring(0, fullClassName.Length-4);
            }
            return fullClassName;
        }

        /// <summary>
        /// Method names convert like class names, so "GetActiveOrders" gives "GET_ACTIVE_ORDERS".
        /// </summary>
        public static string GetMethodDalQueryConstantName(string selectMethodName)
        {
            return ConvertNameToDalConstant(selectMethodName);
        }

        /// <summary>
        /// Only className is split into words; key is just uppercased, so ("OrderLine",
        /// "customerId") gives "GET_ORDER_LINE_BY_CUSTOMERID".
        /// </summary>
        public static string GetSelectDalQueryConstantName(string className, string key)
        {
            StringBuilder constantName = new StringBuilder();
            constantName.Append("GET_");
            constantName.Append(ConvertNameToDalConstant(className));            
            constantName.Append("_BY_");
            constantName.Append(key.ToUpper());

            return constantName.ToString();
        }

        /// <summary>
        /// ("OrderLine", "Price", "Id") gives "GET_ORDER_LINE_PRICE_BY_ID"; column and key are
        /// uppercased without word splitting.
        /// </summary>
        public static string GetSelectOneColumnDalQueryConstantName(string className, string columnName, string key)
        {
            StringBuilder constantName = new StringBuilder();
            constantName.Append("GET_");
            constantName.Append(ConvertNameToDalConstant(className));
            constantName.Append("_");
            constantName.Append(columnName.ToUpper());
            constantName.Append("_BY_");
            constantName.Append(key.ToUpper());

            return constantName.ToString();
        }

        /// <summary>
        /// "OrderLine" gives "INSERT_ORDER_LINE"; the UPDATE and DELETE names below follow the same
        /// pattern.
        /// </summary>
        public static string GetInsertDalQueryConstantName(string className)
        {
            StringBuilder constantName = new StringBuilder();
            constantName.Append("INSERT_");
            constantName.Append(ConvertNameToDalConstant(className));

            return constantName.ToString();
        }

        public static string GetUpdateDalQueryConstantName(string className)
        {
            StringBuilder constantName = new StringBuilder();
            constantName.Append("UPDATE_");
            constantName.Append(ConvertNameToDalConstant(className));

            return constantName.ToString();
        }

        public static string GetDeleteDalQueryConstantName(string className, string key)
        {
            StringBuilder constantName = new StringBuilder();
            constantName.Append("DELETE_");
            constantName.Append(ConvertNameToDalConstant(className));
            constantName.Append("_BY_");
            constantName.Append(key.ToUpper());

            return constantName.ToString();
        }

        /// <summary>
        /// Each word starts at a run of capitals followed by lowercase letters, and words are
        /// joined with underscores, so "OrderLine" gives "ORDER_LINE". Characters outside the
        /// pattern are dropped: a leading lowercase word vanishes ("getOrder" gives "ORDER"),
        /// digits disappear, and an acronym merges with the next word ("XMLFile" gives "XMLFILE").
        /// </summary>
        private static string ConvertNameToDalConstant(string className)
        {
            StringBuilder constantName = new StringBuilder();
            MatchCollection mc = Regex.Matches(className, "([A-Z]+[a-z]*)");
            foreach (Match m in mc)
            {
                if(constantName.Length > 0)
                {
                    constantName.Append("_");
                }
                constantName.Append(m.Value.ToUpper());
            }
            return constantName.ToString();
        }

        /// <summary>
        /// Builds a "type name" parameter list from the CSharpType and decapitalized CSharpName
        /// attributes of each "CSharp" child element; a missing attribute throws
        /// NullReferenceException. With isBll false, every entry, the first included, is preceded
        /// by ", ". With isBll true, separators go only between entries. For example, int Id and
        /// string Name give "int id, string name", or ", int id, string name" when isBll is false.
        /// </summary>
        public static string GetPropertyCSharpFields(XmlNodeList properties, bool isBll)
        {
            StringBuilder outPropertySb = new StringBuilder();
            foreach (XmlNode node in properties)
            {

                foreach (XmlNode node2 in node.ChildNodes)
                {
                    if (node2.Name.Equals("CSharp"))
                    {
                        if (!isBll || outPropertySb.Length > 0)
                        {
                            outPropertySb.Append(", ");
                        }

                        outPropertySb.Append(string.Format("{0} {1}",
                        node2.Attributes["CSharpType"].Value,
                        Decapitalize(node2.Attributes["CSharpName"].Value)));
                    }

                }
            }

            return outPropertySb.ToString();
        }

        /// <summary>
        /// Same layout as the XML overload, but each type comes from GetCSharpTypeName for the
        /// column, so a non-empty CustomType wins over the mapped type.
        /// </summary>
        public static string GetPropertyCSharpFields(UdfInfo udf, bool isBll)
        {
            StringBuilder outPropertySb = new StringBuilder();

            foreach (ColumnInfo colInfo in udf.ColumnList)
            {
                if (!isBll || outPropertySb.Length > 0)
                {
                    outPropertySb.Append(", ");
                }

                outPropertySb.Append(string.Format("{0} {1}",
                CSharpTypeHelper.GetCSharpTypeName(colInfo.CSharpColumn),
                Decapitalize(colInfo.CSharpColumn.Name)));

            }

            return outPropertySb.ToString();
        }

        /// <summary>
        /// Builds an argument list of decapitalized CSharpName values, each preceded by ", ", so
        /// any non-empty result starts with a comma, as in ", id, name".
        /// </summary>
        public static string GetPropertyCSharpProperties(XmlNodeList properties, bool isBll)
        {
            StringBuilder outPropertySb = new StringBuilder();
            foreach (XmlNode node in properties)
            {

                foreach (XmlNode node2 in node.ChildNodes)
                {
                    if (node2.Name.Equals("CSharp"))
                    {
                        outPropertySb.Append(string.Format(", {0}",
                            Decapitalize(node2.Attributes["CSharpName"].Value)));
                    }

                }
            }

            return outPropertySb.ToString();
        }

        /// <summary>
        /// Same argument list, built from the UDF's columns instead of XML nodes.
        /// </summary>
        public static string GetPropertyCSharpProperties(UdfInfo udf, bool isBll)
        {
            StringBuilder outPropertySb = new StringBuilder();

            foreach (ColumnInfo colInfo in udf.ColumnList)
            {
                outPropertySb.Append(string.Format(", {0}",
                Decapitalize(colInfo.CSharpColumn.Name)));

            }

            return outPropertySb.ToString();
        }
        #endregion
    }
}
