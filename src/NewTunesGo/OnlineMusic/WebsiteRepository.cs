// The program's own Get Music page: the seven site tiles, kept in Websites.xml in the data folder
// (the built-in sites until the user changes a tile).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using WUL.Localization;

namespace NewTunesGo.OnlineMusic
{
    public static class WebsiteRepository
    {
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<Website>));

        public static string FilePath
        {
            get { return Path.Combine(AppPaths.b(), "Websites.xml"); }
        }

        /// <summary>
        /// The tiles: the saved ones, else the built-in sites, an empty slot and "More Sites".
        /// </summary>
        public static List<Website> smethod_0()
        {
            if (File.Exists(FilePath))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(FilePath))
                    {
                        return (List<Website>)serializer.Deserialize(stream);
                    }
                }
                catch (Exception ex)
                {
                    Logger.a(ex);
                }
            }
            return new List<Website>
            {
                new Website("https://www.youtube.com", "YouTube"),
                new Website("https://www.vimeo.com", "Vimeo"),
                new Website("https://soundcloud.com", "SoundCloud"),
                new Website("https://www.vevo.com", "Vevo"),
                new Website("https://www.mtv.com", "MTV"),
                new Website(),
                new Website(string.Format("http://{0}/music-sites.html", AppUtil.GarbeMexSite), ML.GetText("INF_MoreSites", "More Sites"))
            };
        }

        /// <summary>
        /// Keeps the tiles for the next start.
        /// </summary>
        public static void smethod_2(List<Website> websites)
        {
            try
            {
                using (FileStream stream = File.Create(FilePath))
                {
                    serializer.Serialize(stream, websites);
                }
            }
            catch (Exception ex)
            {
                Logger.a(ex);
            }
        }
    }
}
