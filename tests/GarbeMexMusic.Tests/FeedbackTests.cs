using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using StandIn.Web;
using Xunit;
using ZALRELIN.UI.Main;

public class FeedbackTests
{
    [Fact]
    public void AMalformedAddressIsRefusedAndAMessageWithItsLogArrives()
    {
        StandInServer server = StandInWeb.Start();
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        WebRequest.DefaultWebProxy = new WebProxy(server.BaseUrl);
        string log = ((string)typeof(FeedBackForm).GetField("FeedbackiPodConnectLogFile", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Replace('\\', Path.DirectorySeparatorChar);
        string received = Path.Combine(server.DataDir, "received");
        string marker = "log line " + Guid.NewGuid();
        string oldLog = File.Exists(log) ? File.ReadAllText(log) : null;
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(log));
            Trace.Listeners.Add(new TimestampedTraceListener(log));
            Trace.WriteLine(marker);
            int before = Directory.Exists(received) ? Directory.GetDirectories(received).Length : 0;
            using (FeedBackForm form = new FeedBackForm())
            {
                form.Show();
                Control editPage = Field<Control>(form, "editPage");
                Field<Control>(form, "txtContent").Text = "The car playlist lost its order.";
                Field<Control>(form, "txtEmail").Text = "no-address-here";
                Send(form);
                Assert.Same(editPage, Active(form));

                Field<Control>(form, "txtEmail").Text = "listener@mail.example";
                Send(form);
                Control succeedPage = Field<Control>(form, "succeedPage");
                for (int i = 0; i < 300 && Active(form) != succeedPage; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                Assert.Same(succeedPage, Active(form));
            }
            string[] receipts = Directory.GetDirectories(received).OrderBy(d => d).Skip(before).Where(d => d.Contains("feedback.example")).ToArray();
            string message = File.ReadAllText(Directory.GetFiles(Assert.Single(receipts), "part1-*").Single());
            Assert.Contains("Email:listener@mail.example", message);
            Assert.Contains("The car playlist lost its order.", message);
            Assert.Contains(marker, message);
        }
        finally
        {
            Trace.Listeners.OfType<TimestampedTraceListener>().ToList().ForEach(l => { Trace.Listeners.Remove(l); l.Close(); });
            WebRequest.DefaultWebProxy = proxy;
            server.Stop();
            if (oldLog == null)
            {
                File.Delete(log);
            }
            else
            {
                File.WriteAllText(log, oldLog);
            }
        }
    }

    private static void Send(FeedBackForm form)
    {
        typeof(FeedBackForm).GetMethod("btnRetry_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
    }

    private static object Active(FeedBackForm form)
    {
        return Field<WUL.Ctrls.GWizardControl>(form, "sendWizard").ActivePage;
    }

    private static T Field<T>(FeedBackForm form, string name)
    {
        return (T)typeof(FeedBackForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }
}
