/*
 * Keeps per-track tag records in a SQLite file under a MusicInfo folder, and creates the folder,
 * the file and the musicinfo table on first use. Each public method gets the path from
 * GetDatabasePath, opens its own connection for one statement and disposes it before returning.
 * Rows are told apart by two flags. Rows with isAutoFix set and isFailed clear are the unfixed
 * tracks, which LoadUnfixedTracks returns and ClearUnfixedTracks removes. Rows with both flags set
 * are failed ids, mirrored in memory by failedCache. SaveTrack always inserts a new row, so one
 * music_id can end up with several rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;

public static class MusicInfoDatabase
{
    /// <summary>
    /// Used as a set of music ids whose rows have isFailed and isAutoFix both true, and every value
    /// stored in it is null. It stays null until GetFailedCache or a failed auto-fix save loads it,
    /// and after that only SaveTrack adds to it; deletes change the database only.
    /// </summary>
    private static Dictionary<long, object> failedCache;

    /// <summary>
    /// Loads the set on the first call, then returns the same dictionary on each later call, so
    /// callers also see ids that SaveTrack adds afterwards.
    /// </summary>
    public static Dictionary<long, object> GetFailedCache()
    {
        if (failedCache != null)
        {
            return failedCache;
        }
        failedCache = MusicInfoDatabase.LoadFailedIds();
        return failedCache;
    }

    /// <summary>
    /// Returns the full path of the database file, or an empty string when creating the file or its
    /// table throws. In that case the file is deleted, so the next call starts again with a fresh
    /// file and table. The directory is created outside the try, so a failure there propagates to
    /// the caller.
    /// </summary>
    private static string GetDatabasePath()
    {
        string text = Path.Combine(AppPaths.b(), "MusicInfo");
        if (!Directory.Exists(text))
        {
            Directory.CreateDirectory(text);
        }
        string text2 = Path.Combine(text, "TunesGoMusicInfo.sqlite");
        string result;
        try
        {
            // The table is created only together with a new file; an existing file is used as it
            // is.
            if (!File.Exists(text2))
            {
                SQLiteConnection.CreateFile(text2);
                using (SqliteDatabase database = new SqliteDatabase(text2))
                {
                    database.d("CREATE TABLE 'musicinfo' (autoid INTEGER PRIMARY KEY , 'music_id' INTEGER  NOT NULL , 'title' TEXT, 'album' TEXT,'artist' TEXT, 'genre' TEXT, 'conver' TEXT, 'tracknum' INTEGER, 'year' INTEGER NOT NULL  DEFAULT 0, 'isFailed' BOOL NOT NULL  DEFAULT 0,'isAutoFix' BOOL NOT NULL  DEFAULT 0)");
                }
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine(ex);
            File.Delete(Path.Combine(Path.Combine(AppPaths.b(), "MusicInfo"), "TunesGoMusicInfo.sqlite"));
            result = string.Empty;
            return result;
        }
        return text2;
    }

    /// <summary>
    /// Inserts one new row and returns true only when the insert call returns 1. Nothing here stops
    /// a second row being saved for the same music_id.
    /// </summary>
    public static bool SaveTrack(TrackInfo track, bool isFailed = false, bool isAutoFix = false)
    {
        int num;
        using (SqliteDatabase database = new SqliteDatabase(MusicInfoDatabase.GetDatabasePath()))
        {
            num = database.f("insert into [musicinfo]  ('music_id' , 'title' ,'album' ,'artist', 'genre' , 'conver' , 'tracknum' , 'year', 'isFailed' ,'isAutoFix') values(@music_id , @title , @album ,@artist, @genre , @conver , @tracknum , @year, @isFailed ,@isAutoFix)", MusicInfoDatabase.BuildParameters(track, isFailed, isAutoFix));
        }
        // Only saves with both flags set go into the in-memory failed set, which matches the rows
        // LoadFailedIds reads from the table.
        if (isFailed && isAutoFix)
        {
            // If the cache was never loaded it is read from the database here, so it already
            // holds the failed ids stored earlier.
            if (MusicInfoDatabase.failedCache == null)
            {
                MusicInfoDatabase.failedCache = MusicInfoDatabase.LoadFailedIds();
                MusicInfoDatabase.failedCache[(long)track.GetTrackId()] = null;
            }
            MusicInfoDatabase.failedCache[(long)track.GetTrackId()] = null;
        }
        return num == 1;
    }

    /// <summary>
    /// Track number and year are stored as 0 when empty, and a track number in number/total form
    /// keeps its number; any other non-numeric value makes int.Parse throw.
    /// </summary>
    private static SQLiteParameter[] BuildParameters(TrackInfo track, bool isFailed = false, bool isAutoFix = false)
    {
        // The parameter names must match the placeholders in SaveTrack's insert; for example, a
        // track number of "07/12" is stored as 7.
        return new SQLiteParameter[]
        {
            new SQLiteParameter("@music_id", track.GetTrackId()),
            new SQLiteParameter("@title", track.GetTitle()),
            new SQLiteParameter("@album", track.GetAlbum()),
            new SQLiteParameter("@artist", track.GetArtist()),
            new SQLiteParameter("@genre", track.GetGenre()),
            new SQLiteParameter("@conver", track.GetCoverPath()),
            new SQLiteParameter("@tracknum", string.IsNullOrEmpty(track.GetTrackNumber()) ? 0 : int.Parse(track.GetTrackNumber().Split('/')[0])),
            new SQLiteParameter("@year", string.IsNullOrEmpty(track.GetYear()) ? 0 : int.Parse(track.GetYear())),
            new SQLiteParameter("@isFailed", isFailed),
            new SQLiteParameter("@isAutoFix", isAutoFix)
        };
    }

    /// <summary>
    /// Returns the unfixed tracks keyed by music_id, rebuilt from the stored columns. Only the
    /// first row for each music_id is kept and later duplicates are skipped. Numbers come back as
    /// text, so a track saved with an empty year comes back with year "0".
    /// </summary>
    public static Dictionary<long, TrackInfo> LoadUnfixedTracks()
    {
        Dictionary<long, TrackInfo> dictionary = new Dictionary<long, TrackInfo>();
        DataTable dataTable;
        using (SqliteDatabase database = new SqliteDatabase(MusicInfoDatabase.GetDatabasePath()))
        {
            dataTable = database.n("Select * From musicinfo Where isFailed = @isFailed and isAutoFix = @isAutoFix", new SQLiteParameter[]
            {
                new SQLiteParameter("@isFailed", false),
                new SQLiteParameter("@isAutoFix", true)
            });
        }
        if (dataTable != null)
        {
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Columns are read by position in the CREATE TABLE order: 0 autoid, 1 music_id, 2
                // title, 3 album, 4 artist, 5 genre, 6 conver, 7 tracknum, 8 year.
                int num = Convert.ToInt32(dataRow[1]);
                if (!dictionary.ContainsKey((long)num))
                {
                    TrackInfo trackInfo = new TrackInfo();
                    trackInfo.SetTrackId(num);
                    trackInfo.SetArtist(dataRow[4].ToString());
                    trackInfo.SetTitle(dataRow[2].ToString());
                    trackInfo.SetAlbum(dataRow[3].ToString());
                    trackInfo.SetGenre(dataRow[5].ToString());
                    trackInfo.SetCoverPath(dataRow[6].ToString());
                    trackInfo.SetTrackNumber(dataRow[7].ToString());
                    trackInfo.SetYear(dataRow[8].ToString());
                    dictionary.Add((long)num, trackInfo);
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Builds the failed-id set from the rows with both flags set; several rows for one id collapse
    /// into a single key.
    /// </summary>
    private static Dictionary<long, object> LoadFailedIds()
    {
        Dictionary<long, object> dictionary = new Dictionary<long, object>();
        using (SqliteDatabase database = new SqliteDatabase(MusicInfoDatabase.GetDatabasePath()))
        {
            using (DataTable dataTable = database.n("Select * From musicinfo Where isFailed = @isFailed and isAutoFix = @isAutoFix", new SQLiteParameter[]
            {
                new SQLiteParameter("@isFailed", true),
                new SQLiteParameter("@isAutoFix", true)
            }))
            {
                if (dataTable != null)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        long num = (long)dataRow[1];
                        if (!dictionary.ContainsKey(num))
                        {
                            dictionary.Add(num, null);
                        }
                    }
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Deletes every row with this music_id and returns true only when the call returns 1. If two
    /// rows were saved for the id, both are removed and the result is false. The failed-id cache
    /// keeps the id either way.
    /// </summary>
    public static bool DeleteTrack(long musicId)
    {
        bool result;
        using (SqliteDatabase database = new SqliteDatabase(MusicInfoDatabase.GetDatabasePath()))
        {
            result = (database.f("Delete From musicinfo Where music_id = @music_id", new SQLiteParameter[]
            {
                new SQLiteParameter("@music_id", musicId)
            }) == 1);
        }
        return result;
    }

    /// <summary>
    /// Removes exactly the rows LoadUnfixedTracks reads (isFailed clear, isAutoFix set); failed
    /// rows stay.
    /// </summary>
    internal static void ClearUnfixedTracks()
    {
        using (SqliteDatabase database = new SqliteDatabase(MusicInfoDatabase.GetDatabasePath()))
        {
            database.f("Delete From musicinfo Where isFailed = @isFailed and isAutoFix = @isAutoFix", new SQLiteParameter[]
            {
                new SQLiteParameter("@isFailed", false),
                new SQLiteParameter("@isAutoFix", true)
            });
        }
    }
}
