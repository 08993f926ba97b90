/*
 * Describes one entry of a C# project file and derives three strings from it: the MSBuild item XML
 * and two XPath queries that locate such entries. Name, Path, Type, Parent and Dependency are set
 * through the constructors or properties. GenericXpath, Xpath and Xml are computed from those
 * inputs on first read and then cached. Set the inputs before any derived string is first read.
 */
using System;
using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

namespace TierGenerator.Common.Util.Generate
{
    class ProjectItem
    {
        #region Underlying fields

        private String name;
        private String path;
        private ProjectItem parent;
        private ProjectItemDependencies dependency;
        private ProjectItemTypes type;
        private String genericXpath;
        private String xpath;
        private String xml;

        #endregion

        #region Properties

        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        public String Path
        {
            get { return path; }
            set { path = value; }
        }

        public ProjectItem Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public ProjectItemDependencies Dependency
        {
            get { return dependency; }
            set { dependency = value; }
        }

        public ProjectItemTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Interlocked.CompareExchange stores the computed string only while the field is still
        /// null. Concurrent first readers may each build the string, but all of them return the
        /// first value stored. Later changes to Type or Path do not refresh the cached value.
        /// </summary>
        public String GenericXpath
        {
            get
            {
                if (String.IsNullOrEmpty(genericXpath))
                    Interlocked.CompareExchange(ref genericXpath, GetGenericXpath(), null);
                
                return genericXpath;
            }
        }

        public String Xpath
        {
            get
            {
                if (String.IsNullOrEmpty(xpath))
                    Interlocked.CompareExchange(ref xpath, GetXpath(), null);
                
                return xpath;
            }
        }

        public String Xml
        {
            get
            {
                if (String.IsNullOrEmpty(xml))
                    Interlocked.CompareExchange(ref xml, GetXml(), null);
                
                return xml;
            }
        }

        #endregion

        #region Constructors
 
        public ProjectItem(String name, String path, ProjectItemTypes type)
        {
            this.name = name;
            this.path = path;
            this.type = type;
        }

        public ProjectItem(String name, String path, ProjectItemTypes type, ProjectItem parent, ProjectItemDependencies dependency)
        {
            this.name = name;
            this.path = path;
            this.type = type;
            this.parent = parent;
            this.dependency = dependency;
        }
        
        #endregion

        #region Private Methods

        /// <summary>
        /// Without a Parent the item is a self-closing element; for example, Type Compile and Path
        /// Sales\Order.cs give &lt;Compile Include="Sales\Order.cs" /&gt;. With a Parent, the child
        /// tags depend on Dependency.
        /// </summary>
        private String GetXml()
        {
            if (Parent == null)
            {
                return String.Format("<{0} Include=\"{1}\" />", Type.ToString(), Path);
            }
            else
            {
                switch (Dependency)
                {
                    // Designer emits only a SubType of Designer and no DependentUpon link to the
                    // parent.
                    case ProjectItemDependencies.Designer:
                        return String.Format("<{0} Include=\"{1}\">\r\n  <SubType>{2}</SubType>\r\n</{0}>\r\n", Type.ToString(), Path, Dependency);

                    case ProjectItemDependencies.ResourceDesigner:
                        return String.Format("<{0} Include=\"{1}\">\r\n  <AutoGen>True</AutoGen>\r\n  <DesignTime>True</DesignTime>\r\n  <DependentUpon>{2}</DependentUpon>\r\n</{0}>\r\n", Type.ToString(), Path, Parent.Name);

                    // Any other dependency, such as Code, writes DependentUpon with the parent's
                    // name plus a SubType holding the enum name; for example, Order.ntg.cs under
                    // Order.cs with SubType Code.
                    default:
                        return String.Format("<{0} Include=\"{1}\">\r\n  <DependentUpon>{2}</DependentUpon>\r\n  <SubType>{3}</SubType>\r\n</{0}>\r\n", Type.ToString(), Path, Parent.Name, Dependency);
                }
            }
        }

        /// <summary>
        /// Matches every item element of this Type in any ItemGroup. Whatever evaluates the query
        /// must bind the ServiceBuilderHelper prefix to the project XML namespace.
        /// </summary>
        private String GetGenericXpath()
        {
            return String.Format("/{0}:Project/{0}:ItemGroup/{0}:{1}", ServiceBuilderHelper.CSPROJ_XMLNS_ABBR, Type.ToString());
        }

        private String GetXpath()
        {
            return String.Format("/{0}:Project/{0}:ItemGroup/{0}:{1}[@Include='{2}']", ServiceBuilderHelper.CSPROJ_XMLNS_ABBR, Type.ToString(), Path);
        }

        #endregion
    }
}
