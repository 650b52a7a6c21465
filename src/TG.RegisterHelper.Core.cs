using System;

public static partial class RegistrationManager
{
    /// <summary>Whether a licence is activated; the answer comes from the licence checker, and the result is logged at most once an hour.</summary>
    public static bool IsRegistered()
    {
        bool registered = LicenseChecker.IsRegistered();
        if (DateTime.Now - lastCheckTime > TimeSpan.FromHours(1))
        {
            lastCheckTime = DateTime.Now;
            LogAuthResult(registered);
        }
        return registered;
    }

    public static bool smethod_1()
    {
        return IsRegistered();
    }
}
