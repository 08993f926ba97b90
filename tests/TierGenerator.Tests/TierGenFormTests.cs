/*
 * Drives the TierGen window over the shared server. One test picks the sample table, writes its
 * tier model twice and reads the XML back. The other shows that a missing settings file stops the
 * constructor. Both find controls by name and act through them as a user would, except where an
 * event has to be raised directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using TierGenerator.Model.DataBase;
using TierGenerator.WinUI;
using Xunit;

namespace TierGenerator.Tests
{
    /// <summary>
    /// The window on the stand-in: pick the sample table, then "Generate xml only".
    /// </summary>
    [Collection("SQL Server stand-in")]
    public class TierGenFormTests
    {
        [Fact]
        public void PickedTableIsWrittenAsATierModel()
        {
            // the form reads its settings next to the program: under the xunit runner, the runner's folder
            string settingsPath = Path.Combine(Application.StartupPath, "TierGeneratorSettings.xml");
            using (ExampleSolution example = new ExampleSolution())
            {
                // The copied settings, with (local) replaced by the example's root, so the form
                // writes into the temporary copy.
                File.WriteAllText(settingsPath, File.ReadAllText(example.SettingsPath).Replace("(local)", example.Root));
                // Deleted so the assertions below read only the file the form writes.
                File.Delete(example.ModelFile);
                try
                {
                    using (TierGen form = new TierGen())
                    {
                        form.Show();
                        ComboBox tables = Find<ComboBox>(form, "InfoComboBox");
                        Assert.Equal(new[] { "tblSales_Customer", "tblSales_Order" }, tables.Items.Cast<TableListItemModel>().Select(t => t.Name));
                        Assert.Equal(2, Find<ComboBox>(form, "ListItemComboBox").Items.Count);

                        tables.SelectedIndex = 0;
                        // Setting SelectedIndex in code does not raise SelectionChangeCommitted,
                        // so its protected raiser is invoked by reflection.
                        typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tables, new object[] { EventArgs.Empty });
                        // From tblSales_Customer the form takes Sales as the namespace and
                        // Customer as the service, adds Info and ListItem for the model names, and
                        // picks vwSales_Customer as the list source.
                        Assert.Equal("Sales", Find<TextBox>(form, "NamespaceTextBox").Text);
                        Assert.Equal("Customer", Find<TextBox>(form, "ServiceTextBox").Text);
                        Assert.Equal("CustomerInfo", Find<TextBox>(form, "InfoModelNameTextBox").Text);
                        Assert.Equal("CustomerListItem", Find<TextBox>(form, "ListItemModelNameTextBox").Text);
                        Assert.Equal("vwSales_Customer", ((TableListItemModel)Find<ComboBox>(form, "ListItemComboBox").SelectedItem).Name);

                        Find<Button>(form, "XmlOnlyButton").PerformClick();
                        Find<Button>(form, "XmlOnlyButton").PerformClick();

                        // the first run's lines give way to the second's three
                        Assert.Equal(3, Find<Panel>(form, "InformationPanel").Controls.Count);
                        Assert.Contains("Generating models completed succesfully!", Find<Panel>(form, "InformationPanel").Controls.Cast<Control>().Select(c => c.Text));
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.Load(example.ModelFile);
                    Assert.Equal("tblSales_Customer", doc.SelectSingleNode("/TierModel/ItemModel/@DbTable").Value);
                    Assert.Equal("CustomerInfo", doc.SelectSingleNode("/TierModel/ItemModel/@ClassName").Value);
                    Assert.Equal("CustomerId", doc.SelectSingleNode("/TierModel/ItemModel/KeyProperty/Db/@DbName").Value);
                    // The key is kept apart, so the property list holds the other five columns in
                    // table order.
                    Assert.Equal(new[] { "Name", "Email", "Photo", "CreatedOn", "IsActive" },
                        doc.SelectNodes("/TierModel/ItemModel/Property/Db/@DbName").Cast<XmlNode>().Select(n => n.Value));
                    // The model gives Name a C# length of 50, while the column list reports 100
                    // for it.
                    Assert.Equal("50", doc.SelectSingleNode("/TierModel/ItemModel/Property[Db/@DbName='Name']/CSharp/@Length").Value);
                }
                finally
                {
                    // Removed so that no settings file is left in the runner's folder for other
                    // tests, such as the next one, which needs the file to be missing.
                    File.Delete(settingsPath);
                }
            }
        }

        [Fact]
        public void WithoutItsSettingsFileTheWindowIsNotBuilt()
        {
            // the timer closes the box that reports the missing file; its owner is the form that was not built
            Form unfinished = null;
            // A Windows Forms timer ticks on the UI thread while the message box runs its own
            // loop.
            using (Timer closeMessageBox = new Timer())
            {
                closeMessageBox.Interval = 100;
                // Closes any window titled Settings and records its owner.
                closeMessageBox.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Text == "Settings").ToList().ForEach(f => { unfinished = f.Owner; f.Close(); });
                closeMessageBox.Start();

                Assert.Throws<FileNotFoundException>(() => new TierGen());
            }
            unfinished.Dispose();
        }

        /// <summary>
        /// Searches all nested controls; Single requires exactly one control with that name.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }
    }
}
