// The program's own UI helpers: scaling to the screen's DPI; formatting sizes, times and
// durations; safe file names; opening folders, files and links; moving a borderless form.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;
using WUL.Localization;

public static class DpiScaler
{
    private const int WM_SYSCOMMAND = 0x112;
    private const int SC_MOVE = 0xF010;

    private static int dpi;

    /// <summary>
    /// The screen's DPI (96 at 100%).
    /// </summary>
    private static int ScreenDpi
    {
        get
        {
            if (dpi == 0)
            {
                using (Bitmap bitmap = new Bitmap(1, 1))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    dpi = Math.Max(96, (int)Math.Round(graphics.DpiX));
                }
            }
            return dpi;
        }
    }

    /// <summary>
    /// Scales a 96-DPI design value to the screen, rounding to the nearest pixel.
    /// </summary>
    public static int Scale(int value)
    {
        return (int)Math.Round(value * ScreenDpi / 96.0);
    }

    /// <summary>
    /// Scales a menu's images and item padding to the screen.
    /// </summary>
    public static void ScaleMenu(ContextMenuStrip menu)
    {
        if (menu == null)
        {
            return;
        }
        menu.ImageScalingSize = new Size(Scale(16), Scale(16));
        foreach (ToolStripItem item in menu.Items)
        {
            item.Padding = new Padding(0, Scale(2), 0, Scale(2));
        }
    }

    /// <summary>
    /// A byte count as text: "512 B", "1.5 KB", "3.25 MB", "1.2 GB".
    /// </summary>
    public static string FormatSize(long bytes)
    {
        string[] units = { "B", "KB", "MB", "GB", "TB" };
        double value = Math.Max(0, bytes);
        int unit = 0;
        while (value >= 1024 && unit < units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        string format = unit == 0 ? "0" : (value >= 100 ? "0.#" : "0.##");
        return value.ToString(format, CultureInfo.InvariantCulture) + " " + units[unit];
    }

    /// <summary>
    /// A duration in seconds as "m:ss", or "h:mm:ss" from an hour on.
    /// </summary>
    public static string smethod_11(double seconds)
    {
        TimeSpan time = TimeSpan.FromSeconds(Math.Max(0, Math.Round(seconds)));
        if (time.TotalHours >= 1)
        {
            return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
        return string.Format("{0}:{1:00}", time.Minutes, time.Seconds);
    }

    /// <summary>
    /// A time left as "hh:mm:ss".
    /// </summary>
    public static string FormatTimeLeft(TimeSpan time)
    {
        if (time < TimeSpan.Zero)
        {
            time = TimeSpan.Zero;
        }
        return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
    }

    /// <summary>
    /// The name with every character that a file name cannot hold replaced.
    /// </summary>
    public static string GetSafeFileName(string name, char replacement)
    {
        if (string.IsNullOrEmpty(name))
        {
            return name;
        }
        char[] chars = name.ToCharArray();
        List<char> invalid = new List<char>(Path.GetInvalidFileNameChars());
        invalid.AddRange(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' });
        for (int i = 0; i < chars.Length; i++)
        {
            if (invalid.Contains(chars[i]) || char.IsControl(chars[i]))
            {
                chars[i] = replacement;
            }
        }
        return new string(chars);
    }

    /// <summary>
    /// Decodes HTML entities once ("&amp;amp;" needs two calls).
    /// </summary>
    public static string DecodeHtmlEntities(string text)
    {
        return text == null ? null : WebUtility.HtmlDecode(text);
    }

    /// <summary>
    /// The name itself when it is not taken, else the first free name made with the format from
    /// the name and a number from 1 ("{0}{1}" gives "Name1", "Name2" ...). Case is ignored.
    /// </summary>
    public static string GetUniqueName(string name, IEnumerable<string> taken, string format)
    {
        HashSet<string> names = new HashSet<string>(taken ?? new string[0], StringComparer.OrdinalIgnoreCase);
        if (!names.Contains(name))
        {
            return name;
        }
        for (int i = 1; ; i++)
        {
            string candidate = string.Format(format, name, i);
            if (!names.Contains(candidate))
            {
                return candidate;
            }
        }
    }

    /// <summary>
    /// The path itself when no file is there, else the first free "name1.ext", "name2.ext" ...
    /// </summary>
    public static string GetUniqueFilePath(string path)
    {
        if (!File.Exists(path))
        {
            return path;
        }
        string folder = Path.GetDirectoryName(path);
        string name = Path.GetFileNameWithoutExtension(path);
        string extension = Path.GetExtension(path);
        for (int i = 1; ; i++)
        {
            string candidate = Path.Combine(folder, name + i + extension);
            if (!File.Exists(candidate))
            {
                return candidate;
            }
        }
    }

    /// <summary>
    /// True for a non-empty text of digits that fits an unsigned number.
    /// </summary>
    public static bool IsUnsignedNumber(string text)
    {
        uint value;
        return !string.IsNullOrEmpty(text) && uint.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>
    /// True for a media extension (with its dot) that the devices and iTunes cannot take as it is
    /// and that must be converted first.
    /// </summary>
    public static bool IsConversionRequired(string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return false;
        }
        string upper = extension.ToUpperInvariant();
        bool media = MediaExtensions.AudioExtensions.Contains(upper) || MediaExtensions.string_1.Contains(upper);
        return media && !MediaExtensions.string_5.Contains(upper);
    }

    /// <summary>
    /// The column header text in the UI language.
    /// </summary>
    public static string GetColumnHeaderText(string name)
    {
        return ML.GetText("INF_" + name.Replace(" ", string.Empty), name);
    }

    /// <summary>
    /// The image as JPEG bytes.
    /// </summary>
    public static byte[] GetJpegBytes(Image image)
    {
        using (MemoryStream stream = new MemoryStream())
        {
            image.Save(stream, ImageFormat.Jpeg);
            return stream.ToArray();
        }
    }

    public static string GetAppVersion()
    {
        return Application.ProductVersion;
    }

    /// <summary>
    /// How tidy a library is, from 10 (nothing to fix) down to 0 (every track has a problem).
    /// </summary>
    public static int ComputeMessLevel(int missingTags, int missingCovers, int missingTracks, int duplicates, int trackCount)
    {
        if (trackCount <= 0)
        {
            return 10;
        }
        int problems = Math.Max(0, missingTags) + Math.Max(0, missingCovers) + Math.Max(0, missingTracks) + Math.Max(0, duplicates);
        double ratio = Math.Min(1.0, (double)problems / trackCount);
        return (int)Math.Round(10 * (1 - ratio));
    }

    /// <summary>
    /// True when one of the device items is a file of that name. Case is ignored.
    /// </summary>
    public static bool ContainsFile(IEnumerable items, string fileName)
    {
        if (items == null)
        {
            return false;
        }
        foreach (object item in items)
        {
            MediaFile2 file = item as MediaFile2;
            if (file != null && string.Equals(file.bm(), fileName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Opens a link with the system's browser.
    /// </summary>
    public static void OpenUrl(string url, bool unused)
    {
        ShellOpen(url);
    }

    /// <summary>
    /// Opens a folder (or a file) with the system's file manager or program.
    /// </summary>
    public static void OpenFolder(string path)
    {
        ShellOpen(path);
    }

    /// <summary>
    /// Shows a file in its folder: selected in Explorer on Windows, else the folder is opened.
    /// </summary>
    public static void OpenInExplorer(string path)
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT && File.Exists(path))
        {
            try
            {
                Process.Start("explorer.exe", string.Format("/select,\"{0}\"", path));
                return;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("OpenInExplorer: " + ex.Message);
            }
        }
        ShellOpen(File.Exists(path) ? Path.GetDirectoryName(path) : path);
    }

    private static void ShellOpen(string target)
    {
        if (string.IsNullOrEmpty(target))
        {
            return;
        }
        try
        {
            ProcessStartInfo info = new ProcessStartInfo(target);
            info.UseShellExecute = true;
            Process.Start(info);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("Open {0}: {1}", target, ex.Message));
        }
    }

    /// <summary>
    /// True when a network is up. The flags are 1 when it is, else 0.
    /// </summary>
    public static bool InternetGetConnectedState(out int flags, int reserved)
    {
        bool connected = NetworkInterface.GetIsNetworkAvailable();
        flags = connected ? 1 : 0;
        return connected;
    }

    /// <summary>
    /// Brings the program's window with that handle to the front.
    /// </summary>
    public static void ForceForegroundWindow(IntPtr handle)
    {
        Form form = Control.FromHandle(handle) as Form;
        if (form == null)
        {
            return;
        }
        if (form.WindowState == FormWindowState.Minimized)
        {
            form.WindowState = FormWindowState.Normal;
        }
        form.Show();
        form.BringToFront();
        form.Activate();
    }

    /// <summary>
    /// Releases the mouse from the control that holds it, so a drag of the window can start.
    /// </summary>
    public static bool ReleaseCapture()
    {
        foreach (Form form in Application.OpenForms)
        {
            Control holder = FindCapture(form);
            if (holder != null)
            {
                holder.Capture = false;
                return true;
            }
        }
        return false;
    }

    private static Control FindCapture(Control control)
    {
        if (control.Capture)
        {
            return control;
        }
        foreach (Control child in control.Controls)
        {
            Control found = FindCapture(child);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Handles the window-move command (WM_SYSCOMMAND with SC_MOVE) that borderless forms send
    /// from a mouse press: the form then follows the mouse until the button is released.
    /// </summary>
    public static int SendMessage(IntPtr handle, int message, int wParam, int lParam)
    {
        if (message != WM_SYSCOMMAND || (wParam & 0xFFF0) != SC_MOVE)
        {
            return 0;
        }
        Control control = Control.FromChildHandle(handle);
        Form form = control == null ? null : control.FindForm();
        if (form == null)
        {
            return 0;
        }
        Point start = Cursor.Position;
        Point origin = form.Location;
        while ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && !form.IsDisposed)
        {
            Point now = Cursor.Position;
            form.Location = new Point(origin.X + now.X - start.X, origin.Y + now.Y - start.Y);
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return 1;
    }
}
