/*
 * Round-trips settings through a file: it edits the example solution's settings, saves them, loads
 * them back against the example root, and checks that each field either matches the value set or
 * comes back in the rewritten path form the loader is expected to produce.
 */
using System.IO;
using TierGenerator.Common.Util.Settings;
using Xunit;

namespace TierGenerator.Tests
{
    public class TierGeneratorSettingsHelperTests
    {
        [Fact]
        public void SavedSettingsLoadAgain()
        {
            using (ExampleSolution example = new ExampleSolution("MsAccess"))
            {
                TierGeneratorSettings settings = example.Settings;
                settings.Cultures = new[] { "de", "fr" };
                settings.ResGenPath = "resgen";
                // On load, the "(local)" prefix and the "de\.." segment are expected to resolve to
                // the root plus \Solution\Model\, as the ModelPath assertion shows.
                settings.ModelPathText = @"(local)\Solution\de\..\Model\";
                string path = Path.Combine(example.Root, "saved.xml");

                TierGeneratorSettingsHelper.SaveSettings(settings, path);
                // The second argument is the root that paths in the saved file are resolved
                // against.
                TierGeneratorSettings loaded = TierGeneratorSettingsHelper.LoadSettings(path, example.Root);

                Assert.Equal("Shop", loaded.Solution);
                Assert.Equal(Path.Combine(example.Root, "example/Solution/"), loaded.SolutionPath);
                // The text form keeps the "(local)" marker but comes back with forward slashes.
                Assert.Equal("(local)/example/Solution/IDal/", loaded.IDalPathText);
                Assert.Equal(settings.TierModelPath, loaded.TierModelPath);
                Assert.Equal(example.Root + @"\Solution\Model\", loaded.ModelPath);
                Assert.Equal(settings.IDalPath, loaded.IDalPath);
                Assert.Equal(settings.DalPath, loaded.DalPath);
                Assert.Equal(settings.BllPath, loaded.BllPath);
                Assert.Equal("MsAccess", loaded.DalDialect);
                Assert.Equal(new[] { "de", "fr" }, loaded.Cultures);
                Assert.Equal("resgen", loaded.ResGenPath);
            }
        }
    }
}
