/*
 * Command-line entry point that checks for a model file argument and an optional debug flag, loads
 * generator settings from an XML file in the application base directory, then generates the
 * service from the model, reporting success or failure through the process exit code.
 */
using System;
using TierGenerator.Common.Util.Generate;
using TierGenerator.Common.Util.Settings;

namespace Console {
  class Program {
    const string TIER_GENERATOR_SETTINGS_FILE_NAME = "TierGeneratorSettings.xml";
    static string TierGeneratorSettingsPath {
      get {
        // The file name is appended directly to the base directory, with no separator inserted.
        return AppDomain.CurrentDomain.SetupInformation.ApplicationBase + TIER_GENERATOR_SETTINGS_FILE_NAME;
      }
    }

    static void Main(string[] args) {
      // Failure is the default, so every early return and caught exception leaves -1; only a
      // completed generation sets 0.
      System.Environment.ExitCode = -1;
      System.Console.WriteLine("TierGenerator v." + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());

      if (args.Length < 1) {
        System.Console.WriteLine("Need xml model file!");
        return;
      }
      string documentFile = args[0];

      System.Console.WriteLine(String.Format("Using tier model file {0}", documentFile));

      bool isDebugMode = false;
      // Debug mode needs exactly "yes" as the second argument; the comparison is case-sensitive,
      // so "Yes" leaves it off.
      if (args.Length > 1 && args[1].Equals("yes")) {
        isDebugMode = true;
      }

      if (!System.IO.File.Exists(documentFile)) {
        System.Console.WriteLine("Can not find document file!");
        return;
      }

      try {
        var config = TierGeneratorSettingsHelper.LoadSettings(TierGeneratorSettingsPath, AppDomain.CurrentDomain.SetupInformation.ApplicationBase);

        System.Console.WriteLine("DAL Dialect: " + config.DalDialect);

        // This overwrites IsDebug on the loaded settings, so the command-line flag wins over the
        // settings file.
        config.IsDebug = isDebugMode;
        ServiceBuilder serviceBuilder = new ServiceBuilder(config);
        serviceBuilder.GenerateService(documentFile);

        System.Console.WriteLine("Processed successfully.");
        System.Environment.ExitCode = 0;
      }
      catch (Exception ex) {
        // The exception is printed, not rethrown, so the process ends normally with exit code -1.
        System.Console.WriteLine(String.Format("{0}\n{1}\n{2}", ex.Message, ex.TargetSite, ex.StackTrace));
      }
    }
  }
}
