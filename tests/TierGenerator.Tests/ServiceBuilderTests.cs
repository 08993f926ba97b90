using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using TierGenerator.Common.Util.Generate;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// The console programs' job: settings loaded, then ServiceBuilder.GenerateService on the example model.
    /// </summary>
    public class ServiceBuilderTests
    {
        [Fact]
        public void MsSqlGeneratesEveryLayerAndUpdatesTheProjects()
        {
            using (ExampleSolution example = new ExampleSolution("MsSQL"))
            {
                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                foreach (string file in new[] {
                    "Model/Sales/CustomerInfo.cs", "Model/Sales/CustomerInfo.ntg.cs",
                    "Model/Sales/CustomerListItem.cs", "Model/Sales/CustomerListItem.ntg.cs",
                    "Model/Sales/Resources/CustomerInfo.resx", "Model/Sales/Resources/CustomerInfo.de.resx",
                    "IDal/Sales/ICustomerServiceDal.cs", "IDal/Sales/ICustomerServiceDal.ntg.cs",
                    "Bll/Sales/CustomerService.cs", "Bll/Sales/CustomerService.ntg.cs",
                    "Dal/Sales/CustomerServiceDal.cs", "Dal/Sales/CustomerServiceDal.ntg.cs" })
                {
                    Assert.True(File.Exists(example.SolutionFile(file)), file);
                }
                Assert.Equal(new[] { example.SolutionFile("Model", "Model.csproj") }, Directory.GetFiles(example.SolutionFile("Model")));

                Assert.Contains(@"<Compile Include=""Sales\CustomerInfo.cs"" />", example.Read("Model", "Model.csproj"));
                Assert.Contains(@"<DependentUpon>CustomerListItem.cs</DependentUpon>", example.Read("Model", "Model.csproj"));
                Assert.Contains(@"CustomerInfo.de.resx"" />", example.Read("Model", "Model.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\ICustomerServiceDal.ntg.cs"">", example.Read("IDal", "IDal.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\CustomerService.cs"" />", example.Read("Bll", "Bll.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\CustomerServiceDal.cs"" />", example.Read("Dal", "Dal.csproj"));

                string facade = example.Read("Bll", "ServiceFacade.cs");
                Assert.Contains("public static CustomerService CustomerService", facade);
                Assert.Contains("internal static CustomerService GetCustomerService(Session session)", facade);
                Assert.Contains("public static OrderService OrderService", facade);

                string dal = example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs");
                Assert.Contains("namespace Shop.MsSqlDal.Sales", dal);
                Assert.Contains("public CustomerInfoModel GetCustomerInfoByCustomerId(ISession session, int customerId)", dal);
                Assert.Contains("RenameCustomer", dal);
                Assert.Contains("DeleteCustomersCreatedBefore", dal);
                Assert.Contains("GetCustomersByName", example.Read("Bll", "Sales", "CustomerService.ntg.cs"));
            }
        }

        [Fact]
        public void MsAccessWritesAnOleDbDal()
        {
            using (ExampleSolution example = new ExampleSolution("MsAccess"))
            {
                string model = File.ReadAllText(example.ModelFile)
                    .Replace("DbType=\"int\"", "DbType=\"Integer\"")
                    .Replace("DbType=\"nvarchar\"", "DbType=\"WChar\"")
                    .Replace("DbType=\"datetime\"", "DbType=\"Date\"");
                File.WriteAllText(example.ModelFile, model);
                string dalProject = example.Read("Dal", "Dal.csproj");

                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                string dal = example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs");
                Assert.Contains("using System.Data.OleDb;", dal);
                Assert.Contains("new OleDbParameter(\"CustomerId\", OleDbType.Integer", dal);
                Assert.DoesNotContain("SqlParameter(", dal);
                Assert.True(File.Exists(example.SolutionFile("Dal", "Sales", "CustomerServiceDal.cs")));
                Assert.Equal(dalProject, example.Read("Dal", "Dal.csproj"));
                Assert.True(File.Exists(example.SolutionFile("Model", "Sales", "CustomerInfo.ntg.cs")));
            }
        }

        [Fact]
        public void SecondRunKeepsHandWrittenFilesAndAddsNoEntryTwice()
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                ServiceBuilder builder = new ServiceBuilder(example.Settings);
                builder.GenerateService(example.ModelFile);
                string[] handWritten = { "Model/Sales/CustomerInfo.cs", "IDal/Sales/ICustomerServiceDal.cs", "Bll/Sales/CustomerService.cs", "Dal/Sales/CustomerServiceDal.cs" };
                foreach (string file in handWritten)
                {
                    File.WriteAllText(example.SolutionFile(file), "// hand-written");
                }
                File.WriteAllText(example.SolutionFile("Model/Sales/CustomerInfo.ntg.cs"), "// stale");

                builder.GenerateService(example.ModelFile);

                foreach (string file in handWritten)
                {
                    Assert.Equal("// hand-written", example.Read(file));
                }
                Assert.NotEqual("// stale", example.Read("Model/Sales/CustomerInfo.ntg.cs"));
                Assert.Equal(1, Count(example.Read("Model", "Model.csproj"), @"Include=""Sales\CustomerInfo.ntg.cs"""));
                Assert.Equal(1, Count(example.Read("Model", "Model.csproj"), @"CustomerInfo.resx"""));
                Assert.Equal(1, Count(example.Read("IDal", "IDal.csproj"), @"Include=""Sales\ICustomerServiceDal.cs"""));
                Assert.Equal(1, Count(example.Read("Bll", "Bll.csproj"), @"Include=""Sales\CustomerService.ntg.cs"""));
                Assert.Equal(1, Count(example.Read("Dal", "Dal.csproj"), @"Include=""Sales\CustomerServiceDal.cs"""));
                Assert.Equal(1, Count(example.Read("Bll", "ServiceFacade.cs"), "public static CustomerService"));
            }
        }

        [Fact]
        public void GuidKeyIsMadeByTheInsertAndACustomTypeKeepsItsName()
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                XmlDocument model = new XmlDocument();
                model.Load(example.ModelFile);
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/KeyProperty/CSharp")).SetAttribute("CSharpType", "Guid");
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/KeyProperty/Db")).SetAttribute("DbType", "uniqueidentifier");
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='Email']/CSharp")).SetAttribute("CSharpType", "EmailAddress");
                model.Save(example.ModelFile);

                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                Assert.Contains("DECLARE @CustomerId UNIQUEIDENTIFIER; SET @CustomerId = NEWID(); INSERT INTO [tblSales_Customer]",
                    example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs"));
                Assert.Contains("public EmailAddress Email", example.Read("Model", "Sales", "CustomerInfo.ntg.cs"));
            }
        }

        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }
    }
}
