// Device and analytics stand-ins: AppsFlyer logs each event with its values; NativeBridge and
// TestAndroidBridge stand in for the phone (country code setting, vibration and notifications logged).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AFInAppEvents
{
    public const string PURCHASE = "af_purchase";
}

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
    }

    public static void setAppID(string appleAppId)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("AppsFlyer: init");
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: " + eventName + " {" + string.Join(", ", eventValues.Select(v => v.Key + "=" + v.Value)) + "}");
    }
}

public static class NativeBridge
{
    // The device's country code: the COUNTRY_CODE setting, 1 by default.
    public static int GetCountryCode()
    {
        string setting = Environment.GetEnvironmentVariable("COUNTRY_CODE");
        return string.IsNullOrEmpty(setting) ? 1 : int.Parse(setting);
    }

    public static void Virbration(int milliseconds)
    {
        Debug.Log("NativeBridge: vibrate " + milliseconds + " ms");
    }

    public static bool ISIphoneX()
    {
        return false;
    }

    // The advertising id, made once and kept in PlayerPrefs.
    public static string GetIDFA()
    {
        string idfa = PlayerPrefs.GetString("standin_idfa");
        if (string.IsNullOrEmpty(idfa))
        {
            idfa = Guid.NewGuid().ToString();
            PlayerPrefs.SetString("standin_idfa", idfa);
        }
        return idfa;
    }
}

public static class TestAndroidBridge
{
    public static void callAndroid()
    {
    }

    public static string AndroidData()
    {
        return "android";
    }

    public static void androidNotification(int secondsOfDay, string title, string message, bool isRepeatDay)
    {
        TimeSpan at = TimeSpan.FromSeconds(secondsOfDay);
        Debug.Log("TestAndroidBridge: notification scheduled at " + at + (isRepeatDay ? " every day" : "") + ": " + title + " - " + message);
    }
}
