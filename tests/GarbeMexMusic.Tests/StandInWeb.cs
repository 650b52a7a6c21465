using System;
using System.IO;
using StandIn.Web;

/// <summary>
/// Starts the web stand-in server in-process on the repo's catalogue, with a data folder kept
/// between runs so that its media are made once.
/// </summary>
internal static class StandInWeb
{
    public static StandInServer Start()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "catalogue", "catalogue.json")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }
        StandInServer server = new StandInServer(Path.Combine(dir, "stubs", "catalogue"), Path.Combine(Path.GetTempPath(), "garbemex-web-tests"), 0);
        server.Start();
        return server;
    }
}
