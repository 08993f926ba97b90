/*
 * Console entry point that takes a model file path and an optional debug switch, loads generator
 * settings from an XML file beside the application, and passes the path to ServiceBuilder for
 * generation. Failures from loading or generating are printed, not rethrown.
 */
using System;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Settings;
using System.IO;

namespace Console
{
    class Program
    {
        private const string TIER_GENERATOR_SETTINGS_FILE_NAME = "TierGeneratorSettings.xml";

        private static string TierGeneratorSettingsPath
        {
            get
            {
                // Looks for the settings file next to the running application, not in the current
                // directory.
                return AppDomain.CurrentDomain.SetupInformation.ApplicationBase + TIER_GENERATOR_SETTINGS_FILE_NAME;
            }
        }

        static void Main(string[] args)
        {
            System.Console.WriteLine("TierGenerator v.1.1.0.0.");

            if (args.Length < 1)
            {
                System.Console.WriteLine("Need xml model file!");
                return;
            }
            string tierModelPath = args[0];
            System.Console.WriteLine(string.Format("Using tier model file {0}", tierModelPath));

            var isDebug = false;
            // Only the exact, case-sensitive string "yes" turns debug on; "Yes" or "true" leave it
            // off.
            if (args.Length > 1 && args[1].Equals("yes"))
            {
                isDebug = true;
            }

            if (!File.Exists(tierModelPath))
            {
                System.Console.WriteLine("Can not find document file!");
                return;
            }
            try
            {
                var settings = TierGeneratorSettingsHelper.LoadSettings(TierGeneratorSettingsPath, AppDomain.CurrentDomain.SetupInformation.ApplicationBase);
                System.Console.WriteLine("DAL Dialect: " + settings.DalDialect);
                // Set after loading, so the builder sees the command-line choice.
                settings.IsDebug = isDebug;
                var serviceBuilder = new ServiceBuilder(settings);
                serviceBuilder.GenerateService(tierModelPath);

                System.Console.WriteLine("Processed successfully.");
            }
            catch (Exception e)
            {
                // Main returns normally after printing, so the process still exits with code zero.
                System.Console.WriteLine(string.Format("{0}\n{1}\n{2}", e.Message, e.TargetSite, e.StackTrace));
            }
        }
    }
}
