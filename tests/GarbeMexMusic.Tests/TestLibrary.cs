using System;
using System.IO;
using Microsoft.Win32;

/// <summary>
/// What the tests share: the iTunes stand-in installed as the README says, the program's one bottom player, and silent WAV
/// files that the library takes without conversion.
/// </summary>
internal static class TestLibrary
{
    /// <summary>
    /// A library folder under root, and the registry's App Paths entry (Mono keeps the registry
    /// under MONO_REGISTRY_PATH) naming an existing file.
    /// </summary>
    public static void Install(string root)
    {
        Environment.SetEnvironmentVariable("GARBEMEX_ITUNES_LIBRARY", Path.Combine(root, "iTunes"));
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
        Directory.CreateDirectory(root);
        string exe = Path.Combine(root, "iTunes.exe");
        File.WriteAllText(exe, "");
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\iTunes.exe"))
        {
            key.SetValue("", exe);
        }
    }

    /// <summary>A mono 16-bit 8 kHz WAV file of silence, dataBytes long.</summary>
    public static void WriteSilentWav(string path, int dataBytes)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(path)))
        {
            w.Write("RIFF".ToCharArray());
            w.Write(36 + dataBytes);
            w.Write("WAVEfmt ".ToCharArray());
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(8000);
            w.Write(16000);
            w.Write((short)2);
            w.Write((short)16);
            w.Write("data".ToCharArray());
            w.Write(dataBytes);
            w.Write(new byte[dataBytes]);
        }
    }

    /// <summary>
    /// The program has one main window and one bottom player; a main window that an earlier test disposed took
    /// the shared player with it, and showing or using this one would fail on it.
    /// </summary>
    public static void DropDisposedPlayer()
    {
        var player = typeof(AudioPlayControl).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        if (((System.Windows.Forms.Control)player.GetValue(null))?.IsDisposed == true)
        {
            player.SetValue(null, null);
        }
    }
}
