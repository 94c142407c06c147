using System.Reflection;
using OpenAPI.Net.Auth;
using Trading;
using WellaVo.Helper;
using WellaVo.Managers;
using WellaVo.Settings;
using Xunit;
using Mt = MetatraderApi.MetaTraderManager;

namespace WellaVo.Tests;

/// <summary>
/// Connecting the trading account (Settings → Connect): the wizard's search and login, the legacy connect's terminal files
/// and the cTrader token, through the code below MetatraderWizardViewModel and MetatraderLegacyWizardViewModel (WPF).
/// </summary>
[Collection("Program")]
public class AccountConnectTests : IDisposable
{
    public AccountConnectTests()
    {
        BrokerAccount.Reset();
        SettingsManager.Options = new Options();
    }

    public void Dispose()
    {
        if (Mt.IsConnected) Mt.DisconnectClient();
    }

    /// <summary>
    /// The wizard's steps: LoadBroker (MetaTrader 4 chosen), SearchBroker, the first company and its first server selected,
    /// then ConnectToMetatrader with the server's hosts.
    /// </summary>
    [Fact]
    public void Wizard_finds_the_broker_by_search_and_logs_in_on_its_server()
    {
        Mt.Initialize(true, false, false);
        var company = Mt.GetBrokerCompany("stand-in").First();

        var (host, error) = Mt.TryConnectMetatraderWithHosts(company.BrokerServer.First().Access, 1001, "secret");

        Assert.True(Mt.IsConnected, error);
        Assert.Equal("localhost", host.Host);
    }

    /// <summary>
    /// ScriptableStart's files: SetBottyProfile writes the chart and order profile, then the prep and start-up templates
    /// are filled with the port and the prep file's name.
    /// </summary>
    [Fact]
    public void Legacy_connect_writes_the_profile_and_fills_the_prep_and_start_up_files()
    {
        var data = Directory.CreateTempSubdirectory("wellavo-terminal-").FullName;
        try
        {
            Directory.CreateDirectory(Path.Combine(data, "profiles"));
            Mt.SetBottyProfile(data, true, false, false);
            Assert.Contains("symbol=", File.ReadAllText(Path.Combine(data, "profiles", "botty", "botty_chart")));
            Assert.NotEmpty(File.ReadAllText(Path.Combine(data, "profiles", "botty", "botty_order")));

            foreach (var mt in new[] { "4", "5" })
            {
                Assert.Contains("Port=53817", CountryHelper.GetString($"Comp{mt}FilePrepTemplate").Replace("@Port@", "53817"));
                Assert.Contains($"ExpertParameters=prepMt{mt}.txt", CountryHelper.GetString($"Comp{mt}FileDesignTemplate").Replace("@PathFile@", $"prepMt{mt}.txt"));
            }
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// A token the cTrader client refreshes reaches option.json through the subscription Initialize makes. The client's
    /// refresh timer can't complete here (its reply timeout is a hidden number, read as 0), so its event is raised.
    /// </summary>
    [Fact]
    public void Refreshed_cTrader_token_is_saved_with_the_settings()
    {
        SettingsManager.Options.IsCTrade = true;
        MetaTraderManager.Initialize();
        var client = typeof(Mt).GetField("metaTraderClient1", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null)!;
        var tokenChanged = (Action<Token>)client.GetType().GetField("tokenChangedHandlers", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(client)!;

        tokenChanged(new Token { AccessToken = "fresh-access", RefreshToken = "fresh-refresh", ExpiresIn = DateTimeOffset.Now.AddDays(30) });
        var saved = File.ReadAllText(SettingsManager.OptionFilePath);
        File.Delete(SettingsManager.OptionFilePath);

        Assert.Contains("fresh-refresh", saved);
    }
}
