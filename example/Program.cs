// Plays the game engine's part: takes the host settings from the arguments, creates the script,
// calls Main() and prints what the engine received.
//   NAME=VALUE              a map variable, e.g. scenarioFile=quest.scx
//   playerN=CIV,TEAM,KIND   player N: civ code, zero-based team, human or ai
//   region=NAME             the map's region
using System;

var script = new RMScript();
foreach (string arg in args)
{
    int eq = arg.IndexOf('=');
    if (eq < 1)
    {
        Console.Error.WriteLine("Arguments: NAME=VALUE, playerN=CIV,TEAM,human|ai, region=NAME");
        return 1;
    }
    string name = arg.Substring(0, eq);
    string value = arg.Substring(eq + 1);
    int playerId;
    if (name == "region")
    {
        script.region = value;
    }
    else if (name.StartsWith("player") && int.TryParse(name.Substring(6), out playerId))
    {
        string[] parts = value.Split(',');
        script.Players[playerId] = new HostPlayer(parts[0], int.Parse(parts[1]), parts[2] == "human");
    }
    else
    {
        script.Variables[name] = value;
    }
}

script.Main();
foreach (object item in script.Received)
{
    Console.WriteLine(item);
}
return 0;
