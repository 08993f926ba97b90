/*
 * Builds localized .resx files for every model item with AllowHistory set: a neutral file plus one
 * per configured culture, each holding a display text for every non-primary-key column, and
 * registers them in the model project's csproj. Texts already present in existing files are read
 * into resourcesDict first and reused, so hand-edited values survive regeneration; loading must
 * therefore run before writing for the same item. When a ResGen path is configured, the tool is
 * then run on the neutral file to produce a C# wrapper class, which is also added to the project.
 * Generate is the only public entry point.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Resources;
using System.Diagnostics;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common;
using TierGenerator.Common.Util.Model;

namespace TierGenerator.Common.Util.ObjectGenerate.Model {
	class ModelResourceBuilder {
		TierModel tierModel;
		String serviceName;
		/// <summary>
		/// Keyed by FormatResourceKey output, e.g. "Customer" or "Customer.fr"; each collection
		/// maps resource names to texts read from existing files.
		/// </summary>
		IDictionary<String, NameValueCollection> resourcesDict;

		public ModelResourceBuilder(TierModel tierModel) {
			this.tierModel = tierModel;
			this.resourcesDict = new Dictionary<String, NameValueCollection>();
		}

		public TierModel TierModel {
			get {
				return this.tierModel;
			}
		}

		public String ServiceName {
			get {
				return this.serviceName;
			}
			set {
				this.serviceName = value;
			}
		}

		public void Generate() {
			GenerateItemInfoResources();
		}

		private void LoadItemInfoResources(ItemInfo item, String resourceFileName) {
			// Starting at -1 handles the neutral file first, then each culture: with Cultures
			// {"fr"} and Customer.resx this visits Customer.resx, then Customer.fr.resx.
			for (Int32 i = -1; i < this.TierModel.Settings.Cultures.Length; i++) {
				String key = String.Empty;
				String resourcePath = String.Empty;
				if (i < 0) {
					key = FormatResourceKey(item, String.Empty);
					resourcePath = resourceFileName;
				} else {
					key = FormatResourceKey(item, this.TierModel.Settings.Cultures[i]);
					resourcePath = resourceFileName.Replace(".resx", "." + this.TierModel.Settings.Cultures[i] + ".resx");
				}
				// Absent files add no entry, so the writer falls back to generated texts for that
				// culture.
				if (File.Exists(resourcePath)) {
					NameValueCollection nameValues = null;
					if (!this.resourcesDict.TryGetValue(key, out nameValues)) {
						nameValues = new NameValueCollection();
						this.resourcesDict.Add(key, nameValues);
					}
					using (ResXResourceReader reader = new ResXResourceReader(resourcePath)) {
						foreach (System.Collections.DictionaryEntry entry in reader) {
							String name = entry.Key as String;
							String value = entry.Value as String;
							// Non-string or empty entries are ignored, so they too get regenerated
							// text.
							if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(value)) {
								nameValues.Add(name, value);
							}
						}
					}
				}
			}
		}

		private void GenerateItemInfoResources() {
			String csprojFile = ServiceBuilderHelper.GetCsprojFile(this.TierModel.Settings.ModelPath);
			foreach (ItemInfo item in this.TierModel.ItemInfoList) {
				if (item.AllowHistory) {
					String resourcePath = ServiceBuilderHelper.MakeNamespaceFolder(this.TierModel.Settings.ModelPath, this.TierModel.Namespace + "\\Resources") + item.ClassName + ".resx";
					// Reading must come first because GenerateItemInfoResource overwrites these
					// same files.
					LoadItemInfoResources(item, resourcePath);

					GenerateItemInfoResource(item, resourcePath);
					ProjectItem projectItem = GenerateItemResourcesWrapper(item, resourcePath);
					// Null means ResGen was not configured or produced no wrapper, so the csproj
					// is left unchanged.
					if (projectItem != null) {
						ServiceBuilderHelper.UpdateCsprojFile(csprojFile, projectItem);
						projectItem.Type = ProjectItemTypes.Compile;
						ServiceBuilderHelper.UpdateCsprojFile(csprojFile, projectItem);
					}
				}
			}
		}

		private ProjectItem GenerateItemResourcesWrapper(ItemInfo item, String resourceFileName) {
			if (!String.IsNullOrEmpty(this.TierModel.Settings.ResGenPath) && File.Exists(resourceFileName)) {
				String csprojFile = ServiceBuilderHelper.GetCsprojFile(this.TierModel.Settings.ModelPath);

				// Example: Solution "Shop", Namespace "Sales", class "Customer" gives
				// /str:C#,Shop.Model.Sales.Resources,Customer "…\Customer.resx".
				String arguments = String.Format("/str:C#,{0},{1} \"{2}\"", TierModel.Solution + ".Model." + TierModel.Namespace + ".Resources"
					, item.ClassName
					, resourceFileName);
				Process resGenProcess = new Process();
				resGenProcess.StartInfo = new ProcessStartInfo(this.TierModel.Settings.ResGenPath, arguments);
				resGenProcess.StartInfo.CreateNoWindow = false;
				resGenProcess.StartInfo.RedirectStandardOutput = true;
				resGenProcess.StartInfo.UseShellExecute = false;

				resGenProcess.Start();
				// The output files are only checked after the tool has finished.
				resGenProcess.WaitForExit();

				// The compiled .resources file created beside the .resx is removed, leaving only
				// the .resx and .cs files.
				String resourceOldPath = resourceFileName.Replace(".resx", ".resources");
				if (File.Exists(resourceOldPath)) {
					File.Delete(resourceOldPath);
				}

				String resourceWrapperPath = resourceFileName.Replace(".resx", ".cs");
				if (File.Exists(resourceWrapperPath)) {
					return new ProjectItem(Path.GetFileName(resourceWrapperPath)
						, this.TierModel.Namespace + "\\Resources\\" + Path.GetFileName(resourceWrapperPath)
						, ProjectItemTypes.EmbeddedResource);
				}
			}
			return null;
		}

		private void GenerateItemInfoResource(ItemInfo item, String resourceFileName) {
			String csprojFile = ServiceBuilderHelper.GetCsprojFile(this.TierModel.Settings.ModelPath);
			for (Int32 i = -1; i < this.TierModel.Settings.Cultures.Length; i++) {
				String key = String.Empty;
				String resourcePath = String.Empty;
				if (i < 0) {
					key = FormatResourceKey(item, String.Empty);
					resourcePath = resourceFileName;
				} else {
					key = FormatResourceKey(item, this.TierModel.Settings.Cultures[i]);
					resourcePath = resourceFileName.Replace(".resx", "." + this.TierModel.Settings.Cultures[i] +".resx");
				}
				NameValueCollection nameValues = null;
				// nameValues stays null when no existing file was loaded for this key.
				this.resourcesDict.TryGetValue(key, out nameValues);
				// The file is rewritten from scratch, with one entry per non-key column named
				// after its C# property.
				using (ResXResourceWriter resXWriter = new ResXResourceWriter(resourcePath)) {
					foreach (ColumnInfo columnInfo in item.ColumnList) {
						if (!columnInfo.IsPrimaryKey) {
							String text = string.Empty;
							if (nameValues != null) {
								text = nameValues[columnInfo.CSharpColumn.Name];
							}
							if (string.IsNullOrEmpty(text)) {
								// Missing text falls back to a label built from the name, e.g.
								// "CustomerID" becomes "Customer ID".
								text = FormatResourceValue(columnInfo.CSharpColumn.Name);
							}
							resXWriter.AddResource(columnInfo.CSharpColumn.Name, text);
						}
					}
				}

				String projectItemName = Path.GetFileName(resourcePath);
				// Example: "C:\P\Model\Sales\Resources\Customer.resx" under ModelPath "C:\P\Model"
				// becomes "Sales\Resources\Customer.resx"; the prefix check ignores case.
				String projectItemInclude = resourcePath.StartsWith(TierModel.Settings.ModelPath, StringComparison.OrdinalIgnoreCase)
					? resourcePath.Substring(TierModel.Settings.ModelPath.Length).TrimStart('\\')
					: resourcePath.TrimStart('\\');
				ProjectItem projectItem = new ProjectItem(projectItemName
					, projectItemInclude
					, ProjectItemTypes.EmbeddedResource);
				ServiceBuilderHelper.UpdateCsprojFile(csprojFile, projectItem);
			}
		}

		/// <summary>
		/// Returns "Customer" for the neutral file and "Customer.fr" for culture "fr".
		/// </summary>
		public static String FormatResourceKey(ItemInfo item, String cultureName) {
			if (String.IsNullOrEmpty(cultureName)) {
				return item.ClassName;
			} else {
				return item.ClassName + "." + cultureName;
			}
		}

		/// <summary>
		/// Each match starts at an uppercase run, so leading lowercase letters are dropped and a
		/// name with no capitals yields an empty string; "HTMLText" stays one word because [A-Z]+
		/// takes "HTMLT" and [a-z]* takes "ext".
		/// </summary>
		public static String FormatResourceValue(String resourceName) {
			StringBuilder formattedResource = new StringBuilder();
			MatchCollection matches = Regex.Matches(resourceName
				, "([A-Z]+[a-z]*[0-9]*)");
			foreach (Match match in matches) {
				if (formattedResource.Length > 0) {
					formattedResource.Append(" ");
				}
				// Any casing such as "Id" is written as "ID", so "OrderId" gives "Order ID".
				if (String.Compare(match.Value, "ID", StringComparison.InvariantCultureIgnoreCase) == 0) {
					formattedResource.Append("ID");
				} else {
					formattedResource.Append(match.Value);
				}
			}
			return formattedResource.ToString();
		}
	}
}
