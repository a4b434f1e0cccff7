/*
 * Loads a scenario file named in a map variable and places the main player, plus a human co-op
 * partner if there is one, each with starting villagers. It then creates per-player triggers. Main
 * runs the steps in a fixed order: civ unit swaps come before the scenario loads, players are
 * placed after UtilsGT_Init, and PostInitSetup runs last. PostInitSetup logs the settings, applies
 * the common setup, and builds the age-building and age-tech triggers. The fields hold values read
 * in Main so that PostInitSetup and its helpers can reuse them.
 */
using System;

public partial class RMScript : RandomMap
{
    private bool _bIsRepeat;
    private bool _bIsElite;
    private bool _bIsLegendary;
    private bool _isMapCoop;
    private int _mainPlayerId;
    private int _coopPlayerId;

    public override void Main()
    {
        UtilsGT_PreInit();

        SetStatusText("", 0.01f);

        // Each difficulty flag falls back to false when its variable is absent.
        _bIsRepeat = VariableGet("IsREPEAT", false);
        _bIsElite = VariableGet("IsELITE", false);
        _bIsLegendary = VariableGet("IsLEGENDARY", false);

        string scenarioFile = VariableGet("scenarioFile", "");
        // A missing or empty scenario name ends Main early, after a final status message, so no
        // players, villagers or triggers are created.
        if (string.IsNullOrEmpty(scenarioFile))
        {
            SetStatusText("Failed to load. Invalid scenarioFile.", 1f);
            return;
        }


        PreInitSetup();
        GetTerrain("Roman Inland");
        InitializeFromScenario(scenarioFile);
        SetSkipBeautify(true);

        var questTargetsClass = new Class("questTargets");
        var nuggetsClass = new Class("nuggets");

        new ClassDistanceConstraint("quest target constraint", questTargetsClass, 30f);
        new ClassDistanceConstraint("avoidNuggets", nuggetsClass, 5f);

        PlaceExternalObjects(questTargetsClass, 0f);

        UtilsGT_Init();

        _mainPlayerId = VariableGet("MainPlayerID", -1);
        // -1 is the default returned when the variable is absent, and player 1 is used in its
        // place.
        if (_mainPlayerId == -1)
        {
            Info("No MainPlayerID specified, defaulting to 1");
            _mainPlayerId = 1;
        }

        _coopPlayerId = VariableGet("CoopPlayerID", -1);
        // Co-op needs both a CoopPlayerID and a human in that slot. For example, CoopPlayerID 3
        // held by an AI gives false, and the map is laid out as single-player.
        _isMapCoop = _coopPlayerId != -1 && IsPlayerHuman(_coopPlayerId);

        // Positions are map fractions, so the partner at 0.72, 0.68 sits just beside the main
        // player at 0.67, 0.73.
        PlacePlayer(_mainPlayerId, 0.67f, 0.73f);
        if (_isMapCoop)
        {
            PlacePlayer(_coopPlayerId, 0.72f, 0.68f);
        }

        // In co-op each player gets 10 villagers instead of the solo 15, so the pair starts with
        // 20 between them.
        if (_isMapCoop)
        {
            // Place some villagers near the player
            var startingVillagersLoc1 = new ObjectDef("starting villagers");
            startingVillagersLoc1.AddItem(UtilsCH_GetVillager(_mainPlayerId), 10, 3.5f);
            // A minimum and maximum distance of 0 put the group at the player's own location
            // instead of spreading it across a range.
            startingVillagersLoc1.SetMinDistance(0f);
            startingVillagersLoc1.SetMaxDistance(0f);
            startingVillagersLoc1.PlaceAtLoc(
                _mainPlayerId,
                PlayerLocXFraction(_mainPlayerId),
                PlayerLocZFraction(_mainPlayerId),
                1
            );

            var startingVillagersLoc2 = new ObjectDef("starting villagers2");
            startingVillagersLoc2.AddItem(UtilsCH_GetVillager(_coopPlayerId), 10, 3.5f);
            startingVillagersLoc2.SetMinDistance(0f);
            startingVillagersLoc2.SetMaxDistance(0f);
            startingVillagersLoc2.PlaceAtLoc(
                _coopPlayerId,
                PlayerLocXFraction(_coopPlayerId),
                PlayerLocZFraction(_coopPlayerId),
                1
            );
        }
        else
        {
            var startingVillagersLoc = new ObjectDef("starting villagers");
            startingVillagersLoc.AddItem(UtilsCH_GetVillager(_mainPlayerId), 15, 5.0f);
            startingVillagersLoc.SetMinDistance(0f);
            startingVillagersLoc.SetMaxDistance(0f);
            startingVillagersLoc.PlaceAtLoc(
                _mainPlayerId,
                PlayerLocXFraction(_mainPlayerId),
                PlayerLocZFraction(_mainPlayerId),
                1
            );
        }

        PostInitSetup();

        SetStatusText("Done.", 1f);
    }

    private void PreInitSetup()
    {
        // Only players 1 and 3 get civ-matched replacements, and these are also the only IDs that
        // SetUpAgeBuildings has building spots for.
        UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Civ_Villager", 1);
        UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_LookoutTower", 1);
        UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Civ_Villager", 3);
        UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_LookoutTower", 3);
    }

    private void PostInitSetup()
    {   
        if (_isMapCoop)
        {
            Info("MAP SETTINGS: " +
                "bIsREPEAT:[" + _bIsRepeat.ToString() + "], " +
                "bIsELITE:[" + _bIsElite.ToString() + "], " +
                "bIsLEGENDARY:[" + _bIsLegendary.ToString() + "], " + 
                "region:[" + region + "], " + 
                "MainPlayerID:[" + _mainPlayerId + "], " + 
                "CoopPlayerID:[" + _coopPlayerId + "]"
            );
        }
        else
        {
             Info("MAP SETTINGS: " +
                "bIsREPEAT:[" + _bIsRepeat.ToString() + "], " +
                "bIsELITE:[" + _bIsElite.ToString() + "], " +
                "bIsLEGENDARY:[" + _bIsLegendary.ToString() + "], " + 
                "region:[" + region + "], " + 
                "MainPlayerID:[" + _mainPlayerId + "]"
            );
        }

        CommonMapSetup(_bIsRepeat, _bIsElite, _bIsLegendary);
        SetUpAgeBuildings(_mainPlayerId);
        if (IsPlayerHuman(_coopPlayerId))
        {
            SetUpAgeBuildings(_coopPlayerId);
        }

        SetupHumanPlayer(_mainPlayerId);
        if (IsPlayerHuman(_coopPlayerId))
        {
            SetupHumanPlayer(_coopPlayerId);
        }
    }

    private void SetupHumanPlayer(int playerId)
    {
        // Force Age 3
        CreateTrigger("Force_Age_3_P"+playerId, true, true, false, 4, false, false);
        TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, 1), 2);
        TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, 2), 2);
        TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, 3), 2);
    }

    private void SetUpAgeBuildings(int PlayerID)
    {
        string civName = GetPlayerCiv(PlayerID);

        CreateTrigger("P" + PlayerID + "_SetUpAgeBuildings", true, true, false, 4, false, false);

        string location = "";
        string location2 = "";
        // The spots are hard-coded, and player 3's are player 1's with x and z swapped. Any other
        // ID leaves both location strings empty.
        if (PlayerID == 1)
        {
            location = GetTriggerLocationString(205f, 262f);
            location2 = GetTriggerLocationString(205f, 274f);
        }
        else if (PlayerID == 3)
        {
            location = GetTriggerLocationString(262f, 205f);
            location2 = GetTriggerLocationString(274f, 205f);
        }

        
        // The civ is matched by a case-sensitive substring. A civ containing "Eg" gets a temple at
        // each of the two spots, one containing "Ba" gets a single ziggurat at the first spot, and
        // any other civ gets nothing.
        if (civName.Contains("Eg"))
        {
            TriggerEffect_UnitCreate(PlayerID, "Eg_Bldg_Temple1", location);
            TriggerEffect_UnitCreate(PlayerID, "Eg_Bldg_Temple2", location2);
        }
        else if (civName.Contains("Ba"))
        {
            TriggerEffect_UnitCreate(PlayerID, "Ba_Bldg_Ziggurat", location);
        }
    }
}
