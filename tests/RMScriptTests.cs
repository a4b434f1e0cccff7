/*
 * xUnit tests that run RMScript.Main on a map set up the way a host would, then check what the run
 * left in Received. NewMap builds the baseline map, and each test changes it through NAME=VALUE
 * variables or extra players before calling Main. Lines, Triggers, FindTrigger and Effects each
 * filter Received, and Texts joins parts into one "|"-separated string, so a whole trigger can be
 * compared at once. Every expected text depends on the stub writing numbers with the invariant
 * culture, e.g. "0.67" and "-0.3".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RMScriptTests
{
    /// <summary>
    /// Only Next(int, int) is overridden. RandInt(min, max) calls Random.Next(min, max + 1), so it
    /// always yields min and random choices become predictable.
    /// </summary>
    private class LowestRandom : Random
    {
        public override int Next(int minValue, int maxValue)
        {
            return minValue;
        }
    }

    // The README's quest map: human player 1 (Eg, team 0) against AI player 2 (Gr, team 1).
    private static RMScript NewMap(params string[] variables)
    {
        var map = new RMScript();
        map.Variables["scenarioFile"] = "quest.scx";
        map.Variables["EnemyTeamID"] = "2";
        map.Players[1] = new HostPlayer("Eg", 0, true);
        map.Players[2] = new HostPlayer("Gr", 1, false);
        // Each variable is split at its first '=' and must contain one. A later variable replaces
        // an earlier one of the same name, so NewMap("EnemyTeamID=1") overrides the default "2".
        foreach (string variable in variables)
        {
            int eq = variable.IndexOf('=');
            map.Variables[variable.Substring(0, eq)] = variable.Substring(eq + 1);
        }
        return map;
    }

    private static List<string> Lines(RMScript map)
    {
        // Keeps only the strings that Record added, in order. Trigger objects are skipped.
        return map.Received.OfType<string>().ToList();
    }

    private static List<Trigger> Triggers(RMScript map)
    {
        return map.Received.OfType<Trigger>().ToList();
    }

    private static Trigger FindTrigger(RMScript map, string name)
    {
        // Single throws when no trigger or more than one trigger has that name, so every lookup
        // also asserts that the name is unique.
        return Triggers(map).Single(t => t.Name == name);
    }

    private static List<TriggerPart> Effects(RMScript map, string playerId)
    {
        // Matches the PlayerID parameter as text, because all parameters are stored as text.
        // Effects without a PlayerID get null and never match, and this includes those keyed
        // "Player", such as Player Destroy All Units.
        return Triggers(map).SelectMany(t => t.Effects).Where(e => e.Params.GetValueOrDefault("PlayerID") == playerId).ToList();
    }

    private static string Texts(IEnumerable<TriggerPart> parts)
    {
        return string.Join("|", parts);
    }

    [Fact]
    public void SoloQuestMap_LoadsTheScenarioAndPlacesTheMainPlayer()
    {
        var map = NewMap();
        map.Main();

        var lines = Lines(map);
        Assert.Contains("terrain: Roman Inland", lines);
        Assert.Contains("scenario: quest.scx", lines);
        Assert.Contains("external objects: class questTargets, distance 0", lines);
        Assert.Contains("info: No MainPlayerID specified, defaulting to 1", lines);
        Assert.Contains("player 1 placed at 0.67,0.73", lines);
        Assert.Contains("object starting villagers x1 for player 1 at 0.67,0.73, distance 0-0: 15 Eg_Civ_Villager (cluster 5)", lines);
        // Last() is the last text line; a trigger recorded after it would not count.
        Assert.Equal("status: Done. (1)", lines.Last());
        // Player 1 is Eg, so each Gr_ proto gets an Eg_ counterpart by swapping the prefix. The
        // effects come as one forbid/unforbid pair per replacement, in the order the replacements
        // were asked for.
        Assert.Equal("Forbid and Disable Unit: PlayerID=1, ProtoUnit=Gr_Civ_Villager|Unforbid and Enable Unit: PlayerID=1, ProtoUnit=Eg_Civ_Villager|"
            + "Forbid and Disable Unit: PlayerID=1, ProtoUnit=Gr_Bldg_LookoutTower|Unforbid and Enable Unit: PlayerID=1, ProtoUnit=Eg_Bldg_LookoutTower",
            Texts(FindTrigger(map, "UtilsGT_MatchPlayerCivs").Effects));
    }

    [Fact]
    public void CivReplacements_NoneForAPlayerOfTheProtosCivOrWithoutACiv()
    {
        var map = NewMap("MainPlayerID=1");
        // Player 1 now has the protos' own civ prefix, so no replacement is queued and
        // UtilsGT_Init returns before creating its trigger.
        map.Players[1] = new HostPlayer("Gr", 0, true);
        map.Main();

        Assert.DoesNotContain(Triggers(map), t => t.Name == "UtilsGT_MatchPlayerCivs");
        Assert.DoesNotContain("info: No MainPlayerID specified, defaulting to 1", Lines(map));
    }

    [Fact]
    public void NoScenarioFile_ReportsTheFailureAndStops()
    {
        var map = NewMap();
        map.Variables.Remove("scenarioFile");
        map.Main();

        // The whole of Received is compared, so nothing else at all may be recorded. The double
        // space comes from an empty status text.
        Assert.Equal(new object[] { "status:  (0.01)", "status: Failed to load. Invalid scenarioFile. (1)" }, map.Received);
    }

    [Fact]
    public void CoopQuestMap_PlacesAndSetsUpBothHumans()
    {
        var map = NewMap("CoopPlayerID=3");
        map.Players[3] = new HostPlayer("Ba", 0, true);
        map.Main();

        var lines = Lines(map);
        Assert.Contains("player 3 placed at 0.72,0.68", lines);
        Assert.Contains("object starting villagers x1 for player 1 at 0.67,0.73, distance 0-0: 10 Eg_Civ_Villager (cluster 3.5)", lines);
        Assert.Contains("object starting villagers2 x1 for player 3 at 0.72,0.68, distance 0-0: 10 Ba_Civ_Villager (cluster 3.5)", lines);
        Assert.Contains(lines, l => l.StartsWith("info: MAP SETTINGS:") && l.EndsWith("MainPlayerID:[1], CoopPlayerID:[3]"));
        Assert.Contains("Unforbid and Enable Unit: PlayerID=3, ProtoUnit=Ba_Civ_Villager", FindTrigger(map, "UtilsGT_MatchPlayerCivs").Effects.Select(e => e.ToString()));
        Assert.Equal("Unit Create: PlayerID=3, ProtoName=Ba_Bldg_Ziggurat, Location=262,0,205", Texts(FindTrigger(map, "P3_SetUpAgeBuildings").Effects));
        Assert.Equal(3, FindTrigger(map, "Force_Age_3_P3").Effects.Count);
        // The 16 comes from four effects per unit (UtilsCT_AddDPSEffects) times the Gr row's two
        // melee and two ranged protos.
        Assert.Equal(16, Effects(map, "2").Count(e => e.Params.GetValueOrDefault("Delta") == "-0.3"));
    }

    [Fact]
    public void CoopPlayerIdOfAnAi_GivesTheSoloMap()
    {
        var map = NewMap("CoopPlayerID=3");
        map.Players[3] = new HostPlayer("Ba", 0, false);
        map.Main();

        var lines = Lines(map);
        Assert.DoesNotContain(lines, l => l.StartsWith("player 3"));
        Assert.Contains("object starting villagers x1 for player 1 at 0.67,0.73, distance 0-0: 15 Eg_Civ_Villager (cluster 5)", lines);
        // Also rules out any trigger named for player 3.
        Assert.DoesNotContain(Triggers(map), t => t.Name.StartsWith("P3_") || t.Name.EndsWith("_P3"));
    }

    [Theory]
    [InlineData("Eg", "Unit Create: PlayerID=1, ProtoName=Eg_Bldg_Temple1, Location=205,0,262|Unit Create: PlayerID=1, ProtoName=Eg_Bldg_Temple2, Location=205,0,274", 2201)]
    [InlineData("Ba", "Unit Create: PlayerID=1, ProtoName=Ba_Bldg_Ziggurat, Location=205,0,262", 2301)]
    public void HumanPlayerSetup_AgeBuildingsByCivAndForceAge3(string civ, string buildings, int firstAgeTech)
    {
        var map = NewMap();
        map.Players[1] = new HostPlayer(civ, 0, true);
        map.Main();

        Assert.Equal(buildings, Texts(FindTrigger(map, "P1_SetUpAgeBuildings").Effects));
        // The expected ids are the first three AgeTechs of the civ's CivTable row, in order: for
        // Eg, 2201, 2202 and 2203.
        Assert.Equal(new[] { 0, 1, 2 }.Select(i => "Set Tech Status: PlayerID=1, TechID=" + (firstAgeTech + i) + ", Status=2"),
            FindTrigger(map, "Force_Age_3_P1").Effects.Select(e => e.ToString()));
    }

    [Fact]
    public void AiEnemyTuning_Normal_WeakensTheAiAndTogglesOnTheHumansPop()
    {
        var map = NewMap();
        map.Main();

        var weakened = Effects(map, "2").Where(e => e.Params.GetValueOrDefault("Delta") == "-0.3").ToList();
        Assert.Equal(16, weakened.Count);
        Assert.All(weakened, e => Assert.Equal("Percent", e.Params["Relativity"]));
        // Distinct keeps first appearance, so the protos must follow the civ's melee list and then
        // its ranged list.
        Assert.Equal(map.UtilsCH_GetMilitaryByAttackType(2, UnitAttackInfo.Melee).Concat(map.UtilsCH_GetMilitaryByAttackType(2, UnitAttackInfo.Ranged)),
            weakened.Select(e => e.Params["ProtoUnit"]).Distinct());

        // Single() requires each pop-toggle trigger to hold exactly one condition.
        var toggles = Triggers(map).Where(t => t.Conditions.Any(c => c.Name == "Player Pop")).Select(t => t.Conditions.Single()).ToList();
        Assert.Equal(8, toggles.Count);
        Assert.All(toggles, c => Assert.Equal("1", c.Params["PlayerID"]));
        // Distinct in first-appearance order, so the counts must also first appear in rising
        // order.
        Assert.Equal(new[] { "40", "50", "60", "70" }, toggles.Select(c => c.Params["Count"]).Distinct());
        Assert.DoesNotContain(Effects(map, "2"), e => e.Params.ContainsKey("ProtoUnit") && e.Params["ProtoUnit"].Contains("_Bldg_"));
    }

    [Theory]
    [InlineData("IsLEGENDARY=true", "-0.2", 180, 800, 0, "", false)]
    [InlineData("IsREPEAT=true", "-0.2", 160, 500, 1, "480,900,1200,1800", false)]
    [InlineData("IsREPEAT=true IsELITE=true", "-0.5", 160, 500, 1, "480,900,1200,1800", true)]
    [InlineData("IsREPEAT=true IsLEGENDARY=true", "-0.2", 180, 800, 2, "240,450,600,900", true)]
    public void AiEnemyTuning_ByDifficulty(string variables, string dps, int topPop, int marketAmount, int healthBoosts, string ageWaits, bool wallsToAge4)
    {
        var map = NewMap(variables.Split(' '));
        map.Main();

        var effects = Effects(map, "2");
        // Effects without a Delta become "" and are filtered out, so only negative deltas are
        // counted, and they must be exactly 16 equal values.
        Assert.Equal(Enumerable.Repeat(dps, 16), effects.Select(e => e.Params.GetValueOrDefault("Delta") ?? "").Where(d => d.StartsWith("-")));
        Assert.Equal(topPop, Triggers(map).SelectMany(t => t.Conditions).Where(c => c.Name == "Player Pop").Max(c => int.Parse(c.Params["Count"])));
        // The six non-negative grants are the bought side of Food, Wood and Stone traded both ways
        // with Gold. A sold side is a negative amount and is left out.
        Assert.Equal(Enumerable.Repeat(marketAmount.ToString(), 6), effects.Where(e => e.Name == "Grant Resources" && !e.Params["Amount"].StartsWith("-")).Select(e => e.Params["Amount"]));
        // A Field of "0" is ModifyProtoUnitFields.Hitpoints written as its number.
        Assert.Equal(healthBoosts, effects.Count(e => e.Name == "Modify ProtoUnit" && e.Params["Field"] == "0"));
        // Gives "" when no trigger has a Timer. The Legendary repeat waits are half of the plain
        // repeat ones, e.g. 480 against 240.
        Assert.Equal(ageWaits, string.Join(",", Triggers(map).SelectMany(t => t.Conditions).Where(c => c.Name == "Timer").Select(c => c.Params["Seconds"])));
        Assert.Equal(wallsToAge4, Triggers(map).Any(t => t.Name == "p2setWallsAndTowersToAge4"));
    }

    [Theory]
    [InlineData("Gr", "53,54,268,57,58,59,302")]
    [InlineData("Fri", "53,54,268,1502,1503,1504,302")]
    public void AiEnemyTuning_WallsAndTowersToAgeS_TakeTheCivsTechsOverAge4(string civ, string techIds)
    {
        var map = NewMap("IsREPEAT=true", "IsELITE=true", "SetWallsAndTowersToAgeS=true");
        map.Players[2] = new HostPlayer(civ, 1, false);
        map.Main();

        // The Fri ids differ from Gr's where CivTable's age-4 wall id does (57 against 1502) and
        // in the two ids after it. With AgeS set, the Age4 trigger is absent even on Elite.
        Assert.Equal(techIds, string.Join(",", FindTrigger(map, "p2setWallsAndTowersToAgeS").Effects.Select(e => e.Params["TechID"])));
        Assert.DoesNotContain(Triggers(map), t => t.Name == "p2setWallsAndTowersToAge4");
    }

    [Theory]
    [InlineData("1,3", "4", false)]
    [InlineData("3,x", "4,2", true)]
    [InlineData("x", "2", true)]
    [InlineData(null, "2", true)]
    public void AiEnemyTuning_EnemyTeamIdListsOneBasedTeamsAndFallsBackToTeamIndex1(string enemyTeamId, string aiPlayers, bool fallback)
    {
        var map = NewMap();
        map.Variables.Remove("EnemyTeamID");
        if (enemyTeamId != null)
        {
            map.Variables["EnemyTeamID"] = enemyTeamId;
        }
        // Player 4 is on zero-based team 2 and player 2 on team 1. So "1,3" reaches team 0, which
        // has only human player 1, and team 2, giving "4". An entry that is not a number, or a
        // missing variable, brings in player 2 and the fallback line.
        map.Players[4] = new HostPlayer("Ba", 2, false);
        map.Main();

        var lines = Lines(map);
        // Split('[', ']')[1] takes the text inside the first brackets of each line.
        Assert.Equal(aiPlayers, string.Join(",", lines.Where(l => l.StartsWith("info: SetEnemyDPSHandlers")).Select(l => l.Split('[', ']')[1])));
        Assert.Equal(fallback, lines.Contains("info: There wasn't a vaild EnemyTeamID"));
    }

    [Fact]
    public void MarketManager_TradesGoldAndEachResourceBothWays()
    {
        var map = NewMap();
        map.Main();

        var market = Triggers(map).Where(t => t.Conditions.Any(c => c.Name == "Player Resource")).ToList();
        Assert.Equal(6, market.Count);
        Assert.All(market, t => Assert.Contains("loop True", t.Flags));
        var wood = market.Where(t => t.Conditions.Any(c => c.Params["ResName"] == "Wood")).ToList();
        // wood[0] is the Gold-for-Wood trade because Gold-for-resource is created first. Its
        // conditions test the bought resource (< 1000) before the sold one (>= 1500), and its
        // effects grant -1000 Gold and then 350 Wood.
        Assert.Equal("Player Resource: PlayerID=2, ResName=Wood, Op=<, Value=1000|Player Resource: PlayerID=2, ResName=Gold, Op=>=, Value=1500", Texts(wood[0].Conditions));
        Assert.Equal("Grant Resources: PlayerID=2, ResName=Gold, Amount=-1000|Grant Resources: PlayerID=2, ResName=Wood, Amount=350", Texts(wood[0].Effects));
        Assert.Equal("Player Resource: PlayerID=2, ResName=Gold, Op=<, Value=1000|Player Resource: PlayerID=2, ResName=Wood, Op=>=, Value=1500", Texts(wood[1].Conditions));
        Assert.Equal("Grant Resources: PlayerID=2, ResName=Wood, Amount=-1000|Grant Resources: PlayerID=2, ResName=Gold, Amount=350", Texts(wood[1].Effects));
    }

    [Theory]
    [InlineData(false, "Nugget_Npc_Hippikon,Nugget_Npc_GuardWolf,Nugget_Npc_BanditArcher,Nugget_Npc_BadariSlinger", "2500")]
    [InlineData(true, "Nugget_Npc_RaiderChief", "1200")]
    public void Guardians_RaiderChiefOnLegendaryElseWildlifeAndBandits(bool legendary, string guardians, string firstHitpoints)
    {
        // bool's ToString gives "True" or "False".
        var map = NewMap("IsLEGENDARY=" + legendary);
        map.Main();

        var effects = Effects(map, "0");
        Assert.Equal(guardians, string.Join(",", effects.Select(e => e.Params["ProtoUnit"]).Distinct()));
        Assert.Equal(firstHitpoints, effects.First(e => e.Params["Field"] == "0").Params["Delta"]);
    }

    [Theory]
    [InlineData("lighting=Noon", "", "info: SetMapLighting: NonRandom: LightSet:[Noon]|lighting set: Noon")]
    [InlineData("IsREPEAT=true", "Minoan Crete", "info: SetMapLighting: Random: LightSet:[MinoanMorning]|lighting set: MinoanMorning")]
    [InlineData("IsREPEAT=true", "Aegean", "info: SetMapLighting: Random: LightSet:[Morning]|lighting set: Morning")]
    [InlineData("IsELITE=false", "", "")]
    [InlineData("UseDayNigthCycle=true", "", "info: SetDayNigthCycle: StartingTod:[1]|lighting set: Morning")]
    public void Lighting_FromTheVariableRandomOnRepeatOrADayNightCycle(string variable, string region, string expected)
    {
        var map = NewMap(variable);
        map.region = region;
        // RandInt now always returns its minimum, so the Random rows always pick the same set.
        map.Random = new LowestRandom();
        map.Main();

        // An empty expectation means the default map records no lighting line at all.
        Assert.Equal(expected, string.Join("|", Lines(map).Where(l => l.Contains("Lighting") || l.StartsWith("lighting") || l.Contains("DayNigth"))));
    }

    [Fact]
    public void DayNightCycle_FadesIntoMorningNoonAndEvening()
    {
        var map = NewMap("UseDayNigthCycle=true");
        map.Main();

        var cycle = Triggers(map).Where(t => t.Effects.Any(e => e.Name == "Set Lighting")).ToList();
        Assert.Equal("Set Lighting: SetName=Morning, FadeTime=120|Set Lighting: SetName=Noon, FadeTime=110|Set Lighting: SetName=Evening, FadeTime=120",
            Texts(cycle.SelectMany(t => t.Effects)));
        // Traced through UtilsCT_AddLightingFade: Morning starts at 0, so it has no Timer (hence
        // the leading "|") and fades 120, making dawn 120. Noon starts at 120 and fades 110, so
        // midDay is 230. Evening starts at 230 and fades 120, so evening is 350.
        Assert.Equal("|Timer: Seconds=120|Timer: Seconds=230", string.Join("|", cycle.Select(t => Texts(t.Conditions))));
    }

    [Fact]
    public void TriggerEffectLibrary_AddsEachEffectWithItsParametersToTheTrigger()
    {
        var map = new RMScript();
        // AddTriggerEffect attaches to the newest Trigger in Received, so one has to exist first.
        // Main is never called, so there are no players or variables.
        map.CreateTrigger("library", true, true);
        map.TriggerEffect_QuestVarSet("GOLD", 5);
        map.TriggerEffect_ArmyMove(1, 2, "10,0,20", "True", 7);
        map.TriggerEffect_Diplomacy(1, "Enemy", 2);
        map.TriggerEffect_PlayerDestroyAllUnits(3);
        map.TriggerEffect_PlayerDestroyAllBuildings(3);
        map.TriggerEffect_ModifyProtounit(2, "Gr_Bldg_Fortress", ModifyProtoUnitFields.Hitpoints, 100f);

        // SrcArmy joins the army's player and id. The four-argument ModifyProtounit writes
        // Relativity=Absolute, where the DPS helpers pass "Percent".
        Assert.Equal(new[]
        {
            "Quest Var Set: QVName=GOLD, Value=5",
            "Army Move: SrcArmy=1,2, DstPoint=10,0,20, AttackMove=True, EventID=7",
            "Diplomacy: Player1=1, Status=Enemy, Player2=2",
            "Player Destroy All Units: Player=3",
            "Player Destroy All Buildings: Player=3",
            "Modify ProtoUnit: PlayerID=2, ProtoUnit=Gr_Bldg_Fortress, Field=0, Delta=100, Relativity=Absolute"
        }, FindTrigger(map, "library").Effects.Select(e => e.ToString()));
    }
}
