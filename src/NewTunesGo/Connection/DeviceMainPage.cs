using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using NewTunesGo.SyncToDevice.Connection;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace NewTunesGo.Connection
{
    /// <summary>
    /// The steps of connecting a device, each with its page.
    /// </summary>
    public enum DevicePageType
    {
        Connecting,
        Authorize,
        Password,
        Error,
        Connected
    }

    /// <summary>
    /// Leads a device through connecting: a connecting page while the connect task runs, the
    /// authorization page, the passcode page while the device is locked, the error page when it
    /// fails; once connected it calls the handler it was given.
    /// </summary>
    public class DeviceMainPage : GUserControl
    {
        private readonly Device3 device;
        private readonly EventHandler connectedHandler;
        private readonly GPageControl pages;
        private readonly GPanel connectingPage;
        private readonly GLabel labConnecting;
        private SetupAuthPage authPage;
        private PasswordPage passwordPage;
        private SetupErrorPage errorPage;

        public DeviceMainPage(Device3 sourceDevice, EventHandler connected)
        {
            device = sourceDevice;
            connectedHandler = connected;
            pages = new GPageControl { Dock = DockStyle.Fill };
            labConnecting = new GLabel { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 14f, FontStyle.Regular, GraphicsUnit.Pixel) };
            connectingPage = new GPanel();
            connectingPage.GControls.Add(labConnecting);
            GControls.Add(pages);
            pages.Pages.Add(connectingPage);
            pages.ActivePage = connectingPage;
            Name = "DeviceMainPage";
        }

        public DevicePageType CurPageType { get; private set; }

        public BackgroundTask2 CurConnectTask { get; private set; }

        /// <summary>
        /// Takes over a step and its running connect task (from another page of the same device)
        /// and shows that step's page.
        /// </summary>
        public void ChangePageStateSwitchTask(DevicePageType pageType, BackgroundTask2 connectTask)
        {
            CurConnectTask = connectTask;
            ShowPage(pageType);
        }

        /// <summary>
        /// Goes on from the current step: a running connect task is waited for, else (or with
        /// restart) a new one is started; its outcome picks the next page.
        /// </summary>
        public void StartNextPageFlow(bool restart)
        {
            BackgroundTask2 task = CurConnectTask;
            if (restart || task == null || (task.IsCompleted && !task.k()))
            {
                ShowPage(DevicePageType.Connecting);
                CurConnectTask = device.a().a(ConnectFlags.Full, IntPtr.Zero, ConnectOptions.None, OnConnectCompleted, null);
                return;
            }
            if (task.IsCompleted)
            {
                ShowOutcome(task.k());
                return;
            }
            ShowPage(DevicePageType.Connecting);
            ThreadPool.QueueUserWorkItem(delegate
            {
                bool ok = task.o();
                SafeBeginInvoke(new MethodInvoker(() => ShowOutcome(ok)));
            });
        }

        private void OnConnectCompleted(object sender, TaskEventArgs3 e)
        {
            bool ok = e.e() == SyncResult.Success;
            SafeBeginInvoke(new MethodInvoker(() => ShowOutcome(ok)));
        }

        private void ShowOutcome(bool connected)
        {
            if (IsDisposed)
            {
                return;
            }
            if (!connected || !device.a().SupportDeviceByProductVersion)
            {
                ShowPage(DevicePageType.Error);
            }
            else if (device.c().r())
            {
                ShowPage(DevicePageType.Password);
            }
            else
            {
                ShowPage(DevicePageType.Connected);
                connectedHandler?.Invoke(this, EventArgs.Empty);
            }
        }

        private void ShowPage(DevicePageType pageType)
        {
            CurPageType = pageType;
            switch (pageType)
            {
                case DevicePageType.Authorize:
                    if (authPage == null)
                    {
                        authPage = new SetupAuthPage(device);
                        authPage.OnNextStep += (s, e) => StartNextPageFlow(true);
                        pages.Pages.Add(authPage);
                    }
                    pages.ActivePage = authPage;
                    break;
                case DevicePageType.Password:
                    if (passwordPage == null)
                    {
                        passwordPage = new PasswordPage();
                        passwordPage.PasswordNext += (s, e) => StartNextPageFlow(true);
                        pages.Pages.Add(passwordPage);
                    }
                    passwordPage.StepTask = CurConnectTask;
                    pages.ActivePage = passwordPage;
                    break;
                case DevicePageType.Error:
                    if (errorPage == null)
                    {
                        errorPage = new SetupErrorPage(device);
                        errorPage.RetryConnect += (s, e) => StartNextPageFlow(true);
                        pages.Pages.Add(errorPage);
                    }
                    pages.ActivePage = errorPage;
                    break;
                default:
                    labConnecting.Text = pageType == DevicePageType.Connected
                        ? string.Format(ML.GetText("INF_Connected", "{0} is connected."), device.c().DisplayName)
                        : string.Format(ML.GetText("INF_Connecting", "Connecting to {0}..."), device.c().DisplayName);
                    pages.ActivePage = connectingPage;
                    break;
            }
        }
    }
}
