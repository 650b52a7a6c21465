/*
 * Defines two event-argument carriers, a helper that reads an enum's Description attribute, and
 * the static RegistrationManager that gates features for unregistered users. Each dialog and quota
 * method returns success at once when IsRegistered is true. Otherwise it reads per-feature
 * remaining counts from LicenseStore and opens RegisterForm or TrailForm, and the dialog result
 * decides the outcome. ConsumeCount lowers the stored remaining count after use without letting it
 * go below zero, and GetLimits is also what RegistryStore.ReadCount calls to cap its counters. The
 * static constructor builds the single RegistryStore shared by ResetRegLimit and GetRegistryValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using NewTunesGo;
using NewTunesGo.Register;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;

/// <summary>
/// Carries one BackupStage value. SetCurrentValue can replace it, so the value read back after the
/// event is raised may differ from the one passed in.
/// </summary>
[Serializable]
public class EnumEventArgs : EventArgs
{
    public EnumEventArgs(BackupStage value)
    {
        this.value = value;
    }

    public BackupStage GetCurrentValue()
    {
        return this.value;
    }

    public void SetCurrentValue(BackupStage value)
    {
        this.value = value;
    }

    private BackupStage value;
}

public static class EnumHelper
{
    /// <summary>
    /// Looks up the member named by value.ToString(). A combined flags value or an undefined number
    /// names no member, so the plain ToString text is returned. Only the first DescriptionAttribute
    /// found is used, and inherited ones are not searched (false).
    /// </summary>
    public static string GetDescription(Enum value)
    {
        Type type = value.GetType();
        MemberInfo[] member = type.GetMember(value.ToString());
        if (member != null && member.Length > 0)
        {
            object[] customAttributes = member[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (customAttributes != null && customAttributes.Length > 0)
            {
                return ((DescriptionAttribute)customAttributes[0]).Description;
            }
        }
        return value.ToString();
    }
}

/// <summary>
/// Holds three byte figures that are fixed at construction; no relation between them is checked
/// here.
/// </summary>
[Serializable]
public class ProgressEventArgs : EventArgs
{
    public ProgressEventArgs(long totalBytes, long offset, long transferred)
    {
        this.totalBytes = totalBytes;
        this.offset = offset;
        this.transferred = transferred;
    }

    public long GetTransferred()
    {
        return this.transferred;
    }

    public long GetTotalBytes()
    {
        return this.totalBytes;
    }

    public long GetOffset()
    {
        return this.offset;
    }

    private long totalBytes;

    private long offset;

    private long transferred;
}

public static partial class RegistrationManager
{
    /// <summary>
    /// Runs once, before the first use of RegistrationManager, and creates the single registry
    /// store the class uses.
    /// </summary>
    static RegistrationManager()
    {
        registryStore = new RegistryStore();
        lastCheckTime = DateTime.MinValue;
        isLimited = false;
        ProductId = "com.syromex.tunesgo.tunesgo";
    }

    public static void ResetLimitedFlag()
    {
        isLimited = false;
    }

    public static void ResetRegLimit()
    {
        // Zeroes all four registry counters and their letter codes.
        registryStore.ResetAll();
        Logger.b("RegisterHelper RegLimitedSetZero", ZALRELIN.Common.LogLevel.IMPROTANT);
    }

    /// <summary>
    /// Returns true at once when registered. An OK from the form returns true; any other result
    /// falls back to a fresh IsRegistered check, so a user who registers and then closes the form
    /// still gets true.
    /// </summary>
    public static bool ShowRegisterDialog(TrialType trialType, IWin32Window owner = null)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            result = true;
        }
        else
        {
            using (RegisterForm registerForm = new RegisterForm(RegType.None, Anchor.Anchor2, "", ""))
            {
                if (registerForm.ShowDialog(owner) == DialogResult.OK)
                {
                    result = true;
                    return result;
                }
            }
            result = RegistrationManager.IsRegistered();
        }
        return result;
    }

    /// <summary>
    /// An OK result returns true with count untouched. count changes only when the dialog is not OK
    /// but IsRegistered is true afterwards, and then it becomes int.MaxValue.
    /// </summary>
    public static bool ShowTrialDialog(SyncStage stage, ref int count, TrialType trialType, IWin32Window owner = null)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            result = true;
        }
        else
        {
            using (TrailForm trailForm = new TrailForm(stage, count, trialType, owner))
            {
                if (trailForm.ShowDialog(owner) == DialogResult.OK)
                {
                    result = true;
                    return result;
                }
            }
            if (RegistrationManager.IsRegistered())
            {
                count = int.MaxValue;
                result = true;
            }
            else
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// With no owner, the window activated is the one behind the shared form Instance.
    /// </summary>
    public static void BringToFront(IWin32Window owner)
    {
        if (owner == null)
        {
            AccountService.ActivateWindow(TunesGoForm.Instance.Handle);
        }
        else
        {
            AccountService.ActivateWindow(owner.Handle);
        }
    }

    public static bool IsHandleBlocked(IntPtr handle)
    {
        return false;
    }

    /// <summary>
    /// Registered users get the whole request. Otherwise, an unknown feature returns false with
    /// allowed 0. With nothing left, only an OK from the purchase form grants the whole request.
    /// With some left, the form is still shown (Anchor1), and an OK grants the whole request if the
    /// user is now registered, or else the smaller figure: remaining 3 and requested 5 gives 3.
    /// </summary>
    public static bool TryConsumeQuota(string featureName, int requested, out int allowed, IWin32Window owner, TrialType trialType, bool isAlternate = false)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            allowed = requested;
            result = true;
        }
        else
        {
            allowed = 0;
            if (!LicenseStore.HasFeature(featureName))
            {
                result = false;
            }
            else
            {
                allowed = LicenseStore.GetRemainingCount(featureName);
                if (allowed <= 0)
                {
                    using (RegisterForm registerForm = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor2, featureName))
                    {
                        if (registerForm.ShowDialog(owner) != DialogResult.OK)
                        {
                            return false;
                        }
                        allowed = requested;
                        result = true;
                        return result;
                    }
                }
                using (RegisterForm registerForm2 = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor1, featureName))
                {
                    if (registerForm2.ShowDialog(owner) != DialogResult.OK)
                    {
                        return false;
                    }
                    if (RegistrationManager.IsRegistered())
                    {
                        allowed = requested;
                    }
                    else
                    {
                        allowed = Math.Min(requested, allowed);
                    }
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// DropFilesToAndroid maps to Stage0, and DownMp3FromYoutube maps to Stage2 when isAlternate is
    /// set or Stage1 otherwise. Every other name, including null, maps to Stage3.
    /// </summary>
    private static SyncStage GetSyncStage(string featureName, bool isAlternate)
    {
        SyncStage result = SyncStage.Stage3;
        string text = featureName;
        if (text != null)
        {
            if (!(text == "DropFilesToAndroid"))
            {
                if (text == "DownMp3FromYoutube")
                {
                    if (isAlternate)
                    {
                        result = SyncStage.Stage2;
                    }
                    else
                    {
                        result = SyncStage.Stage1;
                    }
                }
            }
            else
            {
                result = SyncStage.Stage0;
            }
        }
        return result;
    }

    /// <summary>
    /// Sends one WAF_Auth event carrying 1 or 0 for registration and the current DataCollectLogger
    /// file name.
    /// </summary>
    private static void LogAuthResult(bool registered)
    {
        string eventName = "WAF_Auth";
        KeyValuePair<string, string>[] array = new KeyValuePair<string, string>[]
        {
            DataCollectLogger.MakePair("Register_info", registered ? "1" : "0"),
            DataCollectLogger.MakePair("ActionsBeforeAuth", DataCollectLogger.LogFileName)
        };
        DataCollectLogger.WriteLog(eventName, array);
    }

    /// <summary>
    /// Returns true in every case. The remaining value given here is what RegistryStore.ReadCount
    /// starts from before the registry value caps it.
    /// </summary>
    public static bool GetLimits(string featureName, out int total, out int remaining)
    {
        total = LicenseStore.GetTotalCount(featureName);
        remaining = LicenseStore.GetRemainingCount(featureName);
        return true;
    }

    public static void GetRegistryValue(string featureName, out int count)
    {
        registryStore.ReadLimit(featureName, out count);
    }

    /// <summary>
    /// Does nothing for registered users. Otherwise it subtracts used from remaining and stores no
    /// less than zero: remaining 2 and used 5 stores 0.
    /// </summary>
    public static void ConsumeCount(string featureName, int used)
    {
        if (!RegistrationManager.IsRegistered())
        {
            int total;
            int remaining;
            RegistrationManager.GetLimits(featureName, out total, out remaining);
            LicenseStore.SetRemainingCount(featureName, Math.Max(remaining - used, 0));
        }
    }

    public static bool IsActivated()
    {
        return LicenseStore.IsActivated();
    }

    public static bool IsLicensed()
    {
        return LicenseChecker.IsLicensed();
    }

    /// <summary>
    /// Only an OK from the purchase form returns true. Unlike ShowRegisterDialog, registration is
    /// not checked again after a cancel.
    /// </summary>
    public static bool ShowBuyDialog(IWin32Window owner)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            result = true;
        }
        else
        {
            using (RegisterForm registerForm = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor2, "", ""))
            {
                if (registerForm.ShowDialog(owner) == DialogResult.OK)
                {
                    result = true;
                    return result;
                }
            }
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Returns true while any count remains. At zero or below, it shows the purchase form but
    /// returns false whatever the user chose, so callers must check again before going on.
    /// </summary>
    public static bool PromptPurchaseIfEmpty(string featureName, IWin32Window owner)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            result = true;
        }
        else
        {
            int num = LicenseStore.GetRemainingCount(featureName);
            if (num <= 0)
            {
                using (RegisterForm registerForm = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor2, featureName))
                {
                    registerForm.ShowDialog(owner);
                }
                result = false;
            }
            else
            {
                result = true;
            }
        }
        return result;
    }

    /// <summary>
    /// Follows the same steps as TryConsumeQuota. With remaining 0, only an OK grants the whole
    /// request; with remaining 4 and requested 10, an OK while still unregistered grants 4.
    /// </summary>
    public static bool TryUseQuota(string featureName, int requested, out int allowed, IWin32Window owner)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            allowed = requested;
            result = true;
        }
        else
        {
            allowed = 0;
            if (!LicenseStore.HasFeature(featureName))
            {
                result = false;
            }
            else
            {
                allowed = LicenseStore.GetRemainingCount(featureName);
                if (allowed <= 0)
                {
                    using (RegisterForm registerForm = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor2, featureName))
                    {
                        if (registerForm.ShowDialog(owner) != DialogResult.OK)
                        {
                            return false;
                        }
                        allowed = requested;
                        result = true;
                        return result;
                    }
                }
                using (RegisterForm registerForm2 = new RegisterForm(RegType.Buy_MoreTools, Anchor.Anchor1, featureName))
                {
                    if (registerForm2.ShowDialog(owner) != DialogResult.OK)
                    {
                        return false;
                    }
                    if (RegistrationManager.IsRegistered())
                    {
                        allowed = requested;
                    }
                    else
                    {
                        allowed = Math.Min(requested, allowed);
                    }
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The result is the dialog outcome alone; IsRegistered is not checked again after a cancel.
    /// </summary>
    public static bool ShowRegisterForm(string featureName, IWin32Window owner)
    {
        bool result;
        if (RegistrationManager.IsRegistered())
        {
            result = true;
        }
        else
        {
            using (RegisterForm registerForm = new RegisterForm(RegType.None, Anchor.Anchor2, featureName))
            {
                result = (registerForm.ShowDialog(owner) == DialogResult.OK);
            }
        }
        return result;
    }

    /// <summary>
    /// Created in the static constructor and used through GetRegistryValue and ResetRegLimit.
    /// </summary>
    private static RegistryStore registryStore;
    private static DateTime lastCheckTime;
    private static bool isLimited;
    public static string ProductId;
}
