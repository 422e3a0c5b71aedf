/*
 * Sends game requests as JSON POSTs to the address in The.setup.serverUrl and keeps small
 * client-side state around them. WrapRequest stamps the current login token on a request,
 * SendPostRequest serializes it and hands PostCoroutine to Integration.StartCoroutine, which runs
 * it on one lazily created host object, and the callback gets either the answer text or the error.
 * StatisticCollector buffers GameStat entries until Apply posts them without a token. The other
 * classes hold auth flags, PlayerPrefs access keyed by enum name, text and time conversions, a
 * real-time countdown and a currency balance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Useful;

/// <summary>
/// Posts requests to the server address set on GlobalSetup.
/// </summary>
public static class Server
{
    public static AbstractRequest WrapRequest(AbstractRequest request)
    {
        // The token is copied now, not at send time: a request wrapped before login keeps null,
        // and PostCoroutine then leaves out the "login" header.
        request.loginToken = Auth.currentAuth != null ? Auth.currentAuth.loginToken : null;
        return request;
    }

    public static void SendPostRequest(AbstractRequest request, Action<WWWRequest> callback)
    {
        // The body is serialized here, before the coroutine starts, so changes made to the request
        // after this call are not sent.
        Integration.StartCoroutine(PostCoroutine(request.url, request.Serialize(), request, callback));
    }

    /// <summary>
    /// Posts body to the server address + url, the login token in the "login" header, then calls
    /// back with the answer or the error.
    /// </summary>
    public static IEnumerator PostCoroutine(string url, string body, AbstractRequest request, Action<WWWRequest> callback)
    {
        var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
        if (request != null && request.loginToken != null)
        {
            headers["login"] = request.loginToken;
        }
        var www = new WWW(The.setup.serverUrl + url, Encoding.UTF8.GetBytes(body), headers);
        yield return www;
        // The callback runs on failure too, and text is null whenever error is set, so callers
        // must check error first.
        callback(new WWWRequest { request = request, text = www.error == null ? www.text : null, error = www.error });
    }
}

public static class Auth
{
    public static AuthData currentAuth;
    public static bool ready;
    public static bool authorized;

    public static void SetReady()
    {
        ready = true;
    }

    public static bool IsAuthEnabled()
    {
        return The.setup.authEnabled;
    }

    public static bool HasLogedInWithPartner()
    {
        // PlayerPrefs gives an empty string for a key never set, so an empty login and a missing
        // one both count as not logged in.
        return !string.IsNullOrEmpty(Prefs.GetString(PrefsKind.login));
    }
}

/// <summary>
/// Keeps statistics until Apply sends them to the server as one GameUpdate.
/// </summary>
public static class StatisticCollector
{
    const string Url = "statistics";
    static readonly List<GameStat> stats = new List<GameStat>();

    public static void Add(GameStat stat)
    {
        stats.Add(stat);
    }

    public static void Apply()
    {
        var update = new GameUpdate(stats, The.setup.purchaseService.GetClientId());
        // Clearing before the post sends any stats added later with the next Apply; the callback
        // below only logs, so a batch that fails to send is dropped.
        stats.Clear();
        Integration.StartCoroutine(Server.PostCoroutine(Url, update.Serialize(), null, delegate(WWWRequest request)
        {
            if (request.error != null)
            {
                Debug.LogError("Statistics not sent: " + request.error);
            }
        }));
    }
}

public static class Integration
{
    public static bool saveReady;
    static MonoBehaviour runner;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (runner == null)
        {
            runner = new GameObject("Integration").AddComponent<MonoBehaviour>();
        }
        return runner.StartCoroutine(routine);
    }

    public static void OnAuthorizationSuccessSaveReady()
    {
        saveReady = true;
    }
}

public static class OnlineSaves
{
    public static SaveTransactions saveTransactions;

    public static void Reinit()
    {
        saveTransactions = SaveTransactions.Create();
    }
}

public static class Prefs
{
    public static string GetString(PrefsKind kind)
    {
        // Keys are the enum member names, so PrefsKind.login is stored under "login".
        return PlayerPrefs.GetString(kind.ToString());
    }

    public static void SetString(PrefsKind kind, string value)
    {
        PlayerPrefs.SetString(kind.ToString(), value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }
}

public static class Utils
{
    /// <summary>
    /// Turns each \uXXXX escape back into its character.
    /// </summary>
    public static string DecodeEncodedNonAsciiCharacters(string value)
    {
        return Regex.Replace(value, @"\\u([0-9a-fA-F]{4})", m => ((char) Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    /// <summary>
    /// Writes each character past 127 as \uXXXX.
    /// </summary>
    public static string EncodeNonAsciiCharacters(this string value)
    {
        var sb = new StringBuilder();
        foreach (char c in value)
        {
            if (c > 127) sb.Append("\\u").Append(((int) c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.ToString();
    }

    public static long UnixTimeMillis()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    /// <summary>
    /// Unix seconds of the time given, or of now when it is null.
    /// </summary>
    public static long GetUnixTime(DateTime? time)
    {
        // ToUniversalTime treats a DateTime of unspecified kind as local time, so only Utc values
        // pass through unchanged.
        return new DateTimeOffset((time ?? DateTime.UtcNow).ToUniversalTime()).ToUnixTimeSeconds();
    }

    public static DateTime FromUnixTime(long seconds)
    {
        return DateTimeOffset.FromUnixTimeSeconds(seconds).UtcDateTime;
    }

    public static RuntimePlatform GetPlatform()
    {
        return Application.platform;
    }
}

/// <summary>
/// Counts down on real time.
/// </summary>
public class RealTimer
{
    readonly float end;

    public RealTimer(float seconds)
    {
        // realtimeSinceStartup ignores Time.timeScale, so pausing the game does not stop this
        // countdown.
        end = Time.realtimeSinceStartup + seconds;
    }

    public float Left()
    {
        // Clamped at zero: a 5-second timer read after 7 seconds gives 0, not -2.
        return Math.Max(0f, end - Time.realtimeSinceStartup);
    }

    public bool IsEnded()
    {
        return Left() <= 0f;
    }
}

public static class Wealth
{
    public static readonly Dictionary<WealthType, int> balance = new Dictionary<WealthType, int>();

    public static int Get(WealthType type)
    {
        int value;
        return balance.TryGetValue(type, out value) ? value : 0;
    }
}
