using System.IO.Compression;
using RestClientBotty;
using RestClientIxtario;
using WellaVo.Utils;
using Xunit;
using Result = RestClientBotty.Result;

namespace WellaVo.Tests;

/// <summary>
/// The start's jobs against stubs/BackendServer on a free port. The windows, the view models and App.RestClient (WPF) don't
/// load on Linux, so the calls UpdateManager and the update window make go through a client made as App's.
/// </summary>
[Collection("Program")]
public class StartTests
{
    /// <summary>
    /// UpdateManager.IsUpdateAvailable takes the newest release; the update window downloads its LinkLDS and
    /// UpdateWindowViewModel.Download takes the updater from updater/desktop in the zip.
    /// </summary>
    [Fact]
    public async Task NewestUpdateLinksToThePackageHoldingTheUpdater()
    {
        var server = BackendServer.Program.Start("http://127.0.0.1:0");
        try
        {
            var updates = await new RestClient(server.Urls.First()).GetInfoDataRequestAsync<List<TelverexUpdateModel>>(Const.GET_UPDATES);
            var newest = updates.Data.OrderBy(u => u.GetVersion()).Last();
            using var http = new HttpClient();
            using var zip = new ZipArchive(await http.GetStreamAsync(newest.LinkLDS.Replace("main/", "master/")));

            Assert.Equal(Result.Ok, updates.Result);
            Assert.Contains(zip.Entries, e => e.Name.Contains("Botty.Updater.exe") && e.FullName.ToLower().Contains("updater/desktop"));
        }
        finally
        {
            await server.StopAsync();
        }
    }
}
