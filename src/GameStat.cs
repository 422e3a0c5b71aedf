/*
 * Builds statistic events as JSON objects, each tagged with its concrete type name under "_t".
 * GameStat holds the common fields: event name, level, timings, date, platform and ruby count,
 * which FillCommon snapshots from the running game. ErrorEvent, GameInit and GameStolenStat add
 * their own fields. Each of them overrides the virtual SerializeJson and writes its own keys
 * followed by the common ones. Null strings, zero numbers and false flags are omitted from the
 * output. The static helpers PlayerAuthorized and SendGameStolen check The.setup's statistic level
 * and enabled flag before passing an event to StatisticCollector.Add and then calling Apply.
 */
using System;
using Boomlagoon.JSON;
using UnityEngine;

public class GameStat : AbstractRequest
{
    public string evnt;
    public string levelName;
    public float time;
    public string date;
    public float sceneTime;
    public string platform;
    public int rubies;

    public GameStat()
    {
    }

    /// <summary>
    /// The int argument is ignored. This overload fills the common fields without setting evnt, and
    /// subclasses such as GameInit chain to it and set evnt themselves.
    /// </summary>
    public GameStat(int dummy)
    {
        FillCommon();
    }

    public GameStat(string evnt)
    {
        FillCommon();
        this.evnt = evnt;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Virtual, so a caller holding a GameStat reference, such as GameUpdate, still gets the
    /// subclass's keys and "_t" tag. Fields equal to null or 0 are skipped.
    /// </summary>
    public virtual JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "GameStat");
        if (this.evnt != null)
        {
            source.Add("evnt", this.evnt);
        }
        if (this.levelName != null)
        {
            source.Add("levelName", this.levelName);
        }
        if (this.time != 0f)
        {
            source.Add("time", new JSONValue(this.time));
        }
        if (this.date != null)
        {
            source.Add("date", this.date);
        }
        if (this.sceneTime != 0f)
        {
            source.Add("sceneTime", new JSONValue(this.sceneTime));
        }
        if (this.platform != null)
        {
            source.Add("platform", this.platform);
        }
        if (this.rubies != 0)
        {
            source.Add("rubies", new JSONValue(this.rubies));
        }
        return source;
    }

    #endregion

    /// <summary>
    /// Captures a snapshot at construction time, not at serialization time, so the values reflect
    /// the moment the event was created.
    /// </summary>
    void FillCommon()
    {
        // Local time with a day-first date and a 12-hour clock. Because ToString uses the current
        // culture, the separator and the AM/PM marker can differ between devices.
        date = DateTime.Now.ToString("dd/MM/yyyy h:mm tt");
        // time is real seconds since the app started. sceneTime is Unity's scaled Time.time, which
        // is not real time.
        time = Time.realtimeSinceStartup;
        sceneTime = Time.time;
        // Prefers the name of The.levelAbstract when one is set, and otherwise falls back to the
        // loaded scene's name.
        levelName = The.levelAbstract != null ? The.levelAbstract.name : Application.loadedLevelName;
        platform = Utils.GetPlatform().ToString();
        rubies = Wealth.Get(WealthType.RUBIES);
    }

    /// <summary>
    /// A null url, unlike UpdateDataRequest's route.
    /// </summary>
    public override string url
    {
        get
        {
            return null;
        }
    }
}

public class ErrorEvent : GameStat
{
    public string errorType;
    public string logString;
    public string stackTrace;

    public ErrorEvent()
    {
    }

    public ErrorEvent(string errorType, string logString, string stackTrace) : base("error")
    {
        this.errorType = errorType;
        this.logString = logString;
        this.stackTrace = stackTrace;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    /// <summary>
    /// Writes the three error fields first, then repeats the GameStat keys under the tag
    /// "ErrorEvent". A new common field added to GameStat must also be added here.
    /// </summary>
    public override JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "ErrorEvent");
        if (this.errorType != null)
        {
            source.Add("errorType", this.errorType);
        }
        if (this.logString != null)
        {
            source.Add("logString", this.logString);
        }
        if (this.stackTrace != null)
        {
            source.Add("stackTrace", this.stackTrace);
        }
        if (this.evnt != null)
        {
            source.Add("evnt", this.evnt);
        }
        if (this.levelName != null)
        {
            source.Add("levelName", this.levelName);
        }
        if (this.time != 0f)
        {
            source.Add("time", new JSONValue(this.time));
        }
        if (this.date != null)
        {
            source.Add("date", this.date);
        }
        if (this.sceneTime != 0f)
        {
            source.Add("sceneTime", new JSONValue(this.sceneTime));
        }
        if (this.platform != null)
        {
            source.Add("platform", this.platform);
        }
        if (this.rubies != 0)
        {
            source.Add("rubies", new JSONValue(this.rubies));
        }
        return source;
    }

    #endregion
}

public class GameInit : GameStat
{
    public string token;
    public string localSaveHash;
    public string remoteSaveHash;
    public int diamonds;
    public string id;
    public string processor;
    public string device;
    public string gpu;
    public string language;
    public string version;
    public string deviceId;
    public bool wwwFallback;

    public GameInit()
    {
    }

    /// <summary>
    /// base(0) runs FillCommon first. The assignments below therefore overwrite the platform that
    /// FillCommon derived with the one passed in, and set evnt to "game_start". id and deviceId
    /// both receive GlobalSetup.deviceID.
    /// </summary>
    public GameInit(string token, string localSaveHash, string remoteSaveHash, int diamonds, string language, string platform) : base(0)
    {
        evnt = "game_start";
        id = GlobalSetup.deviceID;
        processor = SystemInfo.processorType;
        device = SystemInfo.deviceName;
        gpu = SystemInfo.graphicsDeviceName;
        this.language = language;
        this.platform = platform;
        deviceId = GlobalSetup.deviceID;
        this.token = token;
        this.localSaveHash = localSaveHash;
        this.remoteSaveHash = remoteSaveHash;
        this.diamonds = diamonds;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public override JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "GameInit");
        if (this.token != null)
        {
            source.Add("token", this.token);
        }
        if (this.localSaveHash != null)
        {
            source.Add("localSaveHash", this.localSaveHash);
        }
        if (this.remoteSaveHash != null)
        {
            source.Add("remoteSaveHash", this.remoteSaveHash);
        }
        if (this.diamonds != 0)
        {
            source.Add("diamonds", new JSONValue(this.diamonds));
        }
        if (this.id != null)
        {
            source.Add("id", this.id);
        }
        if (this.processor != null)
        {
            source.Add("processor", this.processor);
        }
        if (this.device != null)
        {
            source.Add("device", this.device);
        }
        if (this.gpu != null)
        {
            source.Add("gpu", this.gpu);
        }
        if (this.language != null)
        {
            source.Add("language", this.language);
        }
        if (this.version != null)
        {
            source.Add("version", this.version);
        }
        if (this.deviceId != null)
        {
            source.Add("deviceId", this.deviceId);
        }
        if (this.wwwFallback)
        {
            source.Add("wwwFallback", new JSONValue(this.wwwFallback));
        }
        if (this.evnt != null)
        {
            source.Add("evnt", this.evnt);
        }
        if (this.levelName != null)
        {
            source.Add("levelName", this.levelName);
        }
        if (this.time != 0f)
        {
            source.Add("time", new JSONValue(this.time));
        }
        if (this.date != null)
        {
            source.Add("date", this.date);
        }
        if (this.sceneTime != 0f)
        {
            source.Add("sceneTime", new JSONValue(this.sceneTime));
        }
        if (this.platform != null)
        {
            source.Add("platform", this.platform);
        }
        if (this.rubies != 0)
        {
            source.Add("rubies", new JSONValue(this.rubies));
        }
        return source;
    }

    #endregion

    /// <summary>
    /// Does nothing unless levelOfStatistic is at least 2 and statistics are enabled. saveState is
    /// read without a null check, so callers must pass one.
    /// </summary>
    public static void PlayerAuthorized(AuthData currentAuth, SaveProgressState saveState, int diamonds, string platform)
    {
        if (The.setup.levelOfStatistic < 2)
        {
            return;
        }
        if (The.setup.statisticEnabled)
        {
            // A null currentAuth is reported with the token "unauthorized" rather than being left
            // out.
            StatisticCollector.Add(new GameInit(currentAuth != null ? currentAuth.loginToken : "unauthorized", saveState.localSaveHash, saveState.remoteSaveHash, diamonds, Localization.language, platform));
            StatisticCollector.Apply();
        }
    }
}

public class GameStolenStat : GameStat
{
    public string domain;

    public GameStolenStat()
    {
    }

    public GameStolenStat(string domain) : base("game_stolen")
    {
        this.domain = domain;
    }

    #region implemented abstract members of RequestDecoder

    public override string Serialize()
    {
        return SerializeJson().ToString();
    }

    public override JsonObject SerializeJson()
    {
        var source = new JsonObject();
        source.Add("_t", "GameStolenStat");
        if (this.domain != null)
        {
            source.Add("domain", this.domain);
        }
        if (this.evnt != null)
        {
            source.Add("evnt", this.evnt);
        }
        if (this.levelName != null)
        {
            source.Add("levelName", this.levelName);
        }
        if (this.time != 0f)
        {
            source.Add("time", new JSONValue(this.time));
        }
        if (this.date != null)
        {
            source.Add("date", this.date);
        }
        if (this.sceneTime != 0f)
        {
            source.Add("sceneTime", new JSONValue(this.sceneTime));
        }
        if (this.platform != null)
        {
            source.Add("platform", this.platform);
        }
        if (this.rubies != 0)
        {
            source.Add("rubies", new JSONValue(this.rubies));
        }
        return source;
    }

    #endregion

    /// <summary>
    /// Needs only levelOfStatistic &gt;= 1, a lower bar than PlayerAuthorized's 2, so this event is
    /// still queued at level 1.
    /// </summary>
    public static void SendGameStolen(string domain)
    {
        if (The.setup.levelOfStatistic < 1)
        {
            return;
        }
        if (The.setup.statisticEnabled)
        {
            StatisticCollector.Add(new GameStolenStat(domain));
            StatisticCollector.Apply();
        }
    }
}
