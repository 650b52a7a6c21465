/*
 * Keeps a companion form, ghostForm, docked against the right edge of the iTunes main window. The
 * constructor first resizes iTunes so the form fits on the primary screen, then Start places the
 * form and starts a 50 ms UI timer. On each tick the iTunes window is looked up again: if it is
 * gone the form is closed; otherwise the form copies its visibility and minimized state, moves
 * after iTunes moves or resizes, is kept in front, and the first TuneUpApp process's main window
 * is closed. SyncGhostFormBounds writes lastITunesBounds and the tick handler reads it to detect
 * movement; the TRACE define keeps the Trace call in CloseTuneUpWindow compiled.
 */
#define TRACE

using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Forms;

internal class TunesWindowDocker
{
    /// <summary>
    /// A Windows Forms timer, so SyncTimer_Tick runs on the UI thread and can touch ghostForm
    /// directly; Start creates it on first use.
    /// </summary>
    private System.Windows.Forms.Timer syncTimer;
    private GHostForm ghostForm;
    /// <summary>
    /// Set when a third window takes the foreground; KeepGhostFormInFront uses it to restore iTunes
    /// and the form once focus returns to either of them.
    /// </summary>
    private bool needsRefocus;
    private bool windowFound;
    /// <summary>
    /// The iTunes bounds seen at the last SyncGhostFormBounds call; the tick handler compares
    /// against it to decide whether to reposition.
    /// </summary>
    private Rectangle lastITunesBounds;

    /// <summary>
    /// Resizing iTunes before Start means the first SyncGhostFormBounds call docks the form against
    /// the adjusted bounds.
    /// </summary>
    public TunesWindowDocker(GHostForm form)
    {
        ghostForm = form;
        AdjustITunesWindow();
        Start();
    }

    public void Start()
    {
        SyncGhostFormBounds();
        // The timer and its handler are created once, so calling Start again after Stop resumes
        // ticking without attaching a second Tick handler.
        if (syncTimer == null)
        {
            syncTimer = new System.Windows.Forms.Timer();
            syncTimer.Interval = 50;
            syncTimer.Tick += new EventHandler(SyncTimer_Tick);
        }
        syncTimer.Start();
        ItunesLibraryLoader.DeleteStaleLibraryFiles();
    }

    /// <summary>
    /// A new ITunesController is made and disposed on each call; any exception is passed to
    /// Logger.a and swallowed, so polling callers keep running.
    /// </summary>
    private static void SetITunesVisible(bool visible)
    {
        try
        {
            using (ITunesController controller = new ITunesController())
            {
                controller.SetVisible(visible);
            }
        }
        catch (Exception ex)
        {
            Logger.a(ex);
        }
    }

    /// <summary>
    /// The timer is only stopped, not disposed, so Start can resume it.
    /// </summary>
    public void Stop()
    {
        if (syncTimer != null)
        {
            syncTimer.Stop();
        }
    }

    /// <summary>
    /// Polls until the iTunes main window is visible or timeoutMs passes. Each round can spend up
    /// to a second in each of the two window lookups plus a fixed one-second sleep, and the timeout
    /// is checked only after the sleep, so the wait can run past timeoutMs by several seconds; with
    /// timeoutMs of 0 exactly one round runs. The TickCount difference stays correct across
    /// wraparound in unchecked int arithmetic.
    /// </summary>
    public static bool WaitForWindowVisible(int timeoutMs)
    {
        bool visible = false;
        IntPtr mainWindow = IntPtr.Zero;
        IntPtr miniPlayer = IntPtr.Zero;
        int startTick = Environment.TickCount;
        while (true)
        {
            miniPlayer = FindMiniPlayerWindow();
            // When a MiniPlayer window exists, the controller is asked to make iTunes visible
            // before the main window is checked.
            if (miniPlayer != IntPtr.Zero)
            {
                SetITunesVisible(true);
            }
            mainWindow = FindMainWindow();
            AppStartup.ActivateWindow(mainWindow);
            if (mainWindow != IntPtr.Zero)
            {
                visible = WUL.Forms.Win32NativeMethods.IsWindowVisible(new HandleRef(null, mainWindow));
            }
            Thread.Sleep(1000);
            if (visible)
            {
                break;
            }
            if (Environment.TickCount - startTick >= timeoutMs)
            {
                break;
            }
        }
        return visible;
    }

    /// <summary>
    /// Moves and sizes the iTunes main window so ghostForm fits to its right inside the primary
    /// screen's working area. Example where Scale(n) is n, working width 1920 and form width 330:
    /// an unzoomed window spanning x 1000 to 1800 fails the fit test because 1800 + 330 + 27
    /// exceeds 1920; since 1800 + 330 + 50 - 1920 = 260 is less than its left edge, it moves to
    /// left 1920 - (800 + 330) = 790 and keeps width 800.
    /// </summary>
    private void AdjustITunesWindow()
    {
        IntPtr handle = FindMainWindow();
        if (handle != IntPtr.Zero)
        {
            Rectangle bounds = new Rectangle();
            WUL.Forms.Win32NativeMethods.GetWindowRect(new HandleRef(null, handle), ref bounds);
            int width = bounds.Width;
            int height = bounds.Height;
            int left = bounds.Left;
            int top = bounds.Top;
            // A maximized window keeps its position and only loses width, enough to leave the
            // form's width less 27 scaled pixels free on the right.
            if (WUL.Forms.Win32NativeMethods.IsZoomed(new HandleRef(null, handle)))
            {
                if (width > Screen.PrimaryScreen.WorkingArea.Width - (ghostForm.Width - DpiScaler.Scale(27)))
                {
                    Rectangle zoomedArea = Screen.PrimaryScreen.WorkingArea;
                    width = zoomedArea.Width - (ghostForm.Width - DpiScaler.Scale(27));
                }
            }
            else if (bounds.Right + ghostForm.Width + DpiScaler.Scale(27) > Screen.PrimaryScreen.WorkingArea.Width)
            {
                int requiredRight = bounds.Right + ghostForm.Width + DpiScaler.Scale(50);
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                if (requiredRight - area.Width < bounds.Left)
                {
                    int offset = bounds.Right - bounds.Left + ghostForm.Width;
                    Rectangle innerArea = Screen.PrimaryScreen.WorkingArea;
                    left = innerArea.Width - offset;
                }
                else
                {
                    // The window cannot shift far enough left, so it is pinned near the left edge
                    // and narrowed to the width that remains.
                    left = 20;
                    width = Screen.PrimaryScreen.WorkingArea.Width - ghostForm.Width - DpiScaler.Scale(27);
                }
            }
            int preferredHeight = DpiScaler.Scale(700);
            Rectangle screenArea = Screen.PrimaryScreen.WorkingArea;
            // Height always ends up at targetHeight, the smaller of 700 scaled pixels and seven
            // eighths of the working height: lower heights are raised here and greater ones are
            // capped below.
            int targetHeight = Math.Min(preferredHeight, (screenArea.Height * 7) / 8);
            height = height < targetHeight ? targetHeight : height;
            // Width is at least 800 scaled pixels and left at least 20, and a negative top becomes
            // 20 scaled pixels.
            width = width < DpiScaler.Scale(800) ? DpiScaler.Scale(800) : width;
            left = left < DpiScaler.Scale(20) ? DpiScaler.Scale(20) : left;
            top = top < 0 ? DpiScaler.Scale(20) : top;
            if (height > targetHeight)
            {
                height = targetHeight;
            }
            // Flag 16 is SWP_NOACTIVATE, so iTunes is resized without being activated.
            Win32NativeMethods.SetWindowPos(new HandleRef(null, handle), Win32NativeMethods.HWND_NOTOPMOST, left, top, width, height, 16);
        }
    }

    /// <summary>
    /// Spins on FindWindow with no sleep until a window with class and title iTunes appears or 1000
    /// ms pass, returning IntPtr.Zero on timeout; the calling thread, which is the UI thread when
    /// the timer calls it, is blocked meanwhile.
    /// </summary>
    public static IntPtr FindMainWindow()
    {
        IntPtr zero = IntPtr.Zero;
        int tickCount = Environment.TickCount;
        while (Environment.TickCount - tickCount < 0x3e8)
        {
            zero = Win32NativeMethods.FindWindow("iTunes", "iTunes");
            if (zero != IntPtr.Zero)
            {
                return zero;
            }
        }
        return zero;
    }

    public void CloseITunesWindow()
    {
        IntPtr handle = FindMainWindow();
        if (handle != IntPtr.Zero)
        {
            // 0x10 is WM_CLOSE, and SendMessage waits until iTunes has processed it.
            Win32NativeMethods.SendMessage(new HandleRef(null, handle), 0x10, 0, 0);
        }
    }

    /// <summary>
    /// Uses the same busy wait as FindMainWindow, but for the window titled MiniPlayer.
    /// </summary>
    private static IntPtr FindMiniPlayerWindow()
    {
        IntPtr zero = IntPtr.Zero;
        int tickCount = Environment.TickCount;
        while (Environment.TickCount - tickCount < 0x3e8)
        {
            zero = Win32NativeMethods.FindWindow("iTunes", "MiniPlayer");
            if (zero != IntPtr.Zero)
            {
                return zero;
            }
        }
        return zero;
    }

    /// <summary>
    /// Runs every 50 ms. A missing iTunes window closes ghostForm, but only after the lookup has
    /// waited up to a second for it.
    /// </summary>
    private void SyncTimer_Tick(object sender, EventArgs e)
    {
        IntPtr handle = FindMainWindow();
        if (handle == IntPtr.Zero)
        {
            ghostForm.Close();
        }
        else
        {
            if ((handle != IntPtr.Zero) && !windowFound)
            {
                windowFound = true;
            }
            bool visible;
            if (handle != IntPtr.Zero)
            {
                Rectangle lpRect;
                int width;
                int height;
                visible = Win32NativeMethods.IsWindowVisible(new HandleRef(null, handle));
                // Hidden iTunes hides the form and minimized iTunes minimizes and hides it; only a
                // visible normal or maximized window leads to repositioning and to the focus and
                // TuneUpApp handling.
                if (!visible)
                {
                    ghostForm.Visible = visible;
                }
                else if (Win32NativeMethods.IsIconic(new HandleRef(null, handle)))
                {
                    ghostForm.WindowState = FormWindowState.Minimized;
                    ghostForm.Visible = false;
                }
                else
                {
                    ghostForm.Visible = visible;
                    if (Win32NativeMethods.IsZoomed(new HandleRef(null, handle)))
                    {
                        ghostForm.WindowState = FormWindowState.Normal;
                        lpRect = new Rectangle();
                        Win32NativeMethods.GetWindowRect(new HandleRef(null, handle), ref lpRect);
                        // Because lastITunesBounds has just been set to lpRect, the equality test
                        // below is false, and this branch runs only when the form's left edge is
                        // more than 20 scaled pixels from the iTunes right edge.
                        lastITunesBounds = lpRect;
                        width = lpRect.Width;
                        height = lpRect.Height;
                        if (!lastITunesBounds.Equals(lpRect) || (Math.Abs(lpRect.Right - ghostForm.Left) > DpiScaler.Scale(20)))
                        {
                            // Outside Windows XP, the maximized window is narrowed to leave room
                            // for the form and raised to the target height, keeping its position;
                            // on XP only the form is moved.
                            if (AppUtil.GetWindowsVersion() != AppUtil.WindowsVersion.WindowsXP)
                            {
                                if (width > (Screen.PrimaryScreen.WorkingArea.Width - (ghostForm.Width - DpiScaler.Scale(0x1b))))
                                {
                                    Rectangle f = Screen.PrimaryScreen.WorkingArea;
                                    width = f.Width - (ghostForm.Width - DpiScaler.Scale(0x1b));
                                }
                                if (height < Math.Min(DpiScaler.Scale(700), (Screen.PrimaryScreen.WorkingArea.Height * 7) / 8))
                                {
                                    height = Math.Min(DpiScaler.Scale(700), (Screen.PrimaryScreen.WorkingArea.Height * 7) / 8);
                                }
                                Win32NativeMethods.SetWindowPos(new HandleRef(null, handle), Win32NativeMethods.HWND_NOTOPMOST, lpRect.Left, lpRect.Top, width, height, 0x10);
                            }
                            SyncGhostFormBounds();
                        }
                    }
                    else
                    {
                        ghostForm.WindowState = FormWindowState.Normal;
                        lpRect = new Rectangle();
                        Win32NativeMethods.GetWindowRect(new HandleRef(null, handle), ref lpRect);
                        // Runs when iTunes has moved or resized since the last sync, or when the
                        // form has drifted over 20 scaled pixels from its right edge; iTunes is
                        // resized only when it is shorter than the target height, and its width is
                        // kept.
                        if (!lastITunesBounds.Equals(lpRect) || (Math.Abs(lpRect.Right - ghostForm.Left) > DpiScaler.Scale(20)))
                        {
                            width = lpRect.Width;
                            height = lpRect.Height;
                            if (height < Math.Min(DpiScaler.Scale(700), (Screen.PrimaryScreen.WorkingArea.Height * 7) / 8))
                            {
                                height = Math.Min(DpiScaler.Scale(700), (Screen.PrimaryScreen.WorkingArea.Height * 7) / 8);
                                Win32NativeMethods.SetWindowPos(new HandleRef(null, handle), Win32NativeMethods.HWND_NOTOPMOST, lpRect.Left, lpRect.Top, width, height, 0x10);
                            }
                            SyncGhostFormBounds();
                        }
                    }
                    // Both calls run on every tick in which iTunes is visible and not minimized.
                    KeepGhostFormInFront(handle);
                    CloseTuneUpWindow(true);
                }
            }
        }
    }

    /// <summary>
    /// Asks the first process named TuneUpApp, if there is one, to close its main window; failures
    /// such as the process exiting meanwhile go to Trace instead of escaping the timer tick.
    /// </summary>
    private void CloseTuneUpWindow(bool force)
    {
        try
        {
            Process[] processesByName = Process.GetProcessesByName("TuneUpApp");
            if (processesByName.Length > 0)
            {
                IntPtr mainWindowHandle = processesByName[0].MainWindowHandle;
                processesByName[0].CloseMainWindow();
            }
        }
        catch (Exception exception)
        {
            Trace.WriteLine(string.Format("iTunesStatusMonitor CheckTuneUpAboveTunesGo Except {0}", exception));
        }
    }

    /// <summary>
    /// Places ghostForm along the right edge of the iTunes window, overlapping it by 5 scaled
    /// pixels, and records the iTunes bounds in lastITunesBounds. Example outside XP where Scale(n)
    /// is n and iTunes is unzoomed at left 100, top 50, right 900 and height 700: the form goes to
    /// left 895, top 43 and height 717, with a width of at least 328 (0x148).
    /// </summary>
    public void SyncGhostFormBounds()
    {
        IntPtr handle = FindMainWindow();
        if (handle != IntPtr.Zero)
        {
            Rectangle bounds = new Rectangle();
            WUL.Forms.Win32NativeMethods.GetWindowRect(new HandleRef(null, handle), ref bounds);
            lastITunesBounds = bounds;
            int height = bounds.Height;
            int left = bounds.Right;
            int top = bounds.Top;
            int width;
            // On XP a maximized iTunes gets the form placed inside its right edge at the form's
            // current top and height; an unmaximized one uses the same offsets as other versions.
            if (AppUtil.GetWindowsVersion() == AppUtil.WindowsVersion.WindowsXP)
            {
                left = bounds.Right - DpiScaler.Scale(5);
                height = ghostForm.Height;
                top = ghostForm.Top;
                if (!Win32NativeMethods.IsZoomed(new HandleRef(null, handle)))
                {
                    height = bounds.Height + DpiScaler.Scale(17);
                    // Top is raised by 7 scaled pixels but never above -7: iTunes at top 0 gives
                    // -7, and at -20 gives -27, which is clamped to -7.
                    top = ((bounds.Top - DpiScaler.Scale(7)) < -DpiScaler.Scale(7)) ? -DpiScaler.Scale(7) : (bounds.Top - DpiScaler.Scale(7));
                }
                else
                {
                    left = (bounds.Right - ghostForm.Width) - DpiScaler.Scale(12);
                }
                width = (ghostForm.Width < DpiScaler.Scale(0x148)) ? DpiScaler.Scale(0x148) : ghostForm.Width;
                Win32NativeMethods.SetWindowPos(new HandleRef(null, ghostForm.Handle), Win32NativeMethods.HWND_NOTOPMOST, left, top, width, height, 0x10);
            }
            else
            {
                left = bounds.Right - DpiScaler.Scale(5);
                if (!Win32NativeMethods.IsZoomed(new HandleRef(null, handle)))
                {
                    height = bounds.Height + DpiScaler.Scale(17);
                }
                else
                {
                    // For a maximized window the form keeps the iTunes height and sits 12 scaled
                    // pixels inside the right edge instead of 5.
                    left = bounds.Right - DpiScaler.Scale(12);
                }
                top = ((bounds.Top - DpiScaler.Scale(7)) < -DpiScaler.Scale(7)) ? -DpiScaler.Scale(7) : (bounds.Top - DpiScaler.Scale(7));
                width = (ghostForm.Width < DpiScaler.Scale(0x148)) ? DpiScaler.Scale(0x148) : ghostForm.Width;
                Win32NativeMethods.SetWindowPos(new HandleRef(null, ghostForm.Handle), Win32NativeMethods.HWND_NOTOPMOST, left, top, width, height, 0x10);
            }
        }
    }

    /// <summary>
    /// After another application has taken focus, the next tick on which iTunes or the form is in
    /// the foreground again brings iTunes forward first and then the form, so the form ends up
    /// above it.
    /// </summary>
    private void KeepGhostFormInFront(IntPtr iTunesHandle)
    {
        IntPtr zero = IntPtr.Zero;
        zero = WUL.Forms.Win32NativeMethods.GetForegroundWindow();
        if ((zero != ghostForm.Handle) && (zero != iTunesHandle))
        {
            needsRefocus = true;
        }
        else
        {
            if (needsRefocus)
            {
                WUL.Forms.Win32NativeMethods.SetForegroundWindow(new HandleRef(null, iTunesHandle));
                int num = 10;
                ghostForm.BringToFront();
                bool flag = WUL.Forms.Win32NativeMethods.SetForegroundWindow(new HandleRef(null, ghostForm.Handle));
                // SetForegroundWindow can be refused, so the form is retried up to 10 more times,
                // 50 ms apart, which can block for about half a second; needsRefocus is cleared
                // whether or not a retry succeeded.
                while (!flag)
                {
                    if (num <= 0)
                    {
                        break;
                    }
                    ghostForm.BringToFront();
                    flag = WUL.Forms.Win32NativeMethods.SetForegroundWindow(new HandleRef(null, ghostForm.Handle));
                    Thread.Sleep(50);
                    num--;
                }
                needsRefocus = false;
            }
        }
    }
}
