// Stand-in for the outside licence library: LicenseChecker refuses every activation, so the program stays
// unregistered; LicenseStore keeps the trial counts of each feature in the user's registry.
using System;
using Microsoft.Win32;

public static class LicenseChecker
{
    private static string productKey;

    public static void Init(uint productId, uint productKey, string guid, int parameter)
    {
        LicenseChecker.productKey = productId + "-" + productKey + "-" + guid;
    }

    /// <summary>Forgets the licence settings read at Init; Init must run again.</summary>
    public static void ClearConfig(bool all)
    {
        productKey = null;
    }

    public static bool IsRegistered()
    {
        return false;
    }

    public static bool IsLicensed()
    {
        return IsRegistered();
    }

    /// <summary>Whether trial limits apply: they do until a licence is activated, which never happens.</summary>
    public static bool smethod_2()
    {
        return !IsRegistered();
    }

    /// <summary>Whether the licence settings were read (Init ran).</summary>
    public static bool smethod_3()
    {
        return productKey != null;
    }

    /// <summary>The activated licence code; empty, since no activation is accepted.</summary>
    public static string smethod_10()
    {
        return string.Empty;
    }

    public static string GetRegisteredEmail()
    {
        return string.Empty;
    }

    /// <summary>A licence offered by a downloaded update: checked like any other and refused.</summary>
    public static void SetUrlLicense(string url, string email, string code)
    {
        Activate(email, code, out string error);
    }

    /// <summary>Activation of a licence code: the licence server can't be reached here, so every code is refused.</summary>
    public static bool Activate(string email, string code, out string error)
    {
        error = string.IsNullOrEmpty(code) ? "Please enter a licence code." : "The licence code is not valid.";
        return false;
    }
}

/// <summary>Trial counts per feature: each of the trial features starts with 10 uses.</summary>
public static class LicenseStore
{
    private const string KeyPath = @"Software\GarbeMexMusic\Trial";
    private static readonly string[] Features = { "DropFilesToAndroid", "DownMp3FromYoutube", "RebuldiTunesLabary", "FixMusic" };
    private const int TrialCount = 10;

    public static bool HasFeature(string featureName)
    {
        return Array.IndexOf(Features, featureName) >= 0;
    }

    public static int GetTotalCount(string featureName)
    {
        return HasFeature(featureName) ? TrialCount : 0;
    }

    public static int GetRemainingCount(string featureName)
    {
        if (!HasFeature(featureName))
        {
            return 0;
        }
        using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
        {
            object value = key?.GetValue(featureName);
            return value == null ? TrialCount : Math.Max(0, Math.Min(TrialCount, Convert.ToInt32(value)));
        }
    }

    public static void SetRemainingCount(string featureName, int count)
    {
        if (HasFeature(featureName))
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(featureName, Math.Max(0, Math.Min(TrialCount, count)), RegistryValueKind.DWord);
            }
        }
    }

    public static bool IsActivated()
    {
        return LicenseChecker.IsRegistered();
    }
}
