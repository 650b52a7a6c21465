/*
 * Describes one site shortcut with a name, URL, thumbnail path, skin name and remark, each written
 * by XmlSerializer as an attribute of a Website element.
 */
using System.Xml.Serialization;

namespace NewTunesGo.OnlineMusic
{
    [XmlRoot("Website", Namespace = "NewTunesGo.OnlineMusic", IsNullable = true)]
    public class Website
    {
        string name;
        string url;
        string thumbnailFilePath;
        /// <summary>
        /// Starts as "" while the other fields start as null, and XmlSerializer leaves out
        /// attributes whose value is null.
        /// </summary>
        string skinName = "";
        string remark;
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild objects.
        /// </summary>
        public Website()
        {

        }

        /// <summary>
        /// Takes the URL first and the name second, the reverse of the property order.
        /// </summary>
        public Website(string url, string name)
        {
            this.url = url;
            this.name = name;
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute("Url")]
        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        [XmlAttribute("ThumbnailFilePath")]
        public string ThumbnailFilePath
        {
            get { return thumbnailFilePath; }
            set { thumbnailFilePath = value; }
        }

        [XmlAttribute("SkinName")]
        public string SkinName
        {
            get { return skinName; }
            set { skinName = value; }
        }

        [XmlAttribute("Remark")]
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }



    }
}
