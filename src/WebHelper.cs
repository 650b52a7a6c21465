/*
 * Static web helpers: download a page as UTF-8 text, HTML-decode and URL-decode strings, and read
 * or rewrite a URL's query parameters as name-value pairs.
 */
using System;
using System.Net;
using System.Text;
using System.Web;
using System.Collections.Generic;
using System.Text.RegularExpressions;

static class WebHelper
{
    public static string DownloadText(string url)
    {
        using (WebClient webClient = new WebClient())
        {
            webClient.Encoding = Encoding.UTF8;
            return webClient.DownloadString(url);
        }
    }

    public static string DecodeHtml(string html)
    {
        return HttpUtility.HtmlDecode(html);
    }

    /// <summary>
    /// Parses everything after the first '?', or the whole string when there is none. Each pair
    /// splits on every '=', so "a=1&amp;b" gives a→"1" and b→"", while "c=x=y" gives c→"". A
    /// repeated name makes Dictionary.Add throw.
    /// </summary>
    public static IDictionary<string, string> ParseQuery(string url)
    {
        if (url.Contains("?"))
        {
            url = url.Substring(url.IndexOf('?') + 1);
        }
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        string[] array = Regex.Split(url, "&");
        foreach (string text in array)
        {
            string[] array2 = Regex.Split(text, "=");
            dictionary.Add(array2[0], (array2.Length == 2) ? UrlDecode(array2[1]) : string.Empty);
        }
        return dictionary;
    }

    public static string ReplaceQueryParam(string url, string name, string value)
    {
        // Values come back from ParseQuery URL-decoded and are written out as they are, in the
        // dictionary's enumeration order, with the named parameter set or added; UriBuilder keeps
        // the rest of the URL.
        IDictionary<string, string> dictionary = url.Contains("?") ? ParseQuery(url) : new Dictionary<string, string>();
        dictionary[name] = value;
        StringBuilder stringBuilder = new StringBuilder();
        bool flag = true;
        foreach (KeyValuePair<string, string> item in dictionary)
        {
            if (!flag)
            {
                stringBuilder.Append("&");
            }
            stringBuilder.Append(item.Key);
            stringBuilder.Append("=");
            stringBuilder.Append(item.Value);
            flag = false;
        }
        return new UriBuilder(url)
        {
            Query = stringBuilder.ToString()
        }.ToString();
    }

    public static string UrlDecode(string value)
    {
        return HttpUtility.UrlDecode(value);
    }
}
