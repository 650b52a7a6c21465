/*
 * Holds one track's metadata for the share list. Most string properties default to placeholder
 * text, so unset fields read as text rather than null; artists has no default and can be null. The
 * duration is stored as a millisecond string in _durationMs and read back through durationMs as
 * mm:ss.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace NewTunesGo.Share
{
	public class Music
	{
		public int Index { get; set; }

		public string ArtworkName { get; set; } = "unkonw";

		public string Year { get; set; } = "1970";

		/// <summary>
		/// The getter returns formatted minutes and seconds while the setter stores raw
		/// milliseconds; formatted minutes and seconds passed to the setter are converted back.
		/// </summary>
		public string durationMs
		{
			get
			{
				string result = "00:00";
				int num = 0;
				int num2 = 0;
				if (!string.IsNullOrEmpty(this._durationMs))
				{
					// Integer division drops the leftover milliseconds, so "125900" gives 2
					// minutes and 5 seconds, shown as 02:05. D2 only pads to two digits and does
					// not cut longer numbers, so 6000000 ms shows as 100:00.
					num = Convert.ToInt32(this._durationMs) / 1000 / 60;
					num2 = Convert.ToInt32(this._durationMs) / 1000 % 60;
					result = num.ToString("D2") + ":" + num2.ToString("D2");
				}
				return result;
			}
			set
			{
				if (!string.IsNullOrEmpty(value) && value.Contains(":"))
				{
					string[] parts = value.Split(':');
					// Only the first two parts are used, so "02:05" becomes (2*60+5)*1000 =
					// 125000. A value with no colon, including an empty one, is stored unchanged.
					value = ((Convert.ToInt32(parts[0]) * 60 + Convert.ToInt32(parts[1])) * 1000).ToString();
				}
				this._durationMs = value;
			}
		}

        public string title 
        {
            get { return this._title; }
            set
            {
                this._title = value;
            }
        }

        public string CoverUrl
        { 
            get { return _img; } 
            set 
            {
                _img = value;
            } 
        }

		public string youtube { get; set; } = "unkonw";


		public string itunesUrl { get; set; } = string.Empty;


		public string updateTime { get; set; } = string.Empty;


		public string album { get; set; } = "unkonw";

		public string[] artists { get; set; }

		public string albumId { get; set; } = string.Empty;

		public string genres_str { get; set; } = string.Empty;

		[NonSerialized]
		public string MediaPath = "";

        private string _title = "unkonw";

        private string _img = string.Empty;

        public string _durationMs = string.Empty;
	}
}
