/*
 * Checks that TierModelBuilder.Parse refuses malformed tier models with an InvalidDataException
 * carrying a fixed message. Two cases go through ParseChanged, which loads the example model,
 * applies one edit, saves it back and returns the parse error. The include case writes its own
 * model file instead.
 */
using System.IO;
using System.Xml;
using TierGenerator.Common.Util.Generate.XmlModel;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// Errors that the tier model parser reports.
    /// </summary>
    public class TierModelBuilderTests
    {
        [Fact]
        public void ItemModelWithoutSelectMethodIsRefused()
        {
            // Having no select method also fails the "only one" rule.
            string message = ParseChanged(doc => Remove(doc, "/TierModel/ItemModel/SelectMethod"));

            Assert.Equal("CustomerInfo must have only one select method declaration.", message);
        }

        [Fact]
        public void BlobInListItemIsRefused()
        {
            // SelectSingleNode edits just the first list-item property, and one byte[] property is
            // enough to trip the blob check.
            string message = ParseChanged(doc =>
                ((XmlElement)doc.SelectSingleNode("/TierModel/ListItemModel/Property/CSharp")).SetAttribute("CSharpType", "byte[]"));

            Assert.Equal("CustomerListItem ListItemModel must not have blob fields", message);
        }

        [Fact]
        public void IncludeOfATypeTheFileDoesNotHoldIsRefused()
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                string order = example.TierModelFile("Sales", "Order.xml");
                // The include points at the customer model but names a type that file is not
                // expected to declare.
                File.WriteAllText(order,
                    "<TierModel Namespace=\"Sales\" ServiceName=\"Order\"><Include Path=\"Sales/Customer.xml\" Type=\"OrderInfo\" /></TierModel>");

                InvalidDataException error = Assert.Throws<InvalidDataException>(() => new TierModelBuilder(example.Settings, order).Parse());

                Assert.Equal("Include type OrderInfo is not in the Path \"Sales/Customer.xml\"", error.Message);
            }
        }

        private static string ParseChanged(System.Action<XmlDocument> change)
        {
            using (ExampleSolution example = new ExampleSolution())
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(example.ModelFile);
                change(doc);
                // Saving is required because the builder is given the file path, not the edited
                // document.
                doc.Save(example.ModelFile);

                return Assert.Throws<InvalidDataException>(() => new TierModelBuilder(example.Settings, example.ModelFile).Parse()).Message;
            }
        }

        private static void Remove(XmlDocument doc, string xpath)
        {
            // The xpath must match, because SelectSingleNode returns null otherwise and the next
            // line then throws NullReferenceException.
            XmlNode node = doc.SelectSingleNode(xpath);
            node.ParentNode.RemoveChild(node);
        }
    }
}
