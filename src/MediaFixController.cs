using NewTunesGo;
using NewTunesGo.CleanUpiTunes.MediaFix;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.TaskManagement;

public partial class MediaFixController
{
    private CompletedEventHandler completedHandler;

    private readonly IFixSource source;

    private Tab state;

    private bool isLoading;

    private EventHandler enabledChanged;

    private EventHandler loadingChanged;

    private EventHandler stateChanged;

    private bool isEnabled = true;

    private TrackMetadata tags = new TrackMetadata();

    private MediaFilterLists candidates = new MediaFilterLists();

    /// <summary>
    /// LoadTags runs before the handler is stored, so reading the tags here never raises
    /// completion.
    /// </summary>
    public MediaFixController(IFixSource fixSource, CompletedEventHandler onCompleted)
    {
        this.source = fixSource;
        this.LoadTags();
        this.completedHandler = onCompleted;
    }

    public string SourceKey
    {
        get
        {
            return this.source.GetKey();
        }
    }

    /// <summary>
    /// Unsubscribes before stopping so that any completion raised by Stop does not reach
    /// OnQueryCompleted and overwrite the state set below.
    /// </summary>
    public void Reset()
    {
        if (this.queryTask != null)
        {
            this.queryTask.Completed -= new CompletedEventHandler(this.OnQueryCompleted);
            this.queryTask.Stop();
            this.queryTask = null;
        }
        this.LoadTags();
        this.State = Tab.Tab0;
    }

    /// <summary>
    /// Reuses an existing task if there is one, so repeated calls restart the same task instead of
    /// registering another one with TaskManager.
    /// </summary>
    public void Start()
    {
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

    public void Resume()
    {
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
        this.source.SaveTags(this.Tags);
    }

    public void LoadTags()
    {
        this.source.ReadTags(ref this.tags);
    }

    /// <summary>
    /// Chooses the query result that agrees with the most current fields and fills fields from it.
    /// Requires a non-empty list: tracks[0] throws on an empty one, and the only caller checks
    /// Count &gt; 0 first.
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
            // First pass scores only tracks whose GetTitle equals Tags.Composer, so check 5 below
            // always adds a point here. For example, with Album and Artist also matching, the
            // score is 3.
            bool flag = track.GetTitle() != this.Tags.Composer;
            if (!flag)
            {
                bool flag2 = track.GetAlbum() == this.Tags.Title;
                if (flag2)
                {
                    score++;
                }
                bool flag3 = track.GetAlbumArtist() == this.Tags.Artist;
                if (flag3)
                {
                    score++;
                }
                bool flag4 = track.GetGenre() == this.Tags.Album;
                if (flag4)
                {
                    score++;
                }
                bool flag5 = track.GetTitle() == this.Tags.Composer;
                if (flag5)
                {
                    score++;
                }
                bool flag6 = track.GetYear() == this.Tags.Genre;
                if (flag6)
                {
                    score++;
                }
                bool flag7 = track.GetTrackNumber() == this.Tags.Comment;
                if (flag7)
                {
                    score++;
                }
                bool flag8 = score > bestScore;
                if (flag8)
                {
                    bestMatch = track;
                    bestScore = score;
                }
            }
        }
        // Second pass scores every track with the same six checks and runs only when
        // IsSameTrack(bestMatch, null) holds.
        bool flag9 = TrackInfo.IsSameTrack(bestMatch, null);
        if (flag9)
        {
            // Reset so the second pass is not held to the first pass's score; tracks[0] is the
            // default when no track matches any field.
            bestScore = 0;
            bestMatch = tracks[0];
            foreach (TrackInfo otherTrack in tracks)
            {
                int otherScore = 0;
                bool flag10 = otherTrack.GetAlbum() == this.Tags.Title;
                if (flag10)
                {
                    otherScore++;
                }
                bool flag11 = otherTrack.GetAlbumArtist() == this.Tags.Artist;
                if (flag11)
                {
                    otherScore++;
                }
                bool flag12 = otherTrack.GetGenre() == this.Tags.Album;
                if (flag12)
                {
                    otherScore++;
                }
                bool flag13 = otherTrack.GetTitle() == this.Tags.Composer;
                if (flag13)
                {
                    otherScore++;
                }
                bool flag14 = otherTrack.GetYear() == this.Tags.Genre;
                if (flag14)
                {
                    otherScore++;
                }
                bool flag15 = otherTrack.GetTrackNumber() == this.Tags.Comment;
                if (flag15)
                {
                    otherScore++;
                }
                bool flag16 = otherScore > bestScore;
                if (flag16)
                {
                    bestMatch = otherTrack;
                    bestScore = otherScore;
                }
            }
        }
        // Fields are filled only when IsDifferentTrack(bestMatch, null) holds.
        bool flag17 = TrackInfo.IsDifferentTrack(bestMatch, null);
        if (flag17)
        {
            // Title is written only when it is empty. Inside this branch it is still empty, so the
            // placeholder test below sees an empty string.
            bool flag18 = string.IsNullOrEmpty(this.Tags.Title);
            if (flag18)
            {
                bool flag19 = !string.IsNullOrEmpty(bestMatch.GetAlbum());
                if (flag19)
                {
                    this.Tags.Title = bestMatch.GetAlbum();
                }
                else
                {
                    bool flag20 = MetadataValidator.IsPlaceholderText(this.Tags.Title) && this.Candidates.TagList.Count > 0;
                    if (flag20)
                    {
                        for (int i = 0; i < this.Candidates.TagList.Count; i++)
                        {
                            string text = this.Candidates.TagList[i];
                            bool flag21 = !string.IsNullOrEmpty(text);
                            if (flag21)
                            {
                                this.Tags.Title = text;
                                break;
                            }
                        }
                    }
                }
            }
            // Artist is always replaced when the match has a value: GetArtist first, then
            // GetAlbumArtist, and the candidate list is used only when both are empty and the
            // current value is placeholder text.
            bool flag22 = !string.IsNullOrEmpty(bestMatch.GetArtist());
            if (flag22)
            {
                this.Tags.Artist = bestMatch.GetArtist();
            }
            else
            {
                bool flag23 = !string.IsNullOrEmpty(bestMatch.GetAlbumArtist());
                if (flag23)
                {
                    this.Tags.Artist = bestMatch.GetAlbumArtist();
                }
                else
                {
                    bool flag24 = MetadataValidator.IsPlaceholderText(this.Tags.Artist) && this.Candidates.KeywordList.Count > 0;
                    if (flag24)
                    {
                        for (int j = 0; j < this.Candidates.KeywordList.Count; j++)
                        {
                            string text2 = this.Candidates.KeywordList[j];
                            bool flag25 = !string.IsNullOrEmpty(text2);
                            if (flag25)
                            {
                                this.Tags.Artist = text2;
                                break;
                            }
                        }
                    }
                }
            }
            // Album is replaced whenever the match has a value. The first non-empty GenreList
            // candidate is used only when the current Album is placeholder text.
            bool flag26 = !string.IsNullOrEmpty(bestMatch.GetGenre());
            if (flag26)
            {
                this.Tags.Album = bestMatch.GetGenre();
            }
            else
            {
                bool flag27 = MetadataValidator.IsPlaceholderText(this.Tags.Album) && this.Candidates.GenreList.Count > 0;
                if (flag27)
                {
                    for (int k = 0; k < this.Candidates.GenreList.Count; k++)
                    {
                        string text3 = this.Candidates.GenreList[k];
                        bool flag28 = !string.IsNullOrEmpty(text3);
                        if (flag28)
                        {
                            this.Tags.Album = text3;
                            break;
                        }
                    }
                }
            }
            // Composer counts as replaceable when it is empty or contains "Track" or "%".
            // Otherwise it is kept even if the match differs.
            bool flag29 = string.IsNullOrEmpty(this.Tags.Composer) || this.Tags.Composer.Contains("Track") || this.Tags.Composer.Contains("%");
            if (flag29)
            {
                bool flag30 = !string.IsNullOrEmpty(bestMatch.GetTitle());
                if (flag30)
                {
                    this.Tags.Composer = bestMatch.GetTitle();
                }
                else
                {
                    bool flag31 = MetadataValidator.IsPlaceholderTrack(this.Tags.Composer) && this.Candidates.ExtensionList.Count > 0;
                    if (flag31)
                    {
                        for (int l = 0; l < this.Candidates.ExtensionList.Count; l++)
                        {
                            string text4 = this.Candidates.ExtensionList[l];
                            bool flag32 = !string.IsNullOrEmpty(text4);
                            if (flag32)
                            {
                                this.Tags.Composer = text4;
                                break;
                            }
                        }
                    }
                }
            }
            bool flag33 = !string.IsNullOrEmpty(bestMatch.GetYear());
            if (flag33)
            {
                this.Tags.Genre = bestMatch.GetYear();
            }
            else
            {
                // Genre and Comment fall back to candidates only when the current value is empty,
                // not when it is placeholder text.
                bool flag34 = string.IsNullOrEmpty(this.Tags.Genre) && this.Candidates.ArtistList.Count > 0;
                if (flag34)
                {
                    for (int m = 0; m < this.Candidates.ArtistList.Count; m++)
                    {
                        string text5 = this.Candidates.ArtistList[m];
                        bool flag35 = !string.IsNullOrEmpty(text5);
                        if (flag35)
                        {
                            this.Tags.Genre = text5;
                            break;
                        }
                    }
                }
            }
            bool flag36 = !string.IsNullOrEmpty(bestMatch.GetTrackNumber());
            if (flag36)
            {
                this.Tags.Comment = bestMatch.GetTrackNumber();
            }
            else
            {
                bool flag37 = string.IsNullOrEmpty(this.Tags.Comment) && this.Candidates.AlbumList.Count > 0;
                if (flag37)
                {
                    for (int n = 0; n < this.Candidates.AlbumList.Count; n++)
                    {
                        string text6 = this.Candidates.AlbumList[n];
                        bool flag38 = !string.IsNullOrEmpty(text6);
                        if (flag38)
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
    /// Appends value only if it is non-empty and not already in the list, so each candidate list
    /// keeps first-seen order without duplicates. Comparison is ordinal and case-sensitive.
    /// </summary>
    private void AddDistinct(string value, List<string> values)
    {
        bool flag = !string.IsNullOrEmpty(value);
        if (flag)
        {
            bool flag2 = !values.Exists((string existing) => value == existing);
            if (flag2)
            {
                values.Add(value);
            }
        }
    }

    /// <summary>
    /// Rebuilds all six candidate lists from the query results. It must run before PickBestMatch,
    /// because the fallbacks there read these lists.
    /// </summary>
    private void CollectCandidates(List<TrackInfo> tracks)
    {
        // Cleared first so values from an earlier query do not carry over.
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
    /// Maps the query result to the view state: Tab2 when results arrived and were applied, and
    /// Tab3 when there were none or the task failed. Other task states leave State as it is. The
    /// external handler is invoked in every case.
    /// </summary>
    private void OnQueryCompleted(object sender, TaskStateWithDataEventArgs e)
    {
        bool flag = e.State() == TaskState.Finished;
        if (flag)
        {
            QueryId3Task queryId3Task;
            bool flag2 = (queryId3Task = (e.TaskItem() as QueryId3Task)) != null && queryId3Task.MediaId3InfoList.Count > 0;
            if (flag2)
            {
                this.CollectCandidates(queryId3Task.MediaId3InfoList);
                this.PickBestMatch(queryId3Task.MediaId3InfoList);
            }
            // A finished task with an empty list, or one that is not a QueryId3Task, is reported
            // the same as a failure.
            this.State = (queryId3Task == null || queryId3Task.MediaId3InfoList.Count <= 0) ? Tab.Tab3 : Tab.Tab2;
        }
        else
        {
            bool flag3 = e.State() == TaskState.Failed;
            if (flag3)
            {
                this.State = Tab.Tab3;
            }
        }
        bool flag4 = this.completedHandler != null;
        if (flag4)
        {
            this.completedHandler(sender, e);
        }
    }

    public bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            // Raises EnabledChanged2 only on a real change. Assigning the same value is silent.
            bool flag = value == this.isEnabled;
            if (!flag)
            {
                this.isEnabled = value;
                bool flag2 = this.enabledChanged != null;
                if (flag2)
                {
                    this.enabledChanged(this, EventArgs.Empty);
                }
            }
        }
    }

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
                bool flag2 = this.loadingChanged != null;
                if (flag2)
                {
                    this.loadingChanged(this, EventArgs.Empty);
                }
            }
        }
    }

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
    /// Lock-free subscribe: combine and compare-exchange are retried until no other thread has
    /// swapped the delegate between the read and the write.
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

    public Tab State
    {
        get
        {
            return this.state;
        }
        set
        {
            // Same change-only rule as IsEnabled. Reset and Start depend on it, so they do not
            // fire duplicate events.
            bool flag = value == this.State;
            if (!flag)
            {
                this.state = value;
                bool flag2 = this.stateChanged != null;
                if (flag2)
                {
                    this.stateChanged(this, EventArgs.Empty);
                }
            }
        }
    }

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

    public string SourceName
    {
        get
        {
            return this.source.GetName();
        }
    }
}
