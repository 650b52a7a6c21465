using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using StandIn.Web;
using Xunit;

public class ResourcePackageTests
{
    [Fact]
    public void TheLosslessCopyPackageIsFetchedAndUnpackedIntoTheProgramFolderUnlessItIsCurrent()
    {
        StandInServer server = StandInWeb.Start();
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy(server.BaseUrl);
        ServicePointManager.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
        string data = Path.Combine(Path.GetTempPath(), "garbemex-res-" + Guid.NewGuid().ToString("N"));
        string installed = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "LossLessCopy");
        string oldData = AppStartup.DataDirectory;
        AppStartup.DataDirectory = data;
        try
        {
            Assert.True(EnvironmentCheck.NeedsUpdate());
            Assert.True(new ResPackageUpdateTask(ResPackageType.LossLessCopyPackage).c(60000));
            Assert.Equal("lossless copy tool placeholder 2.0.4\n", File.ReadAllText(Path.Combine(installed, "CT_LossLessCopy.exe")));
            Assert.True(File.Exists(Path.Combine(data, "ResPackge", "LossLessCopy.zip")));
            Assert.False(EnvironmentCheck.NeedsUpdate());
        }
        finally
        {
            AppStartup.DataDirectory = oldData;
            WebRequest.DefaultWebProxy = proxy;
            server.Stop();
            Directory.Delete(data, true);
            if (Directory.Exists(installed))
            {
                Directory.Delete(installed, true);
            }
        }
    }
}
