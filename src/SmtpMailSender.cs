/*
 * Sends a feedback mail through a native SMTP library after fetching the server settings from a
 * remote XML document. A send call stores the subject parts, recipient, body and optional
 * attachment in fields, then starts an asynchronous download. Its completion handler parses the
 * XML into the host, user, password and port fields, and SendNow decodes them, logs in, sets the
 * address, attachment and subject, and sends. Each outcome is reported to any registered callbacks
 * as a success flag. Because the message data lives in shared fields, a second send started before
 * the first finishes overwrites them.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Web;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;
using System.Diagnostics;

public class SmtpMailSender
{
    /// <summary>
    /// Receives true only when login and send both returned non-negative codes, and false for a
    /// download, parse, decode, login or send failure.
    /// </summary>
    public delegate void SendCompletedHandler(bool succeeded);

    public enum MailKind
    {
        Contact = 0,
        Error = 1,
        Tips = 2
    }

    private const string DllName = "VanMail.dll";
    private const string SubjectFormat = "T#{0}#{1}#{2}#{3}";
    /// <summary>
    /// Indexed by the numeric value of MailKind, so the order must match the enum; the entry
    /// becomes the third subject field.
    /// </summary>
    private static readonly string[] MailTags = new string[3]
    {
        "client:contact",
        "client:error",
        " client:tips"
    };
    /// <summary>
    /// Parallel to MailTags; the same index gives the fourth subject field.
    /// </summary>
    private static readonly string[] MailTitles = new string[3]
    {
        "Contact from product",
        "Error from product",
        "Tips from product"
    };
    private SendCompletedHandler completed;
    private WebClient webClient;
    /// <summary>
    /// Key for the repeating XOR in Decode; its length sets the block size.
    /// </summary>
    private string xorKey = "XOR_KEY_PLACEHOLDER";
    private int subjectCode;
    private string hostName = string.Empty;
    private string userName = string.Empty;
    private string password = string.Empty;
    private string subjectName = string.Empty;
    private string body = string.Empty;
    private string affixPath = string.Empty;
    private string toAddress = string.Empty;
    private string port = string.Empty;
    /// <summary>
    /// Source of the XML that supplies the SMTP settings; SendMailWithAffix fetches it again on
    /// every send.
    /// </summary>
    private string configUrl = "https://mail-config.example/interface.php?m=smtpinfo";
    private MailKind mailKind;
    /// <summary>
    /// LoginServer treats any return value below zero as a failed login.
    /// </summary>
    [DllImport("VanMail.dll")]
    private static extern int Login([MarshalAs(UnmanagedType.BStr)] string host, [MarshalAs(UnmanagedType.BStr)] string user, [MarshalAs(UnmanagedType.BStr)] string pass, int portNumber);

    [DllImport("VanMail.dll")]
    private static extern void SetAddress([MarshalAs(UnmanagedType.BStr)] string from, [MarshalAs(UnmanagedType.BStr)] string to);

    [DllImport("VanMail.dll")]
    private static extern void RemoveAllAffix();

    [DllImport("VanMail.dll")]
    private static extern bool AddAffixPath([MarshalAs(UnmanagedType.BStr)] string path);

    [DllImport("VanMail.dll")]
    private static extern void SetMail([MarshalAs(UnmanagedType.BStr)] string subject, [MarshalAs(UnmanagedType.BStr)] string text);

    [DllImport("VanMail.dll")]
    private static extern int Send();

    public SmtpMailSender()
    {
        webClient = new WebClient();
    }

    /// <summary>
    /// Uses multicast combining, so a handler added twice is invoked twice per completion.
    /// </summary>
    public void AddCompleted(SendCompletedHandler handler)
    {
        completed = (SendCompletedHandler)System.Delegate.Combine(completed, handler);
    }

    public void RemoveCompleted(SendCompletedHandler handler)
    {
        completed = (SendCompletedHandler)System.Delegate.Remove(completed, handler);
    }

    private bool LoginServer()
    {
        // With no host from the settings, no login is attempted and SendNow reports false.
        if (string.IsNullOrEmpty(hostName))
        {
            return false;
        }
        // The fields are overwritten with decoded text, so later code, including SetAddress, sees
        // the plain values.
        hostName = Decode(hostName, true);
        userName = Decode(userName, true);
        password = Decode(password, true);
        port = Decode(port, true);
        // A non-numeric port throws FormatException, which ParseSettings catches and reports as
        // false.
        int portNumber = Convert.ToInt32(port);
        bool succeeded = true;
        if (Login(hostName, userName, password, portNumber) < 0)
        {
            succeeded = false;
        }
        return succeeded;
    }

    public void SendMail(string name, string to, int code, string text, MailKind kind)
    {
        SendMailWithAffix(name, to, code, text, string.Empty, kind);
    }

    public void SendMailWithAffix(string name, string to, int code, string text, string affix, MailKind kind)
    {
        subjectName = name;
        toAddress = to;
        subjectCode = code;
        body = text;
        affixPath = affix;
        mailKind = kind;
        StartDownload(configUrl);
    }

    private void SendNow()
    {
        bool succeeded = true;
        if (!LoginServer())
        {
            succeeded = false;
        }
        if (succeeded)
        {
            // The login user name also serves as the sender address.
            SetAddress(userName, toAddress);
            // With no attachment path, the native attachment list is left untouched; otherwise it
            // is cleared so that only this file is attached.
            if (!string.IsNullOrEmpty(affixPath))
            {
                RemoveAllAffix();
                AddAffixPath(affixPath);
            }
            string subject = BuildSubject(subjectName, subjectCode, mailKind);
            SetMail(subject, body);
            if (Send() < 0)
            {
                succeeded = false;
            }
        }
        if (completed != null)
        {
            completed(succeeded);
        }
    }

    /// <summary>
    /// For example, name "App", code 5 and Error give "T#App#5#client:error#Error from product". A
    /// kind outside the three cases leaves tag and title empty, giving "T#App#5##".
    /// </summary>
    private static string BuildSubject(string name, int code, MailKind kind)
    {
        string tag = string.Empty;
        string title = string.Empty;
        MailKind gEnum = kind;
        switch (gEnum)
        {
            case MailKind.Contact:
                tag = MailTags[0];
                title = MailTitles[0];
                break;
            case MailKind.Error:
                tag = MailTags[1];
                title = MailTitles[1];
                break;
            case MailKind.Tips:
                tag = MailTags[2];
                title = MailTitles[2];
                break;
        }
        string result = string.Format(SubjectFormat, name, code, tag, title);
        return result;
    }

    /// <summary>
    /// When base64 is set, '*' is mapped back to '+' and '=' padding is restored to a multiple of
    /// four; a 6-character input gets two '='. The bytes are read with the system default code
    /// page. Each character is then XORed with the key character at the same position modulo the
    /// key length, walking the text in key-length blocks. ASCIIEncoding turns any non-ASCII
    /// character into '?' before the XOR.
    /// </summary>
    private string Decode(string text, bool base64)
    {
        string empty = string.Empty;
        int num = 0;
        if (base64)
        {
            text = text.Replace("*", "+");
            num = text.Length % 4;
            if (num != 0)
            {
                num = 4 - num;
                for (int i = 0; i < num; i++)
                {
                    text += "=";
                }
            }
            byte[] inArray = Convert.FromBase64String(text);
            text = Encoding.Default.GetString(inArray);
        }
        int length = text.Length;
        int length2 = xorKey.Length;
        int num2 = 0;
        ASCIIEncoding aSCIIEncoding = new ASCIIEncoding();
        while (num2 < length)
        {
            for (int j = 0; j < length2; j++)
            {
                if (num2 + j >= length)
                {
                    break;
                }
                int num3 = aSCIIEncoding.GetBytes(text.Substring(num2 + j, 1))[0];
                int num4 = aSCIIEncoding.GetBytes(xorKey.Substring(j, 1))[0];
                empty += (char)(num3 ^ num4);
            }
            num2 += length2;
        }
        return empty;
    }

    public void StartDownload(string url)
    {
        Uri address = new Uri(url);
        webClient.Encoding = Encoding.GetEncoding("UTF-8");
        webClient.DownloadStringAsync(address);
        // Removing the handler before adding it keeps a single subscription, however many times a
        // download is started.
        webClient.DownloadStringCompleted -= OnDownloadStringCompleted;
        webClient.DownloadStringCompleted += OnDownloadStringCompleted;
    }

    private void OnDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
    {
        // A failed download, or a client still busy, ends the send with false and skips parsing.
        if (e.Error != null || webClient.IsBusy)
        {
            if (completed != null)
            {
                completed(false);
            }
            return;
        }
        ParseSettings(e.Result);
    }

    private void ParseSettings(string content)
    {
        try
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            // Drops at most one leading character that is not '<', such as a byte order mark, so
            // Load sees the root element first.
            content = Regex.Replace(content, "^[^<]", "");
            using (StringReader txtReader = new StringReader(content))
            {
                xmlDocument.Load(txtReader);
                XmlNode root = xmlDocument.DocumentElement;
                ReadSettings(root);
            }
            // Runs inside the try, so exceptions from decoding, port conversion or the native
            // calls also end in completed(false).
            SendNow();
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"FeedBacToCBS OnDone Except {ex.Message}");
            if (completed != null)
            {
                completed(false);
            }
        }
    }

    /// <summary>
    /// Reads only direct children of the root. Unknown names are ignored, a repeated name keeps its
    /// last value, and an absent one keeps whatever the field held before.
    /// </summary>
    public void ReadSettings(XmlNode node)
    {
        foreach (XmlNode childNode in node.ChildNodes)
        {
            string name = childNode.Name;
            if (name != null)
            {
                switch (name)
                {
                    case "hostname":
                        hostName = childNode.InnerText;
                        break;
                    case "username":
                        userName = childNode.InnerText;
                        break;
                    case "password":
                        password = childNode.InnerText;
                        break;
                    case "port":
                        port = childNode.InnerText;
                        break;
                }
            }
        }
    }
}
