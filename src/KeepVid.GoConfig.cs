/*
 * Keeps usage counters for four named features in two current-user registry keys: one key holds
 * each count as an integer, and the other holds the same count as a single letter. SaveCount
 * writes both copies. IsValid requires both keys and all eight values to exist and each letter to
 * decode to its count, and it fills the private fields as it goes. Counts read back are capped by
 * the remaining figure from RegistrationManager.GetLimits. The count key must exist before any
 * write, because the open helpers return null for a missing key and the writers then do nothing.
 */
using System;
using Microsoft.Win32;

public class RegistryStore
{
    /// <summary>
    /// CreateSubKey creates the count key or opens it if it is already there. Nothing in this class
    /// creates the code key, so the code writes in SaveCount are skipped until that key exists.
    /// </summary>
    public void CreateRegistryKey()
    {
        Registry.CurrentUser.CreateSubKey(this.countKeyPath);
    }

    private bool CountKeyExists()
    {
        bool result;
        // OpenSubKey returns null for a missing key, so existence is a plain null check, and the
        // using block closes the handle when one is returned.
        using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(this.countKeyPath))
        {
            result = (registryKey != null);
        }
        return result;
    }

    private bool CodeKeyExists()
    {
        bool result;
        using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(this.codeKeyPath))
        {
            result = (registryKey != null);
        }
        return result;
    }

    /// <summary>
    /// The &amp;&amp; chain short-circuits left to right, so a missing key or value stops every
    /// later read, and the fields past that point keep their earlier contents. CodesMatch comes
    /// last because it compares the fields the reads just filled.
    /// </summary>
    public bool IsValid()
    {
        return this.CountKeyExists() && this.CodeKeyExists() && this.ReadCount("DropFilesToAndroid", out this.dropFilesCount) && this.ReadCount("DownMp3FromYoutube", out this.downloadCount) && this.ReadCount("RebuldiTunesLabary", out this.rebuildCount) && this.ReadCount("FixMusic", out this.fixCount) && this.ReadCode("DropFilesToAndroid", out this.dropFilesCode) && this.ReadCode("DownMp3FromYoutube", out this.downloadCode) && this.ReadCode("RebuldiTunesLabary", out this.rebuildCode) && this.ReadCode("FixMusic", out this.fixCode) && this.CodesMatch();
    }

    /// <summary>
    /// Each count must equal its decoded letter: count 3 with "C" passes, while count 3 with "D"
    /// (4) fails. A count above 10 can never match, since DecodeCount yields at most 10.
    /// </summary>
    private bool CodesMatch()
    {
        return this.dropFilesCount == this.DecodeCount(this.dropFilesCode) && this.downloadCount == this.DecodeCount(this.downloadCode) && this.rebuildCount == this.DecodeCount(this.rebuildCode) && this.fixCount == this.DecodeCount(this.fixCode);
    }

    /// <summary>
    /// Each feature gets 0 and "Z" through SaveCount, so the two keys agree afterwards wherever
    /// both exist.
    /// </summary>
    public void ResetAll()
    {
        this.SaveCount("DropFilesToAndroid", 0);
        this.SaveCount("DownMp3FromYoutube", 0);
        this.SaveCount("RebuldiTunesLabary", 0);
        this.SaveCount("FixMusic", 0);
    }

    /// <summary>
    /// Z maps to 0 and A through J map to 1 through 10. Any other string, including null, matches
    /// no case and keeps the starting value 10.
    /// </summary>
    private int DecodeCount(string code)
    {
        int result = 10;
        switch (code)
        {
            case "Z":
                result = 0;
                break;
            case "A":
                result = 1;
                break;
            case "B":
                result = 2;
                break;
            case "C":
                result = 3;
                break;
            case "D":
                result = 4;
                break;
            case "E":
                result = 5;
                break;
            case "F":
                result = 6;
                break;
            case "G":
                result = 7;
                break;
            case "H":
                result = 8;
                break;
            case "I":
                result = 9;
                break;
            case "J":
                result = 10;
                break;
        }
        return result;
    }

    /// <summary>
    /// Reverses DecodeCount for 0 through 10. Any other value, such as 12 or -1, keeps the starting
    /// "J", which decodes back as 10.
    /// </summary>
    private string EncodeCount(int count)
    {
        string result = "J";
        switch (count)
        {
            case 0:
                result = "Z";
                break;
            case 1:
                result = "A";
                break;
            case 2:
                result = "B";
                break;
            case 3:
                result = "C";
                break;
            case 4:
                result = "D";
                break;
            case 5:
                result = "E";
                break;
            case 6:
                result = "F";
                break;
            case 7:
                result = "G";
                break;
            case 8:
                result = "H";
                break;
            case 9:
                result = "I";
                break;
            case 10:
                result = "J";
                break;
        }
        return result;
    }

    /// <summary>
    /// Looks only in the count key and compares names case-sensitively with string.Equals. It
    /// returns false when that key cannot be opened.
    /// </summary>
    public bool HasValueName(string name)
    {
        RegistryKey registryKey = this.OpenCountKey();
        if (registryKey == null)
        {
            return false;
        }
        string[] valueNames = registryKey.GetValueNames();
        for (int i = 0; i < valueNames.Length; i++)
        {
            if (string.Equals(name, valueNames[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void ReadLimit(string name, out int count)
    {
        this.ReadCount(name, out count);
    }

    /// <summary>
    /// The plain count and its letter are both written so that IsValid can cross-check them. A
    /// count outside 0 to 10 is stored with the letter "J".
    /// </summary>
    public void SaveCount(string name, int count)
    {
        this.WriteCount(name, count);
        this.WriteCode(name, this.EncodeCount(count));
    }

    private void WriteCount(string name, int count)
    {
        RegistryKey registryKey = this.OpenCountKey();
        if (registryKey != null)
        {
            registryKey.SetValue(name, count);
        }
    }

    private void WriteCode(string name, string code)
    {
        RegistryKey registryKey = this.OpenCodeKey();
        if (registryKey != null)
        {
            registryKey.SetValue(name, code);
        }
    }

    /// <summary>
    /// count starts from the remaining figure that GetLimits gives for the same name, and the
    /// stored value can only lower it: remaining 5 and stored 3 gives 3, while remaining 2 and
    /// stored 7 gives 2. When the key or the value is missing, the method returns false, but count
    /// still holds the remaining figure.
    /// </summary>
    private bool ReadCount(string name, out int count)
    {
        count = 0;
        int total;
        RegistrationManager.GetLimits(name, out total, out count);
        RegistryKey registryKey = this.OpenCountKey();
        if (registryKey == null)
        {
            return false;
        }
        if (registryKey.GetValue(name) == null)
        {
            return false;
        }
        // Convert.ToInt32 accepts a stored DWORD or a numeric string; other content throws.
        int val = Convert.ToInt32(registryKey.GetValue(name));
        count = Math.Min(count, val);
        return true;
    }

    private RegistryKey OpenCountKey()
    {
        // The key is opened writable (second argument true) because the write helpers call
        // SetValue on this same handle.
        return Registry.CurrentUser.OpenSubKey(this.countKeyPath, true);
    }

    private bool ReadCode(string name, out string code)
    {
        // The "Z" default means a failed read leaves a code that decodes to 0.
        code = "Z";
        RegistryKey registryKey = this.OpenCodeKey();
        if (registryKey == null)
        {
            return false;
        }
        if (registryKey.GetValue(name) == null)
        {
            return false;
        }
        code = Convert.ToString(registryKey.GetValue(name));
        return true;
    }

    private RegistryKey OpenCodeKey()
    {
        return Registry.CurrentUser.OpenSubKey(this.codeKeyPath, true);
    }

    /// <summary>
    /// The same value goes under the name and under the name plus "Max", and only into the count
    /// key; the letter code for that name is left as it was.
    /// </summary>
    public bool SetCountWithMax(string name, int count)
    {
        RegistryKey registryKey = this.OpenCountKey();
        if (registryKey == null)
        {
            return false;
        }
        registryKey.SetValue(name, count);
        registryKey.SetValue(name + "Max", count);
        return true;
    }

    /// <summary>
    /// SetValue stores a bool in its string form, True or False.
    /// </summary>
    private bool WriteFlag(string name, bool value)
    {
        RegistryKey registryKey = this.OpenCountKey();
        if (registryKey == null)
        {
            return false;
        }
        registryKey.SetValue(name, value);
        return true;
    }

    /// <summary>
    /// Reading goes through ReadCount under the suffixed name, so this result is also capped by
    /// GetLimits for that suffixed name.
    /// </summary>
    public void ReadMax(string name, out int count)
    {
        this.ReadCount(name + "Max", out count);
    }

    /// <summary>
    /// Both key paths are relative to HKEY_CURRENT_USER.
    /// </summary>
    private string countKeyPath = "Software\\Classes\\{ADBA24FE-D6F6-4B21-97F3-D58A327422E4}";

    private string codeKeyPath = "Software\\Classes\\CLSID\\{F529F895-79E4-42CA-B7BA-05526D7052FA}";

    /// <summary>
    /// Each of these code and count fields is filled by IsValid, and their starting pairs ("Z" and
    /// 0) agree under DecodeCount.
    /// </summary>
    private string dropFilesCode = "Z";

    private string downloadCode = "Z";

    private string rebuildCode = "Z";

    private string fixCode = "Z";

    private int dropFilesCount = 0;

    private int downloadCount = 0;

    private int rebuildCount = 0;

    private int fixCount = 0;
}
