/*
 * Fills in track tag fields for one IFixSource by querying for matching tracks and merging the
 * best match into the loaded tags. The constructor and LoadTags read the tags from the source.
 * Start or Resume creates a QueryId3Task keyed by SourceKey, registers it with TaskManager and
 * starts it. When the task completes, OnQueryCompleted builds candidate lists from every returned
 * track; PickBestMatch then scores the tracks and writes values into Tags, falling back to those
 * lists for fields the match leaves empty. State follows progress through the Tab values, and
 * Apply writes Tags back to the source.
 */
using NewTunesGo;
using NewTunesGo.CleanUpiTunes.MediaFix;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;

public partial class MediaFixController
{
    /// <summary>
    /// Caller's callback, invoked from OnQueryCompleted after State and Tags are updated, whatever
    /// the completion state.
    /// </summary>
    private CompletedEventHandler completedHandler;

    /// <summary>
    /// Supplies the key and name and is the store read by LoadTags and written by Apply; it must be
    /// non-null, since the constructor reads from it at once.
    /// </summary>
    private readonly IFixSource source;

    /// <summary>
    /// Backing field for State; holds default(Tab) until Start, Resume, Reset or a completion
    /// assigns it.
    /// </summary>
    private Tab state;

    private bool isLoading;

    private EventHandler enabledChanged;

    private EventHandler loadingChanged;

    private EventHandler stateChanged;

    private bool isEnabled = true;

    private TrackMetadata tags = new TrackMetadata();

    /// <summary>
    /// Six per-field lists of distinct non-empty values from the last query's tracks, rebuilt by
    /// CollectCandidates and read by PickBestMatch as fallbacks.
    /// </summary>
    private MediaFilterLists candidates = new MediaFilterLists();

    public MediaFixController(IFixSource fixSource, CompletedEventHandler onCompleted)
    {
        this.source = fixSource;
        // Tags are read from the source during construction, so Tags holds the source's values
        // before any query runs.
        this.LoadTags();
        this.completedHandler = onCompleted;
    }

    /// <summary>
    /// Key the QueryId3Task is created with; it is read from the source on every access rather than
    /// cached.
    /// </summary>
    public string SourceKey
    {
        get
        {
            return this.source.GetKey();
        }
    }

    public void Reset()
    {
        // Detach before stopping, so any Completed event raised while the task stops does not run
        // OnQueryCompleted and overwrite State or Tags after the reset.
        if (this.queryTask != null)
        {
            this.queryTask.Completed -= new CompletedEventHandler(this.OnQueryCompleted);
            this.queryTask.Stop();
            // Clearing the reference makes the next Start or Resume build and register a new task
            // instead of restarting this one.
            this.queryTask = null;
        }
        // Re-reading discards values merged by PickBestMatch that were not saved with Apply.
        this.LoadTags();
        this.State = Tab.Tab0;
    }

    public void Start()
    {
        // State already reads Tab1 when the task runs; completion later moves it to Tab2 or Tab3.
        this.State = Tab.Tab1;
        // An existing task is restarted as it is: it is not added to the task list again and
        // OnQueryCompleted is not subscribed a second time, so one completion runs the handler
        // once.
        bool flag = this.queryTask == null;
        if (flag)
        {
            this.queryTask = new QueryId3Task(this.SourceKey);
            this.queryTask.Completed += this.OnQueryCompleted;
            TaskManager.Instance.GetTasks().AddItem(this.queryTask);
        }
        this.queryTask.Start();
    }

    public void Resume()
    {
        // Same path as Start: set Tab1, create and register the task only if none exists, then
        // start it.
        this.State = Tab.Tab1;
        bool flag = this.queryTask == null;
        if (flag)
        {
            this.queryTask = new QueryId3Task(this.SourceKey);
            this.queryTask.Completed += this.OnQueryCompleted;
            TaskManager.Instance.GetTasks().AddItem(this.queryTask);
        }
        this.queryTask.Start();
    }

    public void Apply()
    {
        // Writes the current Tags, including any values merged from the query, back to the source.
        this.source.SaveTags(this.Tags);
    }

    public void LoadTags()
    {
        // Passing the field by ref lets the source fill the existing object or assign a new one to
        // it.
        this.source.ReadTags(ref this.tags);
    }

    /// <summary>
    /// Chooses one track from the query results and merges its fields into Tags. tracks must be
    /// non-empty, since the second pass reads tracks[0]. Each of six comparisons adds one point,
    /// for a score of 0 to 6. The pairs are album with Tags.Title, album artist with Artist, genre
    /// with Album, title with Composer, year with Genre, and track number with Comment.
    /// </summary>
    private void PickBestMatch(List<TrackInfo> tracks)
    {
        // Starts at 0, so a track must match at least one field to be chosen; on a tie the
        // earlier track wins.
        int bestScore = 0;
        TrackInfo bestMatch = null;
        foreach (TrackInfo track in tracks)
        {
            int score = 0;
            // The first pass scores only tracks whose title equals Tags.Composer. Example:
            // Composer "Song"; track A has title "Other" and matches five other fields; track B
            // has title "Song" and nothing else. A is skipped and B wins with 1.
            bool flag = track.GetTitle() != this.Tags.Composer;
            if (!flag)
            {
                if (track.GetAlbum() == this.Tags.Title)
                {
                    score++;
                }
                if (track.GetAlbumArtist() == this.Tags.Artist)
                {
                    score++;
                }
                if (track.GetGenre() == this.Tags.Album)
                {
                    score++;
                }
                if (track.GetTitle() == this.Tags.Composer)
                {
                    score++;
                }
                if (track.GetYear() == this.Tags.Genre)
                {
                    score++;
                }
                if (track.GetTrackNumber() == this.Tags.Comment)
                {
                    score++;
                }
                if (score > bestScore)
                {
                    bestMatch = track;
                    bestScore = score;
                }
            }
        }
        // Second pass, reached when IsSameTrack reports bestMatch as the same as null. Every track
        // is scored with the same six comparisons, without the title requirement.
        if (TrackInfo.IsSameTrack(bestMatch, null))
        {
            // Reset so the second pass is not held to the first pass's score; tracks[0] is the
            // default when no track matches any field.
            bestScore = 0;
            bestMatch = tracks[0];
            foreach (TrackInfo otherTrack in tracks)
            {
                int otherScore = 0;
                if (otherTrack.GetAlbum() == this.Tags.Title)
                {
                    otherScore++;
                }
                if (otherTrack.GetAlbumArtist() == this.Tags.Artist)
                {
                    otherScore++;
                }
                if (otherTrack.GetGenre() == this.Tags.Album)
                {
                    otherScore++;
                }
                if (otherTrack.GetTitle() == this.Tags.Composer)
                {
                    otherScore++;
                }
                if (otherTrack.GetYear() == this.Tags.Genre)
                {
                    otherScore++;
                }
                if (otherTrack.GetTrackNumber() == this.Tags.Comment)
                {
                    otherScore++;
                }
                if (otherScore > bestScore)
                {
                    bestMatch = otherTrack;
                    bestScore = otherScore;
                }
            }
        }
        // Merge step. Title and Composer are replaced only when they look unset. Artist, Album,
        // Genre and Comment are replaced whenever the chosen track has a non-empty value.
        // Otherwise each field falls back to the first entry of its candidate list, under its own
        // condition.
        if (TrackInfo.IsDifferentTrack(bestMatch, null))
        {
            // Title is filled only when empty; an existing title is kept even if the match has a
            // different album.
            if (string.IsNullOrEmpty(this.Tags.Title))
            {
                if (!string.IsNullOrEmpty(bestMatch.GetAlbum()))
                {
                    this.Tags.Title = bestMatch.GetAlbum();
                }
                else
                {
                    // Falls back to album values collected from all tracks. AddDistinct never
                    // stores empty strings, so when TagList is non-empty its first entry is taken.
                    if (MetadataValidator.IsPlaceholderText(this.Tags.Title) && this.Candidates.TagList.Count > 0)
                    {
                        for (int i = 0; i < this.Candidates.TagList.Count; i++)
                        {
                            string text = this.Candidates.TagList[i];
                            if (!string.IsNullOrEmpty(text))
                            {
                                this.Tags.Title = text;
                                break;
                            }
                        }
                    }
                }
            }
            // Artist prefers the track's artist, then its album artist; scoring compared only the
            // album artist, so the written value can differ from the one that scored.
            if (!string.IsNullOrEmpty(bestMatch.GetArtist()))
            {
                this.Tags.Artist = bestMatch.GetArtist();
            }
            else
            {
                if (!string.IsNullOrEmpty(bestMatch.GetAlbumArtist()))
                {
                    this.Tags.Artist = bestMatch.GetAlbumArtist();
                }
                else
                {
                    // The keyword fallback applies only when IsPlaceholderText accepts the current
                    // artist; otherwise the artist is left as it was.
                    if (MetadataValidator.IsPlaceholderText(this.Tags.Artist) && this.Candidates.KeywordList.Count > 0)
                    {
                        for (int j = 0; j < this.Candidates.KeywordList.Count; j++)
                        {
                            string text2 = this.Candidates.KeywordList[j];
                            if (!string.IsNullOrEmpty(text2))
                            {
                                this.Tags.Artist = text2;
                                break;
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(bestMatch.GetGenre()))
            {
                this.Tags.Album = bestMatch.GetGenre();
            }
            else
            {
                // GenreList holds the track genres gathered in CollectCandidates, used here for
                // Album as in the scoring pairs.
                if (MetadataValidator.IsPlaceholderText(this.Tags.Album) && this.Candidates.GenreList.Count > 0)
                {
                    for (int k = 0; k < this.Candidates.GenreList.Count; k++)
                    {
                        string text3 = this.Candidates.GenreList[k];
                        if (!string.IsNullOrEmpty(text3))
                        {
                            this.Tags.Album = text3;
                            break;
                        }
                    }
                }
            }
            // Composer counts as unset when empty or when it contains "Track" or "%". The check is
            // ordinal and case-sensitive, so "Track 05" is replaced by the match's title but
            // "track 05" is not.
            if (string.IsNullOrEmpty(this.Tags.Composer) || this.Tags.Composer.Contains("Track") || this.Tags.Composer.Contains("%"))
            {
                if (!string.IsNullOrEmpty(bestMatch.GetTitle()))
                {
                    this.Tags.Composer = bestMatch.GetTitle();
                }
                else
                {
                    // This fallback tests with IsPlaceholderTrack rather than IsPlaceholderText
                    // and draws on the track titles gathered into ExtensionList.
                    if (MetadataValidator.IsPlaceholderTrack(this.Tags.Composer) && this.Candidates.ExtensionList.Count > 0)
                    {
                        for (int l = 0; l < this.Candidates.ExtensionList.Count; l++)
                        {
                            string text4 = this.Candidates.ExtensionList[l];
                            if (!string.IsNullOrEmpty(text4))
                            {
                                this.Tags.Composer = text4;
                                break;
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(bestMatch.GetYear()))
            {
                this.Tags.Genre = bestMatch.GetYear();
            }
            else
            {
                // Genre and Comment fall back only when empty, with no placeholder test, so a
                // present value is kept when the match has none.
                if (string.IsNullOrEmpty(this.Tags.Genre) && this.Candidates.ArtistList.Count > 0)
                {
                    for (int m = 0; m < this.Candidates.ArtistList.Count; m++)
                    {
                        string text5 = this.Candidates.ArtistList[m];
                        if (!string.IsNullOrEmpty(text5))
                        {
                            this.Tags.Genre = text5;
                            break;
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(bestMatch.GetTrackNumber()))
            {
                this.Tags.Comment = bestMatch.GetTrackNumber();
            }
            else
            {
                if (string.IsNullOrEmpty(this.Tags.Comment) && this.Candidates.AlbumList.Count > 0)
                {
                    for (int n = 0; n < this.Candidates.AlbumList.Count; n++)
                    {
                        string text6 = this.Candidates.AlbumList[n];
                        if (!string.IsNullOrEmpty(text6))
                        {
                            this.Tags.Comment = text6;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends value unless it is null, empty or already present. The comparison is ordinal and
    /// case-sensitive, so "Rock" and "rock" both stay, and first-seen order is kept.
    /// </summary>
    private void AddDistinct(string value, List<string> values)
    {
        bool flag = !string.IsNullOrEmpty(value);
        if (flag)
        {
            if (!values.Exists((string existing) => value == existing))
            {
                values.Add(value);
            }
        }
    }

    /// <summary>
    /// Rebuilds the six candidate lists from tracks; clearing first keeps values from an earlier
    /// query out of this one. It must run before PickBestMatch, whose fallbacks read these lists;
    /// each getter feeds the list for the field it is merged into there.
    /// </summary>
    private void CollectCandidates(List<TrackInfo> tracks)
    {
        this.Candidates.TagList.Clear();
        this.Candidates.KeywordList.Clear();
        this.Candidates.GenreList.Clear();
        this.Candidates.ExtensionList.Clear();
        this.Candidates.ArtistList.Clear();
        this.Candidates.AlbumList.Clear();
        tracks.ForEach(delegate(TrackInfo track)
        {
            this.AddDistinct(track.GetAlbum(), this.Candidates.TagList);
            this.AddDistinct(track.GetAlbumArtist(), this.Candidates.KeywordList);
            this.AddDistinct(track.GetGenre(), this.Candidates.GenreList);
            this.AddDistinct(track.GetTitle(), this.Candidates.ExtensionList);
            this.AddDistinct(track.GetYear(), this.Candidates.ArtistList);
            this.AddDistinct(track.GetTrackNumber(), this.Candidates.AlbumList);
        });
    }

    /// <summary>
    /// Runs when the query task completes. Finished with at least one track merges the results and
    /// sets Tab2. Finished with no tracks, or with a task that is not a QueryId3Task, sets Tab3.
    /// Failed sets Tab3, and any other state leaves State alone.
    /// </summary>
    private void OnQueryCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        bool flag = e.State() == TaskState.Finished;
        if (flag)
        {
            QueryId3Task queryId3Task;
            if ((queryId3Task = (e.TaskItem() as QueryId3Task)) != null && queryId3Task.MediaId3InfoList.Count > 0)
            {
                this.CollectCandidates(queryId3Task.MediaId3InfoList);
                this.PickBestMatch(queryId3Task.MediaId3InfoList);
            }
            // The null test comes first, so a failed cast never reaches MediaId3InfoList.
            this.State = (queryId3Task == null || queryId3Task.MediaId3InfoList.Count <= 0) ? Tab.Tab3 : Tab.Tab2;
        }
        else
        {
            if (e.State() == TaskState.Failed)
            {
                this.State = Tab.Tab3;
            }
        }
        if (this.completedHandler != null)
        {
            this.completedHandler(sender, e);
        }
    }

    /// <summary>
    /// Raises the enabled-changed event only when the value actually changes; assigning the current
    /// value raises nothing.
    /// </summary>
    public bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            bool flag = value == this.isEnabled;
            if (!flag)
            {
                this.isEnabled = value;
                if (this.enabledChanged != null)
                {
                    this.enabledChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Same change-only notification as IsEnabled, for the loading flag.
    /// </summary>
    public bool IsLoading
    {
        get
        {
            return this.isLoading;
        }
        set
        {
            bool flag = value == this.isLoading;
            if (!flag)
            {
                this.isLoading = value;
                if (this.loadingChanged != null)
                {
                    this.loadingChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Returns the live object, not a copy, so edits made through it are what Apply saves.
    /// </summary>
    public TrackMetadata Tags
    {
        get
        {
            return this.tags;
        }
    }

    public MediaFilterLists Candidates
    {
        get
        {
            return this.candidates;
        }
    }

    /// <summary>
    /// Lock-free add: read the delegate, build the combined list, and store it only if the field
    /// still holds what was read. Otherwise retry with the value another thread stored, so
    /// concurrent subscriptions are not lost.
    /// </summary>
    public event EventHandler EnabledChanged2
    {
        add
        {
            EventHandler eventHandler = this.enabledChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.enabledChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        // Removal uses the same compare-and-retry loop; removing a handler that is not subscribed
        // leaves the list unchanged.
        remove
        {
            EventHandler eventHandler = this.enabledChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.enabledChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Same compare-and-retry pattern as EnabledChanged2, applied to loadingChanged.
    /// </summary>
    public event EventHandler LoadingChanged2
    {
        add
        {
            EventHandler eventHandler = this.loadingChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.loadingChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = this.loadingChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.loadingChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Notifies StateChanged2 subscribers only on a real change, so calling Start again while
    /// already at Tab1 raises nothing.
    /// </summary>
    public Tab State
    {
        get
        {
            return this.state;
        }
        set
        {
            bool flag = value == this.State;
            if (!flag)
            {
                this.state = value;
                if (this.stateChanged != null)
                {
                    this.stateChanged(this, EventArgs.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Subscribers learn of the Tab changes made by Start, Resume, Reset and OnQueryCompleted.
    /// </summary>
    public event EventHandler StateChanged2
    {
        add
        {
            EventHandler eventHandler = this.stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
        remove
        {
            EventHandler eventHandler = this.stateChanged;
            EventHandler eventHandler2;
            do
            {
                eventHandler2 = eventHandler;
                EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
                eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.stateChanged, value2, eventHandler2);
            }
            while (eventHandler != eventHandler2);
        }
    }

    /// <summary>
    /// Read from the source on each access, like SourceKey.
    /// </summary>
    public string SourceName
    {
        get
        {
            return this.source.GetName();
        }
    }
}
