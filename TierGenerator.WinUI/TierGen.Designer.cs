namespace TierGenerator.WinUI
{
	partial class TierGen
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.namespaceLabel = new System.Windows.Forms.Label();
			this.NamespaceTextBox = new System.Windows.Forms.TextBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.InfoTabPage = new System.Windows.Forms.TabPage();
			this.InfoModelNameTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.InfoColumnComboBox = new System.Windows.Forms.ComboBox();
			this.columnLabel = new System.Windows.Forms.Label();
			this.InfoComboBox = new System.Windows.Forms.ComboBox();
			this.tableLabel = new System.Windows.Forms.Label();
			this.ListItemtabPage = new System.Windows.Forms.TabPage();
			this.ListItemModelNameTextBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.ListItemColumnComboBox = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.ListItemComboBox = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SettingsTabPage = new System.Windows.Forms.TabPage();
			this.SwapSettingsButton = new System.Windows.Forms.Button();
			this.BrowseBllPathButton = new System.Windows.Forms.Button();
			this.BrowseDalPathButton = new System.Windows.Forms.Button();
			this.BrowseModelPathButton = new System.Windows.Forms.Button();
			this.BrowseTierModelPathButton = new System.Windows.Forms.Button();
			this.BrowseSlnPathButton = new System.Windows.Forms.Button();
			this.SaveSettingsButton = new System.Windows.Forms.Button();
			this.DalPathTextBox = new System.Windows.Forms.TextBox();
			this.DalPathLabel = new System.Windows.Forms.Label();
			this.BllPathTextBox = new System.Windows.Forms.TextBox();
			this.BllPathLabel = new System.Windows.Forms.Label();
			this.TierModelPathTextBox = new System.Windows.Forms.TextBox();
			this.TierModelPathLabel = new System.Windows.Forms.Label();
			this.ModelPathTextBox = new System.Windows.Forms.TextBox();
			this.ModePathLabel = new System.Windows.Forms.Label();
			this.SlnPathTextBox = new System.Windows.Forms.TextBox();
			this.SlnPathLabel = new System.Windows.Forms.Label();
			this.OkButton = new System.Windows.Forms.Button();
			this.InformationPanel = new System.Windows.Forms.Panel();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.ServiceTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.XmlOnlyButton = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.InfoTabPage.SuspendLayout();
			this.ListItemtabPage.SuspendLayout();
			this.SettingsTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// namespaceLabel
			// 
			this.namespaceLabel.AutoSize = true;
			this.namespaceLabel.Location = new System.Drawing.Point(12, 9);
			this.namespaceLabel.Name = "namespaceLabel";
			this.namespaceLabel.Size = new System.Drawing.Size(64, 13);
			this.namespaceLabel.TabIndex = 0;
			this.namespaceLabel.Text = "Namespace";
			// 
			// NamespaceTextBox
			// 
			this.NamespaceTextBox.Location = new System.Drawing.Point(82, 6);
			this.NamespaceTextBox.Name = "NamespaceTextBox";
			this.NamespaceTextBox.Size = new System.Drawing.Size(200, 20);
			this.NamespaceTextBox.TabIndex = 1;
			this.NamespaceTextBox.Text = "Tables.MyTable";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.InfoTabPage);
			this.tabControl1.Controls.Add(this.ListItemtabPage);
			this.tabControl1.Controls.Add(this.SettingsTabPage);
			this.tabControl1.Location = new System.Drawing.Point(4, 32);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(532, 240);
			this.tabControl1.TabIndex = 2;
			// 
			// InfoTabPage
			// 
			this.InfoTabPage.Controls.Add(this.InfoModelNameTextBox);
			this.InfoTabPage.Controls.Add(this.label3);
			this.InfoTabPage.Controls.Add(this.InfoColumnComboBox);
			this.InfoTabPage.Controls.Add(this.columnLabel);
			this.InfoTabPage.Controls.Add(this.InfoComboBox);
			this.InfoTabPage.Controls.Add(this.tableLabel);
			this.InfoTabPage.Location = new System.Drawing.Point(4, 22);
			this.InfoTabPage.Name = "InfoTabPage";
			this.InfoTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.InfoTabPage.Size = new System.Drawing.Size(524, 214);
			this.InfoTabPage.TabIndex = 0;
			this.InfoTabPage.Text = "Info";
			this.InfoTabPage.UseVisualStyleBackColor = true;
			this.InfoTabPage.Enter += new System.EventHandler(this.InfoTabPage_Enter);
			// 
			// InfoModelNameTextBox
			// 
			this.InfoModelNameTextBox.Location = new System.Drawing.Point(95, 6);
			this.InfoModelNameTextBox.Name = "InfoModelNameTextBox";
			this.InfoModelNameTextBox.Size = new System.Drawing.Size(179, 20);
			this.InfoModelNameTextBox.TabIndex = 6;
			this.InfoModelNameTextBox.Text = "MyTableInfo";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(4, 9);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(85, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Info model name";
			// 
			// InfoColumnComboBox
			// 
			this.InfoColumnComboBox.FormattingEnabled = true;
			this.InfoColumnComboBox.Location = new System.Drawing.Point(361, 31);
			this.InfoColumnComboBox.Name = "InfoColumnComboBox";
			this.InfoColumnComboBox.Size = new System.Drawing.Size(154, 21);
			this.InfoColumnComboBox.TabIndex = 4;
			// 
			// columnLabel
			// 
			this.columnLabel.AutoSize = true;
			this.columnLabel.Location = new System.Drawing.Point(281, 34);
			this.columnLabel.Name = "columnLabel";
			this.columnLabel.Size = new System.Drawing.Size(62, 13);
			this.columnLabel.TabIndex = 3;
			this.columnLabel.Text = "Key column";
			// 
			// InfoComboBox
			// 
			this.InfoComboBox.FormattingEnabled = true;
			this.InfoComboBox.Location = new System.Drawing.Point(95, 31);
			this.InfoComboBox.Name = "InfoComboBox";
			this.InfoComboBox.Size = new System.Drawing.Size(179, 21);
			this.InfoComboBox.TabIndex = 2;
			this.InfoComboBox.SelectionChangeCommitted += new System.EventHandler(this.tableComboBox_SelectionChangeCommitted);
			// 
			// tableLabel
			// 
			this.tableLabel.AutoSize = true;
			this.tableLabel.Location = new System.Drawing.Point(6, 34);
			this.tableLabel.Name = "tableLabel";
			this.tableLabel.Size = new System.Drawing.Size(83, 13);
			this.tableLabel.TabIndex = 0;
			this.tableLabel.Text = "Database Table";
			// 
			// ListItemtabPage
			// 
			this.ListItemtabPage.Controls.Add(this.ListItemModelNameTextBox);
			this.ListItemtabPage.Controls.Add(this.label4);
			this.ListItemtabPage.Controls.Add(this.ListItemColumnComboBox);
			this.ListItemtabPage.Controls.Add(this.label1);
			this.ListItemtabPage.Controls.Add(this.ListItemComboBox);
			this.ListItemtabPage.Controls.Add(this.label2);
			this.ListItemtabPage.Location = new System.Drawing.Point(4, 22);
			this.ListItemtabPage.Name = "ListItemtabPage";
			this.ListItemtabPage.Padding = new System.Windows.Forms.Padding(3);
			this.ListItemtabPage.Size = new System.Drawing.Size(524, 214);
			this.ListItemtabPage.TabIndex = 1;
			this.ListItemtabPage.Text = "ListItem";
			this.ListItemtabPage.UseVisualStyleBackColor = true;
			this.ListItemtabPage.Enter += new System.EventHandler(this.ListItemtabPage_Enter);
			// 
			// ListItemModelNameTextBox
			// 
			this.ListItemModelNameTextBox.Location = new System.Drawing.Point(95, 6);
			this.ListItemModelNameTextBox.Name = "ListItemModelNameTextBox";
			this.ListItemModelNameTextBox.Size = new System.Drawing.Size(179, 20);
			this.ListItemModelNameTextBox.TabIndex = 10;
			this.ListItemModelNameTextBox.Text = "MyTableListItem";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(15, 9);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(74, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "List item name";
			// 
			// ListItemColumnComboBox
			// 
			this.ListItemColumnComboBox.FormattingEnabled = true;
			this.ListItemColumnComboBox.Location = new System.Drawing.Point(361, 31);
			this.ListItemColumnComboBox.Name = "ListItemColumnComboBox";
			this.ListItemColumnComboBox.Size = new System.Drawing.Size(154, 21);
			this.ListItemColumnComboBox.TabIndex = 8;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(281, 34);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 13);
			this.label1.TabIndex = 7;
			this.label1.Text = "Key column";
			// 
			// ListItemComboBox
			// 
			this.ListItemComboBox.FormattingEnabled = true;
			this.ListItemComboBox.Location = new System.Drawing.Point(95, 31);
			this.ListItemComboBox.Name = "ListItemComboBox";
			this.ListItemComboBox.Size = new System.Drawing.Size(179, 21);
			this.ListItemComboBox.TabIndex = 6;
			this.ListItemComboBox.SelectionChangeCommitted += new System.EventHandler(this.ListItemComboBox_SelectionChangeCommitted);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 34);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(83, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Database Table";
			// 
			// SettingsTabPage
			// 
			this.SettingsTabPage.Controls.Add(this.SwapSettingsButton);
			this.SettingsTabPage.Controls.Add(this.BrowseBllPathButton);
			this.SettingsTabPage.Controls.Add(this.BrowseDalPathButton);
			this.SettingsTabPage.Controls.Add(this.BrowseModelPathButton);
			this.SettingsTabPage.Controls.Add(this.BrowseTierModelPathButton);
			this.SettingsTabPage.Controls.Add(this.BrowseSlnPathButton);
			this.SettingsTabPage.Controls.Add(this.SaveSettingsButton);
			this.SettingsTabPage.Controls.Add(this.DalPathTextBox);
			this.SettingsTabPage.Controls.Add(this.DalPathLabel);
			this.SettingsTabPage.Controls.Add(this.BllPathTextBox);
			this.SettingsTabPage.Controls.Add(this.BllPathLabel);
			this.SettingsTabPage.Controls.Add(this.TierModelPathTextBox);
			this.SettingsTabPage.Controls.Add(this.TierModelPathLabel);
			this.SettingsTabPage.Controls.Add(this.ModelPathTextBox);
			this.SettingsTabPage.Controls.Add(this.ModePathLabel);
			this.SettingsTabPage.Controls.Add(this.SlnPathTextBox);
			this.SettingsTabPage.Controls.Add(this.SlnPathLabel);
			this.SettingsTabPage.Location = new System.Drawing.Point(4, 22);
			this.SettingsTabPage.Name = "SettingsTabPage";
			this.SettingsTabPage.Padding = new System.Windows.Forms.Padding(3);
			this.SettingsTabPage.Size = new System.Drawing.Size(524, 214);
			this.SettingsTabPage.TabIndex = 2;
			this.SettingsTabPage.Text = "Settings";
			this.SettingsTabPage.UseVisualStyleBackColor = true;
			// 
			// SwapSettingsButton
			// 
			this.SwapSettingsButton.Location = new System.Drawing.Point(7, 185);
			this.SwapSettingsButton.Name = "SwapSettingsButton";
			this.SwapSettingsButton.Size = new System.Drawing.Size(95, 23);
			this.SwapSettingsButton.TabIndex = 22;
			this.SwapSettingsButton.Tag = "LocalPath";
			this.SwapSettingsButton.Text = "Absolute path";
			this.SwapSettingsButton.UseVisualStyleBackColor = true;
			this.SwapSettingsButton.Click += new System.EventHandler(this.SwapSettingsButton_Click);
			// 
			// BrowseBllPathButton
			// 
			this.BrowseBllPathButton.AutoSize = true;
			this.BrowseBllPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BrowseBllPathButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BrowseBllPathButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.BrowseBllPathButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.BrowseBllPathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BrowseBllPathButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.BrowseBllPathButton.Location = new System.Drawing.Point(380, 113);
			this.BrowseBllPathButton.Name = "BrowseBllPathButton";
			this.BrowseBllPathButton.Size = new System.Drawing.Size(64, 22);
			this.BrowseBllPathButton.TabIndex = 21;
			this.BrowseBllPathButton.Tag = "BllPath";
			this.BrowseBllPathButton.Text = "browse...";
			this.BrowseBllPathButton.UseVisualStyleBackColor = true;
			this.BrowseBllPathButton.Click += new System.EventHandler(this.BrowseBllPathButton_Click);
			// 
			// BrowseDalPathButton
			// 
			this.BrowseDalPathButton.AutoSize = true;
			this.BrowseDalPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BrowseDalPathButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BrowseDalPathButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.BrowseDalPathButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.BrowseDalPathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BrowseDalPathButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.BrowseDalPathButton.Location = new System.Drawing.Point(380, 87);
			this.BrowseDalPathButton.Name = "BrowseDalPathButton";
			this.BrowseDalPathButton.Size = new System.Drawing.Size(64, 22);
			this.BrowseDalPathButton.TabIndex = 20;
			this.BrowseDalPathButton.Tag = "DalPath";
			this.BrowseDalPathButton.Text = "browse...";
			this.BrowseDalPathButton.UseVisualStyleBackColor = true;
			this.BrowseDalPathButton.Click += new System.EventHandler(this.BrowseDalPathButton_Click);
			// 
			// BrowseModelPathButton
			// 
			this.BrowseModelPathButton.AutoSize = true;
			this.BrowseModelPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BrowseModelPathButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BrowseModelPathButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.BrowseModelPathButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.BrowseModelPathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BrowseModelPathButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.BrowseModelPathButton.Location = new System.Drawing.Point(380, 61);
			this.BrowseModelPathButton.Name = "BrowseModelPathButton";
			this.BrowseModelPathButton.Size = new System.Drawing.Size(64, 22);
			this.BrowseModelPathButton.TabIndex = 19;
			this.BrowseModelPathButton.Tag = "ModelPath";
			this.BrowseModelPathButton.Text = "browse...";
			this.BrowseModelPathButton.UseVisualStyleBackColor = true;
			this.BrowseModelPathButton.Click += new System.EventHandler(this.BrowseModelPathButton_Click);
			// 
			// BrowseTierModelPathButton
			// 
			this.BrowseTierModelPathButton.AutoSize = true;
			this.BrowseTierModelPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BrowseTierModelPathButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BrowseTierModelPathButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.BrowseTierModelPathButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.BrowseTierModelPathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BrowseTierModelPathButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.BrowseTierModelPathButton.Location = new System.Drawing.Point(380, 35);
			this.BrowseTierModelPathButton.Name = "BrowseTierModelPathButton";
			this.BrowseTierModelPathButton.Size = new System.Drawing.Size(64, 22);
			this.BrowseTierModelPathButton.TabIndex = 18;
			this.BrowseTierModelPathButton.Tag = "TierModelPath";
			this.BrowseTierModelPathButton.Text = "browse...";
			this.BrowseTierModelPathButton.UseVisualStyleBackColor = true;
			this.BrowseTierModelPathButton.Click += new System.EventHandler(this.BrowseTierModelPathButton_Click);
			// 
			// BrowseSlnPathButton
			// 
			this.BrowseSlnPathButton.AutoSize = true;
			this.BrowseSlnPathButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BrowseSlnPathButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.BrowseSlnPathButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
			this.BrowseSlnPathButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
			this.BrowseSlnPathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.BrowseSlnPathButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.BrowseSlnPathButton.Location = new System.Drawing.Point(380, 9);
			this.BrowseSlnPathButton.Name = "BrowseSlnPathButton";
			this.BrowseSlnPathButton.Size = new System.Drawing.Size(64, 22);
			this.BrowseSlnPathButton.TabIndex = 17;
			this.BrowseSlnPathButton.Tag = "SlnPath";
			this.BrowseSlnPathButton.Text = "browse...";
			this.BrowseSlnPathButton.UseVisualStyleBackColor = true;
			this.BrowseSlnPathButton.Click += new System.EventHandler(this.BrowseSlnPathButton_Click);
			// 
			// SaveSettingsButton
			// 
			this.SaveSettingsButton.Location = new System.Drawing.Point(423, 185);
			this.SaveSettingsButton.Name = "SaveSettingsButton";
			this.SaveSettingsButton.Size = new System.Drawing.Size(95, 23);
			this.SaveSettingsButton.TabIndex = 16;
			this.SaveSettingsButton.Text = "Save settings";
			this.SaveSettingsButton.UseVisualStyleBackColor = true;
			this.SaveSettingsButton.Click += new System.EventHandler(this.SaveSettingsButton_Click);
			// 
			// DalPathTextBox
			// 
			this.DalPathTextBox.Location = new System.Drawing.Point(104, 87);
			this.DalPathTextBox.Name = "DalPathTextBox";
			this.DalPathTextBox.Size = new System.Drawing.Size(270, 20);
			this.DalPathTextBox.TabIndex = 4;
			// 
			// DalPathLabel
			// 
			this.DalPathLabel.AutoSize = true;
			this.DalPathLabel.Location = new System.Drawing.Point(51, 90);
			this.DalPathLabel.Name = "DalPathLabel";
			this.DalPathLabel.Size = new System.Drawing.Size(47, 13);
			this.DalPathLabel.TabIndex = 14;
			this.DalPathLabel.Text = "Dal path";
			// 
			// BllPathTextBox
			// 
			this.BllPathTextBox.Location = new System.Drawing.Point(104, 113);
			this.BllPathTextBox.Name = "BllPathTextBox";
			this.BllPathTextBox.Size = new System.Drawing.Size(270, 20);
			this.BllPathTextBox.TabIndex = 5;
			// 
			// BllPathLabel
			// 
			this.BllPathLabel.AutoSize = true;
			this.BllPathLabel.Location = new System.Drawing.Point(56, 116);
			this.BllPathLabel.Name = "BllPathLabel";
			this.BllPathLabel.Size = new System.Drawing.Size(42, 13);
			this.BllPathLabel.TabIndex = 12;
			this.BllPathLabel.Text = "Bll path";
			// 
			// TierModelPathTextBox
			// 
			this.TierModelPathTextBox.Location = new System.Drawing.Point(104, 35);
			this.TierModelPathTextBox.Name = "TierModelPathTextBox";
			this.TierModelPathTextBox.Size = new System.Drawing.Size(270, 20);
			this.TierModelPathTextBox.TabIndex = 2;
			// 
			// TierModelPathLabel
			// 
			this.TierModelPathLabel.AutoSize = true;
			this.TierModelPathLabel.Location = new System.Drawing.Point(18, 38);
			this.TierModelPathLabel.Name = "TierModelPathLabel";
			this.TierModelPathLabel.Size = new System.Drawing.Size(80, 13);
			this.TierModelPathLabel.TabIndex = 10;
			this.TierModelPathLabel.Text = "Tier model path";
			// 
			// ModelPathTextBox
			// 
			this.ModelPathTextBox.Location = new System.Drawing.Point(104, 61);
			this.ModelPathTextBox.Name = "ModelPathTextBox";
			this.ModelPathTextBox.Size = new System.Drawing.Size(270, 20);
			this.ModelPathTextBox.TabIndex = 3;
			// 
			// ModePathLabel
			// 
			this.ModePathLabel.AutoSize = true;
			this.ModePathLabel.Location = new System.Drawing.Point(38, 64);
			this.ModePathLabel.Name = "ModePathLabel";
			this.ModePathLabel.Size = new System.Drawing.Size(60, 13);
			this.ModePathLabel.TabIndex = 8;
			this.ModePathLabel.Text = "Model path";
			// 
			// SlnPathTextBox
			// 
			this.SlnPathTextBox.Location = new System.Drawing.Point(104, 9);
			this.SlnPathTextBox.Name = "SlnPathTextBox";
			this.SlnPathTextBox.Size = new System.Drawing.Size(270, 20);
			this.SlnPathTextBox.TabIndex = 1;
			// 
			// SlnPathLabel
			// 
			this.SlnPathLabel.AutoSize = true;
			this.SlnPathLabel.Location = new System.Drawing.Point(29, 12);
			this.SlnPathLabel.Name = "SlnPathLabel";
			this.SlnPathLabel.Size = new System.Drawing.Size(69, 13);
			this.SlnPathLabel.TabIndex = 6;
			this.SlnPathLabel.Text = "Solution path";
			// 
			// OkButton
			// 
			this.OkButton.Location = new System.Drawing.Point(292, 278);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(106, 23);
			this.OkButton.TabIndex = 3;
			this.OkButton.Text = "Generate model";
			this.OkButton.UseVisualStyleBackColor = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// InformationPanel
			// 
			this.InformationPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.InformationPanel.Location = new System.Drawing.Point(4, 307);
			this.InformationPanel.Name = "InformationPanel";
			this.InformationPanel.Size = new System.Drawing.Size(524, 107);
			this.InformationPanel.TabIndex = 4;
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
			// 
			// ServiceTextBox
			// 
			this.ServiceTextBox.Location = new System.Drawing.Point(369, 6);
			this.ServiceTextBox.Name = "ServiceTextBox";
			this.ServiceTextBox.Size = new System.Drawing.Size(154, 20);
			this.ServiceTextBox.TabIndex = 7;
			this.ServiceTextBox.Text = "MyTable";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(289, 9);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(74, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Service Name";
			// 
			// XmlOnlyButton
			// 
			this.XmlOnlyButton.Location = new System.Drawing.Point(167, 278);
			this.XmlOnlyButton.Name = "XmlOnlyButton";
			this.XmlOnlyButton.Size = new System.Drawing.Size(115, 23);
			this.XmlOnlyButton.TabIndex = 8;
			this.XmlOnlyButton.Text = "Generate xml only";
			this.XmlOnlyButton.UseVisualStyleBackColor = true;
			this.XmlOnlyButton.Click += new System.EventHandler(this.XmlOnlyButton_Click);
			// 
			// TierGen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(538, 426);
			this.Controls.Add(this.XmlOnlyButton);
			this.Controls.Add(this.ServiceTextBox);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.InformationPanel);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.NamespaceTextBox);
			this.Controls.Add(this.namespaceLabel);
			this.Name = "TierGen";
			this.Text = "Tier Generator";
			this.Load += new System.EventHandler(this.TierGen_Load);
			this.tabControl1.ResumeLayout(false);
			this.InfoTabPage.ResumeLayout(false);
			this.InfoTabPage.PerformLayout();
			this.ListItemtabPage.ResumeLayout(false);
			this.ListItemtabPage.PerformLayout();
			this.SettingsTabPage.ResumeLayout(false);
			this.SettingsTabPage.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label namespaceLabel;
		private System.Windows.Forms.TextBox NamespaceTextBox;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage InfoTabPage;
		private System.Windows.Forms.TabPage ListItemtabPage;
		private System.Windows.Forms.Label tableLabel;
		private System.Windows.Forms.ComboBox InfoComboBox;
		private System.Windows.Forms.Label columnLabel;
		private System.Windows.Forms.ComboBox InfoColumnComboBox;
		private System.Windows.Forms.ComboBox ListItemColumnComboBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox ListItemComboBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Panel InformationPanel;
		private System.Windows.Forms.TabPage SettingsTabPage;
		private System.Windows.Forms.Label SlnPathLabel;
		private System.Windows.Forms.TextBox SlnPathTextBox;
		private System.Windows.Forms.TextBox DalPathTextBox;
		private System.Windows.Forms.Label DalPathLabel;
		private System.Windows.Forms.TextBox BllPathTextBox;
		private System.Windows.Forms.Label BllPathLabel;
		private System.Windows.Forms.TextBox TierModelPathTextBox;
		private System.Windows.Forms.Label TierModelPathLabel;
		private System.Windows.Forms.TextBox ModelPathTextBox;
		private System.Windows.Forms.Label ModePathLabel;
		private System.Windows.Forms.Button SaveSettingsButton;
		private System.Windows.Forms.Button BrowseSlnPathButton;
		private System.Windows.Forms.Button BrowseBllPathButton;
		private System.Windows.Forms.Button BrowseDalPathButton;
		private System.Windows.Forms.Button BrowseModelPathButton;
		private System.Windows.Forms.Button BrowseTierModelPathButton;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.TextBox InfoModelNameTextBox;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox ListItemModelNameTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button SwapSettingsButton;
		private System.Windows.Forms.TextBox ServiceTextBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button XmlOnlyButton;
	}
	
}
