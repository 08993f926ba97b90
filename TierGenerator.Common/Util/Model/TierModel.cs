/*
 * Holds what is known about one tier while its code is generated: solution, settings, namespace,
 * service name, model path and the source XmlDocument. It also holds lists of declarations,
 * includes, item infos, list items, and select, update and delete UDFs. The constructor starts
 * each of these lists empty, so the lookups can iterate without null checks. AdditionalUsingString
 * derives using directives from the declarations. GetDeclaredTypeAttributes classifies a type name
 * as simple, local to this tier or from an included service, and GetItemInfoByName and
 * GetListItemByName find local items by class name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Settings;

namespace TierGenerator.Common.Util.Model
{
    public class TierModel
    {
        #region Constructors

        public TierModel()
        {
            additionalUsingString = String.Empty;
            declarationList = new List<Declaration>();
            includeList = new List<Include>();
            itemInfoList = new List<ItemInfo>();
            listItemList = new List<ListItem>();
            selectMethodList = new List<UdfInfo>();
            updateMethodList = new List<UdfInfo>();
            deleteMethodList = new List<UdfInfo>();
        }

        #endregion

        #region Properties

        private string _solution;

        public string Solution
        {
            get { return _solution; }
            set { _solution = value; }
        }

        private TierGeneratorSettings _settings;

        public TierGeneratorSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        private string _namespace;

        public string Namespace
        {
            get { return _namespace; }
            set { _namespace = value; }
        }

        private string _serviceName;

        public string ServiceName
        {
            get { return _serviceName; }
            set { _serviceName = value; }
        }

        private string _modelPath;

        public string ModelPath
        {
            get { return _modelPath; }
            set { _modelPath = value; }
        }

        private XmlDocument xmlDoc;

        public XmlDocument XmlDocument
        {
            get { return xmlDoc; }
            set { xmlDoc = value; }
        }


        /// <summary>
        /// Cache for AdditionalUsingString; the empty string also means "not computed yet".
        /// </summary>
        String additionalUsingString;

        public string AdditionalUsingString
        {
            get
            {
                // Built on first read. Once a non-empty result is cached, later changes to
                // DeclarationList are not reflected, while an empty result is rebuilt on every
                // read.
                if (String.IsNullOrEmpty(additionalUsingString))
                {
                    StringBuilder usingSb = new StringBuilder(500);

                    IList<string> visitedNamespaceList = new List<string>();

                    foreach (Declaration declaration in declarationList)
                    {
                        // Each FullType must contain a dot for this call to succeed.
                        string _namespace = ServiceBuilderHelper.GetNamespaceFromFullTypeName(declaration.FullType);

                        // check that the namespace was not processed yet
                        bool isVisited = false;
                        // Comparison is exact and case-sensitive, and each namespace keeps its
                        // first position. "Shop.A.X", "Shop.B.Y" and "Shop.A.Z" give "using
                        // Shop.A;" then "using Shop.B;".
                        foreach (string visitedNamespace in visitedNamespaceList)
                        {
                             if (_namespace.Equals(visitedNamespace)) 
                             {
                                 isVisited = true;
                                 break;   
                             }
                        }

                        // generate the using string
                        if (!isVisited)
                        {
                            usingSb.AppendLine(String.Format("using {0};", _namespace));
                            visitedNamespaceList.Add(_namespace);
                        }
                    }

                    additionalUsingString = usingSb.ToString();
                }

                return additionalUsingString;
            }
        }


        IList<Declaration> declarationList;

        public IList<Declaration> DeclarationList
        {
            get { return declarationList; }
            set { declarationList = value; }
        }


        IList<Include> includeList;

        public IList<Include> IncludeList
        {
            get { return includeList; }
            set { includeList = value; }
        }


        IList<ItemInfo> itemInfoList;

        public IList<ItemInfo> ItemInfoList
        {
            get { return itemInfoList; }
            set { itemInfoList = value; }
        }


        IList<ListItem> listItemList;

        public IList<ListItem> ListItemList
        {
            get { return listItemList; }
            set { listItemList = value; }
        }


        IList<UdfInfo> selectMethodList;

        public IList<UdfInfo> SelectMethodList
        {
            get { return selectMethodList; }
            set { selectMethodList = value; }
        }


        IList<UdfInfo> updateMethodList;

        public IList<UdfInfo> UpdateMethodList
        {
            get { return updateMethodList; }
            set { updateMethodList = value; }
        }

        IList<UdfInfo> deleteMethodList;

        public IList<UdfInfo> DeleteMethodList
        {
            get { return deleteMethodList; }
            set { deleteMethodList = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Checks in a fixed order and stops at the first hit: simple types, including enums, then
        /// local ItemInfo and ListItem class names, then included items. Unknown names get back the
        /// same values as an empty name. Class names compare exactly and case-sensitively, whereas
        /// simple-type names match in any casing.
        /// </summary>
        public ItemAttributes GetDeclaredTypeAttributes(string type)
        {
            if (String.IsNullOrEmpty(type))
            {
                return new ItemAttributes(false, false, false, String.Empty);
            }

            ItemAttributes attr = new ItemAttributes(false, false, false, String.Empty);

            // simple types
            {
                if (CSharpTypeHelper.IsSimpleType(CSharpTypeHelper.GetCSharpTypeEnum(type)))
                {
                    attr.IsLocal = true;
                    return attr;
                }
            }

            // local ItemInfo & ListItem
            {
                // ItemInfo is searched before ListItem, so a class name present in both lists is
                // reported as an ItemInfo.
                foreach (ItemInfo info in ItemInfoList)
                {
                    if (info.ClassName == type)
                    {
                        attr.IsLocal = true;
                        attr.IsItemInfo = true;
                        return attr;
                    }
                }

                foreach (ListItem listItem in ListItemList)
                {
                    if (listItem.ClassName == type)
                    {
                        attr.IsLocal = true;
                        attr.IsListItem = true;
                        return attr;
                    }
                }
            }

            // remote ItemInfo & ListItem
            {
                // An included type is never local. IsItemInfo is true only when the item's runtime
                // type is exactly ItemInfo, so a derived class reports false, and IsListItem is
                // left as constructed.
                foreach (Include included in IncludeList)
                {
                    if (included.Item.ClassName == type)
                    {
                        attr.IsLocal = false;
                        attr.IsItemInfo = included.Item.GetType().Equals(typeof(ItemInfo));
                        attr.IncludeServiceName = included.ServiceName;
                        return attr;
                    }
                }
            }

            // No match anywhere, so the attributes come back exactly as constructed above.
            return attr;
        }

        /// <summary>
        /// Retrieve the ItemInfo by it's name. If not found returns null
        /// </summary>
        /// <param name="itemInfoName">ItemInfo name</param>
        /// <returns>ItemInfo object of null if not found</returns>
        public ItemInfo GetItemInfoByName(string itemInfoName)
        {
            // Linear search by exact, case-sensitive class name; with duplicate names, the
            // earliest in the list wins.
            foreach (ItemInfo itemInfo in ItemInfoList)
            {
                if (itemInfo.ClassName == itemInfoName)
                {
                    return itemInfo;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first ListItem whose ClassName equals listItemName exactly, or null when
        /// none does.
        /// </summary>
        public ListItem GetListItemByName(string listItemName)
        {
            foreach (ListItem listItem in ListItemList)
            {
                if (listItem.ClassName == listItemName)
                {
                    return listItem;
                }
            }

            return null;
        }

        #endregion
    }
    
}
