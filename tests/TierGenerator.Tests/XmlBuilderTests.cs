/*
 * Exercises XmlBuilder, which turns a table's and a view's column lists into a tier-model file
 * under the example solution. The first test sets the builder's names and key columns and
 * generates the file. It then checks how column types, lengths and nullability map into it, and
 * feeds the file to ServiceBuilder to show the result is usable. The second test shows that a
 * missing namespace stops generation before any path is recorded.
 */
using System.Collections.Generic;
using System.IO;
using InvalidDataException = TierGenerator.Common.Exception.InvalidDataException;
using System.Xml;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Generate.XmlModel;
using TierGenerator.Model.DataBase;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// The window's xml step: database columns to a tier model.
    /// </summary>
    public class XmlBuilderTests
    {
        [Fact]
        public void ColumnsBecomeATierModelThatServiceBuilderAccepts()
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                // Deleting the example's model first means the file loaded below can only be the
                // one GenerateXmlModel wrote.
                File.Delete(example.ModelFile);
                // The -1 lengths on Photo and Notes are expected to be written as "max", and the
                // nvarchar length 100 for Name is expected back as C# Length 50.
                IList<ColumnListItemModel> tableColumns = new List<ColumnListItemModel> {
                    Column("CustomerId", "int", false, 4), Column("Name", "nvarchar", false, 100),
                    Column("Photo", "varbinary", true, -1), Column("CreatedOn", "datetime", true, 8) };
                IList<ColumnListItemModel> viewColumns = new List<ColumnListItemModel> {
                    Column("CustomerId", "int", false, 4), Column("Name", "nvarchar", false, 100), Column("Notes", "varchar", true, -1) };
                XmlBuilder builder = new XmlBuilder(example.Settings);
                builder.Namespace = "Sales";
                builder.ServiceName = "Customer";
                builder.InfoModel = "CustomerInfo";
                // Both keys are the first column of their list, CustomerId in each case.
                builder.ItemKeyColumn = tableColumns[0];
                builder.ListItemModel = "CustomerListItem";
                builder.ListItemKeyColumn = viewColumns[0];

                builder.GenerateXmlModel(new TableListItemModel("tblSales_Customer", 1), tableColumns,
                    new TableListItemModel("vwSales_Customer", 2), viewColumns);

                // The output is expected to land on the example's own model file, so the later
                // steps read the same file.
                Assert.Equal(example.ModelFile, builder.XmlModelFilePath);
                XmlDocument doc = new XmlDocument();
                doc.Load(example.ModelFile);
                Assert.Equal("CustomerId", doc.SelectSingleNode("/TierModel/ItemModel/KeyProperty/Db/@DbName").Value);
                Assert.Equal("50", doc.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='Name']/CSharp/@Length").Value);
                Assert.Equal("max", doc.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='Photo']/Db/@Length").Value);
                Assert.Equal("max", doc.SelectSingleNode("/TierModel/ListItemModel/Property[Db/@DbName='Notes']/Db/@Length").Value);
                // The nullable CreatedOn datetime column maps to the nullable C# type DateTime?.
                Assert.Equal("DateTime?", doc.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='CreatedOn']/CSharp/@CSharpType").Value);
                // For service Customer, the top-level select method is expected to be named
                // GetCustomerList.
                Assert.Equal("GetCustomerList", doc.SelectSingleNode("/TierModel/SelectMethod/@Name").Value);

                // Generating the service from the written file checks that ServiceBuilder accepts
                // it. The assertions below look for the select method in the Dal code and for the
                // list-item model class.
                new ServiceBuilder(example.Settings).GenerateService(builder.XmlModelFilePath);

                Assert.Contains("GetCustomerList", example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs"));
                Assert.True(File.Exists(example.SolutionFile("Model", "Sales", "CustomerListItem.ntg.cs")));
            }
        }

        [Fact]
        public void MissingNamespaceIsRefused()
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                XmlBuilder builder = new XmlBuilder(example.Settings);
                builder.ServiceName = "Customer";
                builder.InfoModel = "CustomerInfo";

                // The null view arguments do not change the error, so the namespace check comes
                // before the view is used.
                InvalidDataException error = Assert.Throws<InvalidDataException>(() => builder.GenerateXmlModel(
                    new TableListItemModel("tblSales_Customer", 1), new List<ColumnListItemModel>(), null, null));

                Assert.Equal("Namespace is not defined!", error.Message);
                // A refused call leaves XmlModelFilePath unset.
                Assert.Null(builder.XmlModelFilePath);
            }
        }

        /// <summary>
        /// Builds a column model from the four values each test column needs.
        /// </summary>
        private static ColumnListItemModel Column(string name, string type, bool isNullable, int length)
        {
            ColumnListItemModel column = new ColumnListItemModel();
            column.Name = name;
            column.Type = type;
            column.IsNullable = isNullable;
            column.Length = length;
            return column;
        }
    }
}
