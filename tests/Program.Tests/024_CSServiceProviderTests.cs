using System.Collections.Generic;
using System.IO;
using ProviderMetaServer;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 024 CSServiceProvider: the wizard's service-provider activity ("CSPage-SP"), loaded from its
    /// package DLL by the wizard stand-in (stubs/WizardHost) the way the set-up wizard loads it, with
    /// the provider metadata server stand-in at the address the settings give.
    /// </summary>
    public class CSServiceProviderTests
    {
        private static readonly string[] Args = { "package=CSServiceProvider.dll", "activity=CSPage-SP" };

        /// <summary>A US TV that supports the set-top box remote, with the terms agreed, a token and network.</summary>
        private static Dictionary<string, string> Settings(string server) => new Dictionary<string, string>
        {
            ["systeminfo/com.quavilor/featureconf/mbr_support"] = "true",
            ["systeminfo/BuildYear"] = "2024",
            ["db/comss/countrycode"] = "US",
            ["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = "1",
            ["network/default_dns"] = "true",
            ["db/comss/atoken"] = "token",
            ["curl/server"] = server,
        };

        private static ProgramRun Run(string input, Dictionary<string, string> settings) =>
            ProgramRun.Start("tests/Program.Tests", "WizardHost", Args, input, settings);

        /// <summary>The server's configuration for the US: zip code entry, 10001 as the example.</summary>
        private static Dictionary<string, string> UsZipCodeServer() => new Dictionary<string, string>
        {
            ["/meta/v1/US/configuration/2024"] = "{\"sp_supported\":true,\"sp_config\":{\"sp_type\":\"zipcode\",\"all_lineups_queryable\":false,\"sample_zipcode\":\"10001\"}}",
        };

        [Fact]
        public void ZipCodePageAsksTheServerAndShowsTheZipCodeEntry()
        {
            using var meta = ProviderMeta.Start(UsZipCodeServer());
            var run = Run("pause 1\nwait 1\n", Settings(meta.Address));

            Assert.Contains("GET /meta/v1/US/configuration/2024? HTTP/1.1", meta.Requests);
            Assert.Contains("I/WIZARD: show ZipCodePage", run.Err);
            Assert.Contains("\"sp_type\": \"zipcode\"", run.Err);
            Assert.Contains("TextBox text=\"TV_SID_OOBE_CAJUL_REMOTE_FYSP\" shown", run.Out);
            Assert.Contains("CSSPInputFieldS text=\"\" shown", run.Out);
            Assert.Contains("TextBox text=\"COM_MIS_TEXT_FTP_EXAMPLE_P: 10001\" shown", run.Out);
            Assert.Contains("ButtonBasicText text=\"SID_LATER\" shown", run.Out);
            // The number pad is asked for.
            Assert.Contains("launch app=org.tizen.function-osd", run.Err);
        }

        private static void Probe(ProviderMeta meta, ProgramRun run)
        {
            File.WriteAllText("/tmp/csp/out.txt", run.Out);
            File.WriteAllText("/tmp/csp/err.txt", run.Err + "\n" + string.Join("\n", meta.Requests));
        }
    }
}
