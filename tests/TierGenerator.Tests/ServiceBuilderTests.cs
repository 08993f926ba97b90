/*
 * Runs ServiceBuilder.GenerateService on copies of the example model, each test inside its own
 * ExampleSolution, and checks the generated files, project entries and facade by text matches.
 * Some tests first edit the model XML, adding properties or changing types, to reach other paths
 * of the generator. AssertEveryParameterArrayIsFilled checks the parameter arrays in generated DAL
 * code, and Count proves that nothing is added twice.
 */
using System.IO;
using System.Linq;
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
                // a hand-aligned line in the facade keeps its service
                File.WriteAllText(example.SolutionFile("Bll", "ServiceFacade.cs"), example.Read("Bll", "ServiceFacade.cs").Replace("static OrderService", "static   OrderService"));
                // GenerateService takes the path of a tier model file and writes into the solution
                // that the settings point at.
                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                // Each layer gets a plain .cs file and an .ntg.cs file, and the model also gets a
                // neutral and a German resource file.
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
                // GetFiles is not recursive: the Model folder itself holds only its project, so
                // all generated files went into the Sales subfolder.
                Assert.Equal(new[] { example.SolutionFile("Model", "Model.csproj") }, Directory.GetFiles(example.SolutionFile("Model")));

                Assert.Contains(@"<Compile Include=""Sales\CustomerInfo.cs"" />", example.Read("Model", "Model.csproj"));
                // The .ntg.cs entry is nested under its plain file through DependentUpon, which is
                // why its Compile tag is written open, as the IDal check below also shows.
                Assert.Contains(@"<DependentUpon>CustomerListItem.cs</DependentUpon>", example.Read("Model", "Model.csproj"));
                Assert.Contains(@"CustomerInfo.de.resx"" />", example.Read("Model", "Model.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\ICustomerServiceDal.ntg.cs"">", example.Read("IDal", "IDal.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\CustomerService.cs"" />", example.Read("Bll", "Bll.csproj"));
                Assert.Contains(@"<Compile Include=""Sales\CustomerServiceDal.cs"" />", example.Read("Dal", "Dal.csproj"));

                string facade = example.Read("Bll", "ServiceFacade.cs");
                Assert.Contains("public static CustomerService CustomerService", facade);
                Assert.Contains("internal static CustomerService GetCustomerService(Session session)", facade);
                // OrderService, whose line was respaced before the run, is still in the facade
                // with both its members.
                Assert.Contains("public static OrderService OrderService", facade);
                Assert.Contains("internal static OrderService GetOrderService(Session session)", facade);

                string dal = example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs");
                Assert.Contains("namespace Shop.MsSqlDal.Sales", dal);
                Assert.Contains("public CustomerInfoModel GetCustomerInfoByCustomerId(ISession session, int customerId)", dal);
                Assert.Contains("RenameCustomer", dal);
                Assert.Contains("DeleteCustomersCreatedBefore", dal);
                Assert.Contains("GetCustomersByName", example.Read("Bll", "Sales", "CustomerService.ntg.cs"));
            }
        }

        [Fact]
        public void MsSqlDalFillsEveryParameterItDeclaresAndReadsWhatTheServerSends()
        {
            using (ExampleSolution example = new ExampleSolution("MsSQL"))
            {
                // Adds a separately loaded Photo, a nullable float Rating and a non-null numeric
                // Balance, inserted ahead of the select method.
                AddItemProperties(example, SeparatelyLoadedPhoto,
                    "<Property ReadOnly=\"False\"><Comment /><CSharp CSharpName=\"Rating\" CSharpType=\"float?\" /><Db DbName=\"Rating\" DbType=\"float\" IsNullable=\"True\" Length=\"8\" /></Property>",
                    "<Property ReadOnly=\"False\"><Comment /><CSharp CSharpName=\"Balance\" CSharpType=\"decimal\" /><Db DbName=\"Balance\" DbType=\"numeric\" IsNullable=\"False\" Length=\"9\" /></Property>");

                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                string dal = example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs");
                // Every parameter array the DAL allocates must have each of its slots assigned,
                // the new properties included.
                AssertEveryParameterArrayIsFilled(dal);
                // The separately loaded Photo is kept when its parameter is null, through
                // ISNULL(@Photo,Photo), so an update that never loaded the photo leaves the stored
                // one in place.
                Assert.Contains("SET CustomerId=@CustomerId, Name=@Name, Email=@Email, CreatedOn=@CreatedOn, Photo=ISNULL(@Photo,Photo), Rating=@Rating", dal);
                // SQL float is a double, so the reader calls GetDouble and casts to the C# float
                // of Rating, and only when the column is not null.
                Assert.Contains("if (!reader.IsDBNull(ordRating)) _rating = (float)reader.GetDouble(ordRating);", dal);
                // The numeric column is given SqlDbType.Decimal with the model's length of 9.
                Assert.Contains("new SqlParameter(\"Balance\", SqlDbType.Decimal, 9)", dal);
                // The getter for the separately loaded photo closes its reader before returning
                // the value.
                Assert.Matches(@"GetBinaryValue\(reader\[""Photo""\]\);\s*reader\.Close\(\);\s*return value;", dal);
            }
        }

        [Fact]
        public void MsAccessWritesAnOleDbDal()
        {
            using (ExampleSolution example = new ExampleSolution("MsAccess"))
            {
                // The SQL Server type names are swapped for OleDb ones: int to Integer, nvarchar
                // to WChar, datetime to Date.
                string model = File.ReadAllText(example.ModelFile)
                    .Replace("DbType=\"int\"", "DbType=\"Integer\"")
                    .Replace("DbType=\"nvarchar\"", "DbType=\"WChar\"")
                    .Replace("DbType=\"datetime\"", "DbType=\"Date\"");
                File.WriteAllText(example.ModelFile, model);
                AddItemProperties(example, SeparatelyLoadedPhoto);
                // Read before the run, to show later that the Access run leaves the DAL project
                // file unchanged while it still writes CustomerServiceDal.cs.
                string dalProject = example.Read("Dal", "Dal.csproj");

                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                string dal = example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs");
                Assert.Contains("using System.Data.OleDb;", dal);
                Assert.Contains("new OleDbParameter(\"CustomerId\", OleDbType.Integer", dal);
                Assert.DoesNotContain("SqlParameter(", dal);
                AssertEveryParameterArrayIsFilled(dal);
                // parameters bind by position: the key, only in the WHERE clause, comes last
                Assert.Contains("SET Name=@Name, Email=@Email, CreatedOn=@CreatedOn, Photo=IIF(ISNULL(@Photo),Photo,@Photo) WHERE CustomerId = @CustomerId", dal);
                // Name, Email, CreatedOn and Photo take slots 0 to 3 for the SET list, so the key
                // lands in slot 4.
                Assert.Contains("prms[4].Value = DataConvertHelper.GetDbValue(_customerInfo.CustomerId);", dal);
                Assert.Matches(@"GetBinaryValue\(reader\[""Photo""\]\);\s*reader\.Close\(\);\s*return value;", dal);
                Assert.Contains("MaxLengthRuleArgs(\"Name\", 50)", example.Read("Model", "Sales", "CustomerInfo.ntg.cs"));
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
                // One builder runs twice, the second time over files that were edited in between.
                ServiceBuilder builder = new ServiceBuilder(example.Settings);
                builder.GenerateService(example.ModelFile);
                string[] handWritten = { "Model/Sales/CustomerInfo.cs", "IDal/Sales/ICustomerServiceDal.cs", "Bll/Sales/CustomerService.cs", "Dal/Sales/CustomerServiceDal.cs" };
                // Plain .cs files get one marker and a generated .ntg.cs file another, so kept
                // files can be told from rewritten ones.
                foreach (string file in handWritten)
                {
                    File.WriteAllText(example.SolutionFile(file), "// hand-written");
                }
                File.WriteAllText(example.SolutionFile("Model/Sales/CustomerInfo.ntg.cs"), "// stale");

                builder.GenerateService(example.ModelFile);

                // The second run leaves plain files as they were but rewrites the .ntg.cs file.
                foreach (string file in handWritten)
                {
                    Assert.Equal("// hand-written", example.Read(file));
                }
                Assert.NotEqual("// stale", example.Read("Model/Sales/CustomerInfo.ntg.cs"));
                // Each project entry and the facade property occur exactly once after two runs.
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
                // The model XML is edited in place: the key becomes a Guid stored as
                // uniqueidentifier, Email takes the type EmailAddress, and the select method
                // returns StatusEnum.
                XmlDocument model = new XmlDocument();
                model.Load(example.ModelFile);
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/KeyProperty/CSharp")).SetAttribute("CSharpType", "Guid");
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/KeyProperty/Db")).SetAttribute("DbType", "uniqueidentifier");
                ((XmlElement)model.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='Email']/CSharp")).SetAttribute("CSharpType", "EmailAddress");
                ((XmlElement)model.SelectSingleNode("/TierModel/SelectMethod/Return")).SetAttribute("Type", "StatusEnum");
                model.Save(example.ModelFile);

                new ServiceBuilder(example.Settings).GenerateService(example.ModelFile);

                // A Guid key is made in SQL: the insert declares the variable, fills it with
                // NEWID() and then inserts.
                Assert.Contains("DECLARE @CustomerId UNIQUEIDENTIFIER; SET @CustomerId = NEWID(); INSERT INTO [tblSales_Customer]",
                    example.Read("Dal", "Sales", "CustomerServiceDal.ntg.cs"));
                // Unknown C# type names are written through as they stand, both in the model
                // property and in the service's return list.
                Assert.Contains("public EmailAddress Email", example.Read("Model", "Sales", "CustomerInfo.ntg.cs"));
                Assert.Contains("public IList<StatusEnum> GetCustomersByName(string name)", example.Read("Bll", "Sales", "CustomerService.ntg.cs"));
            }
        }

        /// <summary>
        /// A byte[] Photo marked NeedSeparateLoad, with Length given as max rather than a number.
        /// </summary>
        private const string SeparatelyLoadedPhoto =
            "<Property ReadOnly=\"False\"><Comment /><CSharp CSharpName=\"Photo\" CSharpType=\"byte[]\" NeedSeparateLoad=\"true\" /><Db DbName=\"Photo\" DbType=\"varbinary\" IsNullable=\"True\" Length=\"max\" /></Property>";

        /// <summary>
        /// Inserts the properties, concatenated, in front of every "&lt;SelectMethod NeedToCreate"
        /// text in the model file, so with several select methods each one gets a copy.
        /// </summary>
        private static void AddItemProperties(ExampleSolution example, params string[] properties)
        {
            string model = File.ReadAllText(example.ModelFile);
            File.WriteAllText(example.ModelFile, model.Replace("<SelectMethod NeedToCreate", string.Concat(properties) + "<SelectMethod NeedToCreate"));
        }

        /// <summary>
        /// Each "prms = new XParameter[n];" is followed by the declarations of prms[0] to prms[n - 1].
        /// </summary>
        private static void AssertEveryParameterArrayIsFilled(string dal)
        {
            // Group 1 is the allocated size; group 2 is the run of following lines that each start
            // with prms[k] = new, stopping at the first other line, such as a prms[k].Value
            // assignment.
            MatchCollection arrays = Regex.Matches(dal, @"prms = new \w+\[(\d+)\];((?:\s*prms\[\d+\] = new .*)*)");
            Assert.NotEmpty(arrays);
            foreach (Match array in arrays)
            {
                // Slots must be 0 to n-1 in order: after prms = new SqlParameter[3]; the lines
                // must declare prms[0], prms[1] and prms[2], so a missing, extra or reordered slot
                // fails.
                Assert.Equal(Enumerable.Range(0, int.Parse(array.Groups[1].Value)),
                    Regex.Matches(array.Groups[2].Value, @"prms\[(\d+)\]").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)));
            }
        }

        /// <summary>
        /// The part is escaped, so quotes, dots and backslashes match literally.
        /// </summary>
        private static int Count(string text, string part)
        {
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }
    }
}
