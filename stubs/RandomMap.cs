// Stand-in for the game engine, which cannot run here. It holds only what the map script calls,
// and records what the script asks for in Received, in the order asked, for a host to print or
// check. The host (the example or a test) sets Variables, Players, region and Random.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// A player as the host sets it up: its civ code, its zero-based team and whether a human plays it.
/// </summary>
public record HostPlayer(string Civ, int Team, bool Human);

/// <summary>
/// A trigger the script created, with the conditions and effects added to it.
/// </summary>
public class Trigger
{
    public string Name;
    public string Flags;
    public readonly List<TriggerPart> Conditions = new List<TriggerPart>();
    public readonly List<TriggerPart> Effects = new List<TriggerPart>();

    public override string ToString()
    {
        return "trigger " + Name + " (" + Flags + ")"
            + string.Concat(Conditions.Select(c => "\n  condition " + c))
            + string.Concat(Effects.Select(e => "\n  effect " + e));
    }
}

/// <summary>
/// A trigger condition or effect: its name and its parameters as text, in the order set.
/// </summary>
public class TriggerPart
{
    public string Name;
    public readonly Dictionary<string, string> Params = new Dictionary<string, string>();

    public override string ToString()
    {
        return Name + ": " + string.Join(", ", Params.Select(p => p.Key + "=" + p.Value));
    }
}

public abstract class RandomMap
{
    [ThreadStatic]
    internal static RandomMap Current;

    // Host side.
    public readonly Dictionary<string, string> Variables = new Dictionary<string, string>();
    public readonly Dictionary<int, HostPlayer> Players = new Dictionary<int, HostPlayer>();
    public string region = "";
    public Random Random = new Random();

    /// <summary>Everything the script asked for: text lines and Trigger objects.</summary>
    public readonly List<object> Received = new List<object>();

    private readonly Dictionary<int, float[]> _playerLocs = new Dictionary<int, float[]>();
    private TriggerPart _condition;
    private TriggerPart _effect;

    protected RandomMap()
    {
        Current = this;
    }

    public abstract void Main();

    internal static string Text(object value)
    {
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    internal void Record(string line)
    {
        Received.Add(line);
    }

    public T VariableGet<T>(string name, T defaultValue)
    {
        string text;
        if (!Variables.TryGetValue(name, out text))
        {
            return defaultValue;
        }
        return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
    }

    public int cNumberPlayers
    {
        get { return Players.Keys.DefaultIfEmpty(0).Max() + 1; }
    }

    public bool IsPlayerHuman(int playerId)
    {
        HostPlayer player;
        return Players.TryGetValue(playerId, out player) && player.Human;
    }

    public int GetPlayerTeam(int playerId)
    {
        HostPlayer player;
        return Players.TryGetValue(playerId, out player) ? player.Team : -1;
    }

    public string GetPlayerCiv(int playerId)
    {
        HostPlayer player;
        return Players.TryGetValue(playerId, out player) ? player.Civ : "";
    }

    /// <summary>A random whole number from min to max, both included.</summary>
    public int RandInt(int min, int max)
    {
        return Random.Next(min, max + 1);
    }

    public string GetTriggerLocationString(float x, float z)
    {
        return Text(x) + ",0," + Text(z);
    }

    public void SetStatusText(string text, float progress)
    {
        Record("status: " + text + " (" + Text(progress) + ")");
    }

    public void Info(string text)
    {
        Record("info: " + text);
    }

    public void GetTerrain(string name)
    {
        Record("terrain: " + name);
    }

    public void InitializeFromScenario(string scenarioFile)
    {
        Record("scenario: " + scenarioFile);
    }

    public void SetSkipBeautify(bool skip)
    {
        Record("skip beautify: " + skip);
    }

    public void PlaceExternalObjects(Class objectClass, float distance)
    {
        Record("external objects: class " + objectClass.Name + ", distance " + Text(distance));
    }

    public void PlacePlayer(int playerId, float xFraction, float zFraction)
    {
        _playerLocs[playerId] = new[] { xFraction, zFraction };
        Record("player " + playerId + " placed at " + Text(xFraction) + "," + Text(zFraction));
    }

    public float PlayerLocXFraction(int playerId)
    {
        return _playerLocs[playerId][0];
    }

    public float PlayerLocZFraction(int playerId)
    {
        return _playerLocs[playerId][1];
    }

    public void SetLightingSet(string setName)
    {
        Record("lighting set: " + setName);
    }

    public void CreateTrigger(string name, bool active, bool runImmediately)
    {
        Received.Add(new Trigger { Name = name, Flags = "active " + active + ", run immediately " + runImmediately });
    }

    public void CreateTrigger(string name, bool active, bool runImmediately, bool loop, int priority, bool flag1, bool flag2)
    {
        Received.Add(new Trigger
        {
            Name = name,
            Flags = "active " + active + ", run immediately " + runImmediately + ", loop " + loop
                + ", priority " + priority + ", " + flag1 + ", " + flag2
        });
    }

    private Trigger NewestTrigger()
    {
        return Received.OfType<Trigger>().Last();
    }

    public void AddTriggerCondition(string name)
    {
        _condition = new TriggerPart { Name = name };
        NewestTrigger().Conditions.Add(_condition);
    }

    public void AddTriggerEffect(string name)
    {
        _effect = new TriggerPart { Name = name };
        NewestTrigger().Effects.Add(_effect);
    }

    public void SetTriggerConditionParam(string name, string value, bool flag)
    {
        _condition.Params[name] = value;
    }

    public void SetTriggerConditionParamInt(string name, int value, bool flag)
    {
        _condition.Params[name] = Text(value);
    }

    public void SetTriggerEffectParam(string name, string value, bool flag)
    {
        _effect.Params[name] = value;
    }

    public void SetTriggerEffectParamInt(string name, int value, bool flag)
    {
        _effect.Params[name] = Text(value);
    }

    public void SetTriggerEffectParamFloat(string name, float value, bool flag)
    {
        _effect.Params[name] = Text(value);
    }

    public void SetTriggerEffectParamArmy(string name, int armyPlayerId, int armyId, bool flag)
    {
        _effect.Params[name] = armyPlayerId + "," + armyId;
    }

    public void SetTriggerEffectParamUnit(string name, int unitId, bool flag)
    {
        _effect.Params[name] = Text(unitId);
    }
}

public class Class
{
    public readonly string Name;

    public Class(string name)
    {
        Name = name;
    }
}

public class ClassDistanceConstraint
{
    public ClassDistanceConstraint(string name, Class objectClass, float distance)
    {
    }
}

public class ObjectDef
{
    private readonly string _name;
    private readonly List<string> _items = new List<string>();
    private float _minDistance;
    private float _maxDistance;

    public ObjectDef(string name)
    {
        _name = name;
    }

    public void AddItem(string protoName, int count, float clusterDistance)
    {
        _items.Add(count + " " + protoName + " (cluster " + RandomMap.Text(clusterDistance) + ")");
    }

    public void SetMinDistance(float distance)
    {
        _minDistance = distance;
    }

    public void SetMaxDistance(float distance)
    {
        _maxDistance = distance;
    }

    public void PlaceAtLoc(int playerId, float xFraction, float zFraction, int count)
    {
        RandomMap.Current.Record("object " + _name + " x" + count + " for player " + playerId + " at "
            + RandomMap.Text(xFraction) + "," + RandomMap.Text(zFraction) + ", distance "
            + RandomMap.Text(_minDistance) + "-" + RandomMap.Text(_maxDistance) + ": " + string.Join(", ", _items));
    }
}
