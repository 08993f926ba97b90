/*
 * Copies the example folder and TierGeneratorSettings.xml from the test output folder into a fresh
 * temporary folder. It then loads the settings with that folder passed in as root and gives paths
 * into the copied model and solution. Dispose deletes the whole copy.
 */
using System;
using System.IO;
using TierGenerator.Common.Util.Settings;

namespace TierGenerator.Tests
{
    /// <summary>
    /// A copy of the example target solution and its settings in a temporary folder.
    /// </summary>
    internal sealed class ExampleSolution : IDisposable
    {
        private readonly string _root;
        private readonly TierGeneratorSettings _settings;

        /// <summary>
        /// The dialect is set on the loaded settings object only; the copied settings file keeps
        /// its own value.
        /// </summary>
        public ExampleSolution(string dalDialect = "MsSQL")
        {
            string source = AppDomain.CurrentDomain.BaseDirectory;
            // A new Guid in format N, 32 hex digits, gives each instance its own folder, so copies
            // never collide.
            _root = Path.Combine(Path.GetTempPath(), "tiergen-" + Guid.NewGuid().ToString("N"));
            CopyDirectory(Path.Combine(source, "example"), Path.Combine(_root, "example"));
            File.Copy(Path.Combine(source, "TierGeneratorSettings.xml"), SettingsPath);
            _settings = TierGeneratorSettingsHelper.LoadSettings(SettingsPath, _root);
            _settings.DalDialect = dalDialect;
        }

        public string Root { get { return _root; } }

        public string SettingsPath { get { return Path.Combine(_root, "TierGeneratorSettings.xml"); } }

        public TierGeneratorSettings Settings { get { return _settings; } }

        public string ModelFile { get { return TierModelFile("Sales", "Customer.xml"); } }

        /// <summary>
        /// Joins the parts first, then places them under TierModelPath; SolutionFile does the same
        /// under SolutionPath.
        /// </summary>
        public string TierModelFile(params string[] parts)
        {
            return Path.Combine(_settings.TierModelPath, Path.Combine(parts));
        }

        public string SolutionFile(params string[] parts)
        {
            return Path.Combine(_settings.SolutionPath, Path.Combine(parts));
        }

        public string Read(params string[] parts)
        {
            return File.ReadAllText(SolutionFile(parts));
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        /// <summary>
        /// Recurses depth-first, creating each target folder before copying its files into it.
        /// </summary>
        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string directory in Directory.GetDirectories(from))
            {
                CopyDirectory(directory, Path.Combine(to, Path.GetFileName(directory)));
            }
        }
    }
}
