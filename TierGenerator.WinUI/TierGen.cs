/*
 * Runs a Windows Forms front end that loads path settings from an XML file next to the executable,
 * fills table and view pickers from the database services, and builds an XML model from the user's
 * choices, with service code generated from that model on request. The constructor loads the
 * settings and shows them on the Settings tab. Form Load, or entering the Info tab, fills both
 * pickers once. Committing a table choice refills its key column list and guesses the namespace,
 * service and model names from the table name. Both generate buttons go through
 * GenerateXmlModelFile, which validates the text boxes, collects every column of the chosen table
 * and view, and passes them to the XML builder; the full button then gives the builder's output
 * file to the service builder. The browse, swap and save handlers all share the _settings object,
 * and errors are shown in a message box while the information panel reports success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TierGenerator.Model.DataBase;
using static TierGenerator.BusinessLogic.ServiceFacade;
using TierGenerator.Common.Util.Settings;
using System.Text.RegularExpressions;

namespace TierGenerator.WinUI
{
	public partial class TierGen : Form
	{
		private const string TIER_GENERATOR_SETTINGS_FILE_NAME = "TierGeneratorSettings.xml";
		/// <summary>
		/// Full path of the settings file, built from the folder the application started from, so
		/// each installation reads its own copy.
		/// </summary>
		private string TierGeneratorSettingsPath
		{
			get
			{
				return System.IO.Path.Combine(Application.StartupPath, TIER_GENERATOR_SETTINGS_FILE_NAME);
			}
		}

		/// <summary>
		/// Loaded in the constructor and replaced on every save; most handlers below dereference it
		/// directly, so it must not be null once construction succeeds.
		/// </summary>
		private TierGeneratorSettings _settings = null;
		/// <summary>
		/// Becomes true the first time the ListItem tab is entered and is never reset; until then
		/// generation passes no view or view columns to the builder.
		/// </summary>
		private bool isListItemEnabled = false;

		public TierGen()
		{
			// Controls must exist before FillSettingsTab writes to them, and settings must be
			// loaded before FillSettingsTab reads _settings, so this order matters.
			InitializeComponent();
			LoadTierGeneratorSettings();
			FillSettingsTab();
		}

		private void FillInfoPanel()
		{
			// A non-null DataSource means the pickers were already filled, so repeated Load and
			// tab Enter calls do no further database queries.
			if (InfoComboBox.DataSource != null)
				return;

			IList<TableListItemModel> tables = TableListService.GetTableList();
			InfoComboBox.DataSource = tables;
			InfoComboBox.DisplayMember = "Name";
			InfoComboBox.ValueMember = "Id";			
			// The column list needs a selected table, so it is only filled when at least one table
			// came back; an empty list leaves the column picker empty.
			if (tables.Count > 0)
			{
				InfoComboBox.SelectedIndex = 0;
				FillInfoColumnsComboBox();
			}

			// Also fills the view picker, so the ListItem tab has data even if the user never
			// opens it before generating.
			FillListItemPanel();
		}

		private void FillInfoColumnsComboBox()
		{
			// Assumes a table is selected; callers only reach here after a selection exists.
			TableListItemModel selectedTable = (TableListItemModel)InfoComboBox.SelectedItem;
			IList<ColumnListItemModel> columns = ColumnListService.GetColumnList(selectedTable.Name);
			InfoColumnComboBox.DataSource = columns;
			InfoColumnComboBox.DisplayMember = "Name";
			// Columns use Name as both display and value, while tables use Id as the value.
			InfoColumnComboBox.ValueMember = "Name";
			if (columns.Count > 0)
			{
				InfoColumnComboBox.SelectedIndex = 0;
			}
		}

		private void FillListItemPanel()
		{
			if (ListItemComboBox.DataSource != null)
				return;
			
			// The ListItem picker lists views rather than tables, but they share the same item
			// model type.
			IList<TableListItemModel> tables = TableListService.GetViewList();
			ListItemComboBox.DataSource = tables;
			ListItemComboBox.DisplayMember = "Name";
			ListItemComboBox.ValueMember = "Id";
			if (tables.Count > 0)
			{
				ListItemComboBox.SelectedIndex = 0;
				FillListItemColumnsComboBox();
			}
		}

		private void FillListItemColumnsComboBox()
		{
			TableListItemModel selectedTable = (TableListItemModel)ListItemComboBox.SelectedItem;
			IList<ColumnListItemModel> columns = ColumnListService.GetColumnList(selectedTable.Name);
			ListItemColumnComboBox.DataSource = columns;
			ListItemColumnComboBox.DisplayMember = "Name";
			ListItemColumnComboBox.ValueMember = "Name";
			if (columns.Count > 0)
			{
				ListItemColumnComboBox.SelectedIndex = 0;
			}
		}

		private void FillSettingsTab()
		{
			// Shows the Text forms of the paths, which matches the initial LocalPath mode of the
			// swap button.
			BllPathTextBox.Text = _settings.BllPathText;
			DalPathTextBox.Text = _settings.DalPathText;
			ModelPathTextBox.Text = _settings.ModelPathText;
			SlnPathTextBox.Text = _settings.SolutionPathText;
			TierModelPathTextBox.Text = _settings.TierModelPathText;
		}
		private void TierGen_Load(object sender, EventArgs e)
		{
			FillInfoPanel();
		}

		#region events

		private void tableComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Column list is refilled first so the name guessing below works against the new
			// table's state.
			FillInfoColumnsComboBox();
			FillDetailsByInfoCombobox();
		}

		private void ListItemComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Only the key column list changes here; names are not guessed from a view choice.
			FillListItemColumnsComboBox();
		}

		private void InfoTabPage_Enter(object sender, EventArgs e)
		{
			FillInfoPanel();
			
		}

		private void ListItemtabPage_Enter(object sender, EventArgs e)
		{
			isListItemEnabled = true;
		}



		private void OkButton_Click(object sender, EventArgs e)
		{
			// Clears messages from the previous action so only this run's outcome is shown.
			InformationPanel.Controls.Clear();
			try
			{
				GenerateXmlModelFile(false);
			}			
			catch (Exception ex)
			{
				ShowExceptionDescription(ex);
				return;
			}

			// Labels are stacked 14 pixels apart and are as wide as the information panel, one
			// line per message.
			Label lblInfo = new Label();
			lblInfo.Location = new Point(0, 0);
			lblInfo.Size = new Size(524, 14);
			lblInfo.Text = "Starting generating models...";
			InformationPanel.Controls.Add(lblInfo);

			lblInfo = new Label();
			lblInfo.Location = new Point(0, 14);
			lblInfo.Size = new Size(524, 14);
			lblInfo.Text = "Generating models completed succesfully!";
			InformationPanel.Controls.Add(lblInfo);
		}

		private void XmlOnlyButton_Click (object sender, EventArgs e)
		{
			InformationPanel.Controls.Clear();
			try
			{
				GenerateXmlModelFile(true);
			}
			catch (Exception ex)
			{
				ShowExceptionDescription(ex);
				return;
			}

			Label lblInfo = new Label();
			lblInfo.Location = new Point(0, 0);
			lblInfo.Size = new Size(524, 14);
			lblInfo.Text = "Starting generating models...";
			InformationPanel.Controls.Add(lblInfo);

			lblInfo = new Label();
			lblInfo.Location = new Point(0, 14);
			lblInfo.Size = new Size(524, 14);
			// Reports the TierModelPath value from the settings, not the exact file the builder
			// wrote.
			lblInfo.Text = "File: " + _settings.TierModelPath;
			InformationPanel.Controls.Add(lblInfo);

			lblInfo = new Label();
			lblInfo.Location = new Point(0, 28);
			lblInfo.Size = new Size(524, 14);
			lblInfo.Text = "Generating models completed succesfully!";
			InformationPanel.Controls.Add(lblInfo);
		}

		#region BROWSE
		private void BrowseSlnPathButton_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.Description = "Select solution root folder";
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
			{
				// Browse handlers set the absolute setting and show the chosen folder in the box,
				// whichever mode the swap button is in.
				_settings.SolutionPath = folderBrowserDialog1.SelectedPath;
				SlnPathTextBox.Text = folderBrowserDialog1.SelectedPath;
			}
		}

		private void BrowseTierModelPathButton_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.Description = "Select tier model root folder";
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
			{
				_settings.TierModelPath = folderBrowserDialog1.SelectedPath;
				TierModelPathTextBox.Text = folderBrowserDialog1.SelectedPath;
			}
		}

		private void BrowseModelPathButton_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.Description = "Select model root folder";
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
			{
				_settings.ModelPath = folderBrowserDialog1.SelectedPath;
				ModelPathTextBox.Text = folderBrowserDialog1.SelectedPath;
			}
		}

		private void BrowseDalPathButton_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.Description = "Select dal root folder";
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
			{
				_settings.DalPath = folderBrowserDialog1.SelectedPath;
				DalPathTextBox.Text = folderBrowserDialog1.SelectedPath;
			}
		}

		private void BrowseBllPathButton_Click(object sender, EventArgs e)
		{
			folderBrowserDialog1.Description = "Select bll root folder";
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
			{
				_settings.BllPath = folderBrowserDialog1.SelectedPath;
				BllPathTextBox.Text = folderBrowserDialog1.SelectedPath;
			}
		} 
		#endregion BROWSE

		/// <summary>
		/// The button's Tag records which form of the paths the boxes show, starting as LocalPath
		/// from the designer; its Text names the form a click switches to.
		/// </summary>
		private void SwapSettingsButton_Click(object sender, EventArgs e)
		{
			// switch from and to absolute path
			if (SwapSettingsButton.Tag.ToString().Equals("LocalPath"))
			{
				SwapSettingsButton.Tag = "AbsolutePath";
				SwapSettingsButton.Text = "Local path";
				BllPathTextBox.Text = _settings.BllPath;
				DalPathTextBox.Text = _settings.DalPath;
				ModelPathTextBox.Text = _settings.ModelPath;
				SlnPathTextBox.Text = _settings.SolutionPath;
				TierModelPathTextBox.Text = _settings.TierModelPath;
			}
			else if (SwapSettingsButton.Tag.ToString().Equals("AbsolutePath"))
			{
				SwapSettingsButton.Tag = "LocalPath";
				SwapSettingsButton.Text = "Absolute path";
				BllPathTextBox.Text = _settings.BllPathText;
				DalPathTextBox.Text = _settings.DalPathText;
				ModelPathTextBox.Text = _settings.ModelPathText;
				SlnPathTextBox.Text = _settings.SolutionPathText;
				TierModelPathTextBox.Text = _settings.TierModelPathText;
			}
		}

		private void SaveSettingsButton_Click(object sender, EventArgs e)
		{
			InformationPanel.Controls.Clear();
			try
			{
				// The boxes' contents are stored into the Text properties, so in the absolute view
				// the absolute paths shown are what gets saved.
				_settings.BllPathText = BllPathTextBox.Text;
				_settings.DalPathText = DalPathTextBox.Text;
				_settings.ModelPathText = ModelPathTextBox.Text;
				_settings.SolutionPathText = SlnPathTextBox.Text;
				_settings.TierModelPathText = TierModelPathTextBox.Text;
				TierGeneratorSettingsHelper.SaveSettings(_settings, TierGeneratorSettingsPath);
				// Replaces _settings with the object LoadSettings builds from the file just
				// written, so later reads match the saved file.
				LoadTierGeneratorSettings();

				Label lblInfo = new Label();
				lblInfo.Location = new Point(0, 0);
				lblInfo.Size = new Size(524, 14);
				lblInfo.Text = "Settings were saved successfully!";
				InformationPanel.Controls.Add(lblInfo);
			}
			catch (Exception ex)
			{
				ShowExceptionDescription(ex);
			}
		}
		#endregion events

		#region "private methods"
		private void LoadTierGeneratorSettings()
		{
			try
			{
				// The startup folder is passed alongside the file path for LoadSettings to use.
				_settings = TierGeneratorSettingsHelper.LoadSettings(TierGeneratorSettingsPath, Application.StartupPath);
			}
			catch (Exception ex)
			{
				ShowExceptionDescription(ex);
				// A failed load keeps any previous settings on a later reload, but during
				// construction _settings is still null, so the error is rethrown and the form
				// cannot be created.
				if (_settings == null)
					throw;
			}
		}

		private void GenerateXmlModelFile(bool xmlOnly)
		{
			// Each check throws the project's InvalidDataException, which both generate handlers
			// catch and show in a message box; the first empty field found is the one reported.
			if (NamespaceTextBox.Text.Trim().Length == 0)
			{
				throw new Common.Exception.InvalidDataException("Namespace is not specified");
			}
			if (InfoModelNameTextBox.Text.Trim().Length == 0)
			{
				throw new Common.Exception.InvalidDataException("Model info is not specified");
			}
			if (ServiceTextBox.Text.Trim().Length == 0)
			{
				throw new Common.Exception.InvalidDataException("Service name is not specified");
			}

			TableListItemModel infoModelTable = (TableListItemModel)InfoComboBox.SelectedItem;
			if (infoModelTable == null)
			{
				throw new Common.Exception.InvalidDataException("Select a table!");
			}

			List<ColumnListItemModel> infoModelItems = new List<ColumnListItemModel>();
			// Takes every column loaded into the picker, not just the selected one; the selected
			// item is passed separately as the key column.
			foreach (ColumnListItemModel column in this.InfoColumnComboBox.Items)
			{
				infoModelItems.Add(column);
			}

			TableListItemModel listItemModelTable = (TableListItemModel)ListItemComboBox.SelectedItem;
			List<ColumnListItemModel> listItemModelItems = new List<ColumnListItemModel>();
			if (listItemModelTable != null)
			{
				foreach (ColumnListItemModel column in this.ListItemColumnComboBox.Items)
				{
					listItemModelItems.Add(column);
				}
			}
			// Unless the ListItem tab was visited, the view and its columns are sent as null even
			// if a view is selected.
			if (!isListItemEnabled)
			{
				listItemModelTable = null;
				listItemModelItems = null;
			}

			Common.Util.Generate.XmlModel.XmlBuilder builder = new Common.Util.Generate.XmlModel.XmlBuilder(_settings);
			builder.Namespace = NamespaceTextBox.Text.Trim();
			builder.ServiceName = ServiceTextBox.Text.Trim();
			builder.InfoModel = InfoModelNameTextBox.Text.Trim();
			builder.ItemKeyColumn = (ColumnListItemModel)InfoColumnComboBox.SelectedItem;
			builder.ListItemModel = ListItemModelNameTextBox.Text.Trim();
			builder.ListItemKeyColumn = (ColumnListItemModel)ListItemColumnComboBox.SelectedItem;
			// Must run before the service step, which reads XmlModelFilePath set by this builder.
			builder.GenerateXmlModel(infoModelTable, infoModelItems, listItemModelTable, listItemModelItems);

			if (!xmlOnly)
			{
				Common.Util.Generate.ServiceBuilder serviceBuilder = new Common.Util.Generate.ServiceBuilder(_settings);
				serviceBuilder.Namespace = NamespaceTextBox.Text.Trim();
				serviceBuilder.GenerateService(builder.XmlModelFilePath);
			}
    }

		private void ShowExceptionDescription(Exception ex)
		{
			// Every error uses the caption "Settings", including generation errors.
			MessageBox.Show(this, ex.Message, "Settings", MessageBoxButtons.OK, MessageBoxIcon.Error);	
		}
		#endregion

		#region detail info based on selected info table
		/// <summary>
		/// Trying to figure out the namespace an ListItem/Info name based on selected info table
		/// </summary>
		private void FillDetailsByInfoCombobox ()
		{
			// Only runs when the user commits a table choice; for tblSales_Order it sets namespace
			// Sales, service Order, and models OrderInfo and OrderListItem.
			TableListItemModel infoTable = InfoComboBox.SelectedItem as TableListItemModel;
			if (infoTable != null)
			{
				string namespaceName = String.Empty;
				string serviceName = String.Empty;
				foreach (Match match in NamespaceServiceRegex.Matches (infoTable.Name))
				{
					if (match.Groups.Count == 3)
					{
						if (!string.IsNullOrEmpty (match.Groups[1].Value))
						{
							// Prefix checks are case-sensitive even though the regex ignores case;
							// a name with neither prefix keeps an empty namespace but still sets
							// the service name.
							if (match.Groups[1].Value.StartsWith ("tbl"))
							{
								namespaceName = match.Groups[1].Value.Substring(3);
							}
							else if (match.Groups[1].Value.StartsWith ("vw"))
							{
								namespaceName = match.Groups[1].Value.Substring(2);
							}	
							serviceName = match.Groups[2].Value;
						}					
					}
				}

				// set namespace
				if (!string.IsNullOrEmpty (namespaceName))
				{
					NamespaceTextBox.Text = namespaceName;
				}

				// set names
				if (!string.IsNullOrEmpty (serviceName))
				{
					InfoModelNameTextBox.Text = serviceName + "Info";
					ListItemModelNameTextBox.Text = serviceName + "ListItem";
					ServiceTextBox.Text = serviceName;
				}

				// search selection of list combobox
				string infoTableName = namespaceName + "_" + serviceName;
				foreach (TableListItemModel listItemTable in ListItemComboBox.Items)
				{
					if (listItemTable.Name.EndsWith (infoTableName))
					{
						// Setting SelectedItem in code does not raise SelectionChangeCommitted, so
						// the key column list is refilled explicitly.
						ListItemComboBox.SelectedItem = listItemTable;
						FillListItemColumnsComboBox();
						break;
					}
				}
				
			}
		}
		/// <summary>
		/// Because \w also matches underscores and the first group is greedy, tblA_B_C splits into
		/// tblA_B and C, giving one match per word.
		/// </summary>
		private static readonly Regex NamespaceServiceRegex = new Regex(@"(\w+)_(\w+)", RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		#endregion
	}
}
