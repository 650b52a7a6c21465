// The program's own web access: HTTP GET of a text, upload of data, query strings and escaped
// paths.
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

public class PathNormalizer
{
    private const int DefaultTimeout = 30000;

    private static readonly PathNormalizer instance = new PathNormalizer();

    private PathNormalizer()
    {
    }

    /// <summary>
    /// The shared instance.
    /// </summary>
    public static PathNormalizer a()
    {
        return instance;
    }

    /// <summary>
    /// The name=value pairs of a URL's query ("?a=1&amp;b=2").
    /// </summary>
    public static NameValueCollection a(string query)
    {
        return HttpUtility.ParseQueryString(query ?? string.Empty);
    }

    /// <summary>
    /// The text with its %-escapes decoded.
    /// </summary>
    public static string c(string text)
    {
        return text == null ? null : Uri.UnescapeDataString(text);
    }

    /// <summary>
    /// The body of a GET of the URL as text, or empty when the request fails.
    /// </summary>
    public string d(string url)
    {
        return a(url, DefaultTimeout);
    }

    /// <summary>
    /// The body of a GET of the URL as text, waiting at most timeout milliseconds; empty when the
    /// request fails.
    /// </summary>
    public string a(string url, int timeout)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return ReadResponse(request);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("GET {0} failed: {1}", url, ex.Message));
            return string.Empty;
        }
    }

    /// <summary>
    /// Posts the data as an uploaded file (multipart/form-data) and returns the answer as text,
    /// or empty when the request fails.
    /// </summary>
    public string HttpUploadFile(string url, byte[] data)
    {
        try
        {
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Timeout = DefaultTimeout;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            byte[] head = Encoding.UTF8.GetBytes(string.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"data.txt\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary));
            byte[] tail = Encoding.UTF8.GetBytes(string.Format("\r\n--{0}--\r\n", boundary));
            request.ContentLength = head.Length + data.Length + tail.Length;
            using (Stream body = request.GetRequestStream())
            {
                body.Write(head, 0, head.Length);
                body.Write(data, 0, data.Length);
                body.Write(tail, 0, tail.Length);
            }
            return ReadResponse(request);
        }
        catch (Exception ex)
        {
            Trace.WriteLine(string.Format("Upload to {0} failed: {1}", url, ex.Message));
            return string.Empty;
        }
    }

    private static string ReadResponse(HttpWebRequest request)
    {
        using (WebResponse response = request.GetResponse())
        using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
        {
            return reader.ReadToEnd();
        }
    }
}
