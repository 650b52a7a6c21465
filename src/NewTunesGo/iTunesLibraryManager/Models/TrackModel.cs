/*
 * Holds one library track for editing: the library record as loaded, plus an editable
 * ThumbnailFinder wrapper built from it. Property setters change only the wrapper and raise a
 * notification named after the property, so edits stay in memory until Save copies them into the
 * record and hands it to LibraryService. UndoMedify discards the edits by rebuilding the wrapper.
 * UpdateID3Info swaps in a newer record and keeps the edits only when they still match it. Tag
 * carries an object for the caller, such as the track's list row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NewTunesGo.iTunesLibraryManager.Models
{
	public class TrackModel : ModelBase
	{
		/// <summary>
		/// Category of the track. The editor uses it to decide when a file is unidentifiable.
		/// </summary>
		public CategoryKind iTunesResType;

		/// <summary>
		/// Library record, which is replaced only by UpdateID3Info.
		/// </summary>
		private ItunesTrack originalObj;

		/// <summary>
		/// Editable copy that the property setters change.
		/// </summary>
		private ThumbnailFinder wrapperObj;

		private List<Image> newArtwork = new List<Image>();

        public TrackModel()
        {
        }

		public TrackModel(int iTunesdbTrackID, ItunesTrack Obj, CategoryKind resType)
		{
			this.ID = iTunesdbTrackID;
			this.originalObj = Obj;
			// The wrapper starts from the record, so a new model has no edits.
			this.wrapperObj = new ThumbnailFinder(Obj);
			this.iTunesResType = resType;
		}

		public ItunesTrack OriginalObj
		{
			get
			{
				return this.originalObj;
			}
		}

		public string Name
		{
			get
			{
				return this.wrapperObj.MediaName;
			}
			set
			{
				// Raises "Name", not "Title".
				this.WrapperObj.MediaName = value;
				this.NotifyPropertyChanged("Name");
			}
		}

		public string Artist
		{
			get
			{
				return this.WrapperObj.Artist;
			}
			set
			{
				this.wrapperObj.Artist = value;
				this.NotifyPropertyChanged("Artist");
			}
		}

		public string Album
		{
			get
			{
				return this.wrapperObj.Album;
			}
			set
			{
				this.wrapperObj.Album = value;
				this.NotifyPropertyChanged("Album");
			}
		}

		public string Genre
		{
			get
			{
				return this.wrapperObj.Genre;
			}
			set
			{
				this.wrapperObj.Genre = value;
				this.NotifyPropertyChanged("Genre");
			}
		}

		public int TrackNumber
		{
			get
			{
				return this.wrapperObj.TrackNumber;
			}
			set
			{
				this.wrapperObj.TrackNumber = value;
				this.NotifyPropertyChanged("TrackNumber");
			}
		}

		public Int16 Year
		{
			get
			{
				return this.wrapperObj.Year;
			}
			set
			{
				this.wrapperObj.Year = value;
				this.NotifyPropertyChanged("Year");
			}
		}

		public ThumbnailFinder WrapperObj
		{
			get
			{
				return this.wrapperObj;
			}
			set
			{
				this.wrapperObj = value;
				// Replacing the wrapper raises "NewObj".
				this.NotifyPropertyChanged("NewObj");
			}
		}

		public void UndoMedify()
		{
			// Every edit and added cover is dropped. The "UndoMedify" notification lets listeners
			// reload all fields.
			this.wrapperObj = new ThumbnailFinder(this.originalObj);
			this.NotifyPropertyChanged("UndoMedify");
		}

        public int ID { get; set; }

        internal void Save()
        {
            // Each wrapper value goes to the record setter paired with it here. UpdateID3Info
            // reads the same pairs back, so a record saved here compares equal there.
            this.originalObj.SetTitle(this.Name);
            this.originalObj.SetFormat(this.Artist);
            this.originalObj.SetGenre(this.Album);
            this.originalObj.SetAlbum(this.Genre);
            this.originalObj.SetDiscNumber(TrackNumber);
            this.originalObj.SetVolume(Year);

            LibraryService.GetInstance().UpdateId3Info(this.originalObj);
        }

        internal void CleanCacheImage(string tempimg)
        {
            // Replaces the artwork list with the one given path.
            this.wrapperObj.Artworks = new List<string>() { tempimg };
        }

        /// <summary>
        /// Takes the record as the library now holds it (each list keeps its own copy), then drops
        /// every edit whenever the wrapper differs from it under the same crossed mapping that
        /// Save uses.
        /// </summary>
        internal void UpdateID3Info(ItunesTrack track)
        {
            this.originalObj = track;
            if (this.originalObj.GetTitle() != this.Name ||
                this.originalObj.GetFormat() != this.Artist ||
                this.originalObj.GetGenre() != this.Album ||
                this.originalObj.GetAlbum() != this.Genre ||
                this.originalObj.GetDiscNumber() != this.TrackNumber ||
                this.originalObj.GetVolume() != this.Year)
            {
                UndoMedify();
            }
        }

        public object Tag { get; set; }
	}
}
