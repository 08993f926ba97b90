/*
 * Reads and writes the settings XML, a settings root holding one add element with key and value
 * attributes per setting, to and from a TierGeneratorSettings object. LoadSettings finds each key
 * by XPath. For every folder setting it stores the raw text and also a resolved path, which
 * ParseSettingString builds from the start-up folder. SaveSettings builds the whole file from
 * scratch and writes only the raw text forms, so "(local)" placeholders survive a load and save.
 * All members are static, and the private constructor keeps other code from creating instances.
 */
using System;
using System.Xml;
using TierGenerator.Common.Util.ISql;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace TierGenerator.Common.Util.Settings
{
    public class TierGeneratorSettingsHelper
    {
        private static readonly TierGeneratorSettingsHelper _instance = new TierGeneratorSettingsHelper();

        private TierGeneratorSettingsHelper() { }

        /// <summary>
        /// Resolves a path in three steps: "(local)" becomes startUpPath, each pair of backslashes
        /// collapses to one, and each name\..\ pair is cut out. With startUpPath C:\App\bin,
        /// "(local)\..\Model" becomes C:\App\bin\..\Model and then C:\App\Model.
        /// </summary>
        private static string ParseSettingString(string value, string startUpPath)
        {
            string str = value.Replace("(local)", startUpPath);
            str = Regex.Replace(str, @"\\{2}", "\\");
            // Runs only while "..\" appears after the first character, so a leading "..\" is kept
            // as is. The comparison with the previous string stops the loop when a pass removes
            // nothing, which would otherwise loop forever.
            while (str.IndexOf("..\\") > 0)
            {
                string previous = str;
                // Each pass removes every non-overlapping word-character folder followed by ..\,
                // so a\b\..\..\ needs two passes: first b\..\ goes, leaving a\..\, and then that
                // goes.
                str = Regex.Replace(str, @"\w+\\\.{2}\\", string.Empty);
                if (str == previous)
                    break;
            }
            return str;
        }

        /// <summary>
        /// Every key must exist and have a value attribute. SelectSingleNode returns null for a
        /// missing key and the attribute indexer returns null for a missing value, so either case
        /// throws NullReferenceException. A file that cannot be loaded or parsed throws from
        /// doc.Load.
        /// </summary>
        public static TierGeneratorSettings LoadSettings(string settingsPath, string startUpPath)
        {
            TierGeneratorSettings settings = new TierGeneratorSettings();
            string value;

            XmlDocument doc = new XmlDocument();
            doc.Load(settingsPath);

            XmlNode config = doc.SelectSingleNode("/settings/add[@key='Solution']");
            value = config.Attributes["value"].Value;
            settings.Solution = value;

            config = doc.SelectSingleNode("/settings/add[@key='SolutionPath']");
            value = config.Attributes["value"].Value;
            // The Text property keeps the unresolved value for SaveSettings, and only the Path
            // property gets the resolved form.
            settings.SolutionPathText = value;
            settings.SolutionPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='TierModelPath']");
            value = config.Attributes["value"].Value;
            settings.TierModelPathText = value;
            settings.TierModelPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='ModelPath']");
            value = config.Attributes["value"].Value;
            settings.ModelPathText = value;
            settings.ModelPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='IDalPath']");
            value = config.Attributes["value"].Value;
            settings.IDalPathText = value;
            settings.IDalPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='DalPath']");
            value = config.Attributes["value"].Value;
            settings.DalPathText = value;
            settings.DalPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='BllPath']");
            value = config.Attributes["value"].Value;
            settings.BllPathText = value;
            settings.BllPath = ParseSettingString(value, startUpPath);

            config = doc.SelectSingleNode("/settings/add[@key='DalDialect']");
            value = config.Attributes["value"].Value;
            // Assigned through the property setter so that DalDialectEnum is derived from the text
            // as well.
            settings.DalDialect = value;

            config = doc.SelectSingleNode("/settings/add[@key='Culture']");
            value = config.Attributes["value"].Value;
            // Pipe-separated, so "en-US|de-DE" gives two cultures. An empty value leaves Cultures
            // as the empty array its getter supplies.
            if (!string.IsNullOrEmpty(value))
                settings.Cultures = value.Split('|');

            config = doc.SelectSingleNode("/settings/add[@key='ResGenPath']");
            value = config.Attributes["value"].Value;
            // An empty value leaves the property null. Unlike the folder paths, ResGenPath is
            // neither resolved nor given a Text version.
            if (!string.IsNullOrEmpty(value))
            {
                settings.ResGenPath = value;
            }

            return settings;
        }

        /// <summary>
        /// Builds a new document instead of editing the old file, so doc.Save replaces whatever is
        /// at path with exactly these keys. Each block creates an add element, attaches the key and
        /// value attributes and appends it under the root. The keys match the ones LoadSettings
        /// looks up.
        /// </summary>
        public static void SaveSettings(TierGeneratorSettings settings, string path)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode xmlNode = doc.CreateNode(XmlNodeType.Element, "settings", null);
            doc.AppendChild(xmlNode);

            XmlNode subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            XmlAttribute attribute = doc.CreateAttribute("key");
            attribute.Value = "Solution";
            subNode.Attributes.Append(attribute);

            XmlAttribute attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.Solution;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "SolutionPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            // The raw text is saved instead of SolutionPath, so a "(local)" placeholder is written
            // back rather than the resolved folder.
            attributeValue.Value = settings.SolutionPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "TierModelPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.TierModelPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "ModelPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.ModelPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "IDalPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.IDalPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "DalPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.DalPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "BllPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.BllPathText;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "DalDialect";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.DalDialect;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "Culture";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            // Joins with the same '|' that LoadSettings splits on. An empty array writes an empty
            // value, which loads back as no cultures.
            attributeValue.Value = string.Join("|", settings.Cultures);
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            subNode = doc.CreateNode(XmlNodeType.Element, "add", null);

            attribute = doc.CreateAttribute("key");
            attribute.Value = "ResGenPath";
            subNode.Attributes.Append(attribute);

            attributeValue = doc.CreateAttribute("value");
            attributeValue.Value = settings.ResGenPath;
            subNode.Attributes.Append(attributeValue);

            xmlNode.AppendChild(subNode);

            doc.Save(path);
        }
    }
}
