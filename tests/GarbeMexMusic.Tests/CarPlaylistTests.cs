using System;
using System.Diagnostics;
using System.IO;
using NewTunesGo.CarPlaylistMgr;
using Xunit;

public class CarPlaylistTests
{
    [Fact]
    public void ATrackInAFormatTheCarDoesNotPlayLandsInTheCarFolderAsMp3()
    {
        string root = Path.Combine(Path.GetTempPath(), "gmx-car-" + Guid.NewGuid().ToString("N"));
        string carFolder = Path.Combine(root, "USB", "Road Songs");
        Directory.CreateDirectory(carFolder);
        string song = Path.Combine(root, "Tone.wav");
        using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-nostdin -loglevel error -f lavfi -i sine=frequency=440:duration=2 \"" + song + "\"") { UseShellExecute = false }))
        {
            ffmpeg.WaitForExit();
        }
        string settings = Path.Combine(root, "Settings.ini");
        File.WriteAllText(settings, "[Conversion]\nOutputPath=" + Path.Combine(root, "Converted") + "\n");
        AppServices.a = new AppServices(settings, 1, "key", "GarbeMex Music");
        try
        {
            // As a car playlist does for a track of an unticked format: convert to MP3, then copy.
            TransferItem transfer = new TransferItem(song, carFolder, true, false);

            Assert.True(transfer.c(60000));
            string copied = Path.Combine(carFolder, "Tone.mp3");
            Assert.Equal(copied, transfer.DestFileName);
            byte[] head = File.ReadAllBytes(copied);
            Assert.True(head.Length > 1000);
            Assert.True((head[0] == 'I' && head[1] == 'D' && head[2] == '3') || (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0));
        }
        finally
        {
            AppServices.a = null;
            Directory.Delete(root, true);
        }
    }
}
