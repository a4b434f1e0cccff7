using System;
using System.Collections.Generic;

/// <summary>
/// Selmevo's core C# functions API
/// Selmevo allows for custom APIs to be added and used
/// </summary>
public partial class RMScript : RandomMap
{
    #region AI Triggers
    public void TriggerEffect_AICreateDefendPlan(
        int armyPlayerID, int armyID,
        string strPlanName,
        string strPos,
        float engageRange,
        int evaluationFrequency, // Cannot be a string. One of the few parameters that must be a number, in seconds.
        float gatherDist)
    {
        // Parameters are set right after AddTriggerEffect because they belong to the effect just
        // added, so keep that order in every wrapper.
        AddTriggerEffect("AI Create Defend Plan");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("PlanName", strPlanName, false);
        SetTriggerEffectParam("Area", strPos, false);
        SetTriggerEffectParamFloat("EngageRange", engageRange, false);
        // This is written as an integer parameter, unlike the string-valued ones.
        SetTriggerEffectParamInt("EvaluationFrequency", evaluationFrequency, false);
        SetTriggerEffectParamFloat("GatherDistance", gatherDist, false);
    }
    #endregion AI Triggers

    #region Quest Triggers
    /// <summary>
    /// Creates a new section in the console echoing the value of the quest variable.
    /// All editor variable names must be capitalized and unique because they are programmatically evaluated.
    /// </summary>
    /// <param name="strQuestVar">This can be found in the Map Explorer</param>
    public void TriggerEffect_QuestVarEcho(
        string strQuestVar
        )
    {
        AddTriggerEffect("Quest Var Echo");
        SetTriggerEffectParam("QVName", strQuestVar, false);
    }

    /// <summary>
    /// All editor variable names must be capitalized and unique because they are programmatically evaluated.
    /// </summary>
    /// <param name="strQuestVar">This can be found in the Map Explorer</param>
    /// <param name="strOp"></param>
    /// <param name="val"></param>
    public void TriggerEffect_QuestVarModify(
    string strQuestVar,
    string strOp,
    int val)
    {
        AddTriggerEffect("Quest Var Modify");
        SetTriggerEffectParam("QVName", strQuestVar, false);
        SetTriggerEffectParam("Oper", strOp, false);
        SetTriggerEffectParamInt("Value", val, false);
    }
    /// <summary>
    /// All editor variable names must be capitalized and unique because they are programmatically evaluated.
    /// </summary>
    /// <param name="strQuestVar"></param>
    /// <param name="val"></param>
    public void TriggerEffect_QuestVarSet(
    string strQuestVar,
    int val)
    {
        AddTriggerEffect("Quest Var Set");
        SetTriggerEffectParam("QVName", strQuestVar, false);
        SetTriggerEffectParamInt("Value", val, false);
    }
    /// <summary>
    /// This always comes up as 1
    /// </summary>
    /// <param name="questID"></param>
    /// <param name="strObjectiveName"></param>
    public void TriggerEffect_QuestObjectiveFail(
    int questID,
    string strObjectiveName)
    {
        AddTriggerEffect("Quest Objective : Fail");
        SetTriggerEffectParamInt("QuestID", questID, false);
        SetTriggerEffectParam("ObjectiveName", strObjectiveName, false);
    }
    /// <summary>
    /// This always comes up as 1
    /// </summary>
    /// <param name="questID"></param>
    /// <param name="strObjectiveName"></param>
    public void TriggerEffect_QuestObjectiveComplete(
    int questID,
    string strObjectiveName)
    {
        AddTriggerEffect("Quest Objective : Complete");
        SetTriggerEffectParamInt("QuestID", questID, false);
        SetTriggerEffectParam("ObjectiveName", strObjectiveName, false);
    }
    #endregion Quest Triggers

    #region Unit/Protounit Triggers
    public void TriggerEffect_ForbidAndDisableUnit(
        int playerID,
        string strUnit)
    {
        AddTriggerEffect("Forbid and Disable Unit");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ProtoUnit", strUnit, false);
    }

    public void TriggerEffect_ModifyUnit()
    {
        // Not used due to lack of usefulness and no fields, likely all invalid in current version
    }

    public void TriggerEffect_ModifyProtounit(
    int playerID,
    string strUnit,
    ModifyProtoUnitFields field,
    float delta)
    {
        // When no relativity is given, the delta is applied as "Absolute".
        TriggerEffect_ModifyProtounit(playerID, strUnit, field, delta, "Absolute");
    }
    public void TriggerEffect_ModifyProtounit(
    int playerID,
    string strUnit,
    ModifyProtoUnitFields field,
    float delta,
    string strRelativity)
    {
        AddTriggerEffect("Modify ProtoUnit");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ProtoUnit", strUnit, false);
        // The enum's numeric value is what gets written. Renumbering or reordering
        // ModifyProtoUnitFields changes which field the game modifies.
        SetTriggerEffectParamInt("Field", (int)field, false);
        SetTriggerEffectParamFloat("Delta", delta, false);
        SetTriggerEffectParam("Relativity", strRelativity, false);
    }

    public void TriggerEffect_UnforbidAndEnableUnit(
    int playerID,
    string strUnit)
    {
        AddTriggerEffect("Unforbid and Enable Unit");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ProtoUnit", strUnit, false);
    }
    #endregion Unit/Protounit Triggers

    #region Player Triggers
    public void TriggerEffect_SetPlayerDefeated(int playerID)
    {
        AddTriggerEffect("Set Player Defeated");
        SetTriggerEffectParamInt("Player", playerID, false);
    }

    public void TriggerEffect_PlayerDestroyAllUnits(int playerID)
    {
        AddTriggerEffect("Player Destroy All Units");
        SetTriggerEffectParamInt("Player", playerID, false);
    }

    public void TriggerEffect_PlayerDestroyAllBuildings(int playerID)
    {
        AddTriggerEffect("Player Destroy All Buildings");
        SetTriggerEffectParamInt("Player", playerID, false);
    }
    #endregion Player Triggers

    #region UI Manipulation/Effect Triggers
    public void TriggerEffect_FlareMinimap(
    int playerID,
    float duration,
    string strPos,
    string strFlashBool)
    {
        AddTriggerEffect("Flare Minimap");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParamFloat("Duration", duration, false);
        SetTriggerEffectParam("Position", strPos, false);
        // The flag is passed as text rather than a bool, so pass the words True or False.
        SetTriggerEffectParam("Flash", strFlashBool, false);
    }

    public void TriggerEffect_FlashUI(
        string strName,
        int flashLimit,
        float colorR, float colorG, float colorB)
    {
        AddTriggerEffect("Flash UI");
        SetTriggerEffectParam("Name", strName, false);
        SetTriggerEffectParamInt("FlashLimit", flashLimit, false);
        SetTriggerEffectParamFloat("ColorR", colorR, false);
        SetTriggerEffectParamFloat("ColorG", colorG, false);
        SetTriggerEffectParamFloat("ColorB", colorB, false);
    }

    public void TriggerEffect_CounterAddTimer(string strName, int startTime, int endTime, string strMsg, int eventID)
    {
        AddTriggerEffect("Counter:Add Timer");
        SetTriggerEffectParam("Name", strName, false);
        SetTriggerEffectParamInt("Start", startTime, false);
        SetTriggerEffectParamInt("Stop", endTime, false);
        SetTriggerEffectParam("Msg", strMsg, false);
        SetTriggerEffectParamInt("Event", eventID, false);
    }
    #endregion UI Manipulation/Effect Triggers

    #region Env
    public void TriggerEffect_SetLighting(string setName, float fadeTime)
    {
        AddTriggerEffect("Set Lighting");
        SetTriggerEffectParam("SetName", setName, false);
        SetTriggerEffectParamFloat("FadeTime", fadeTime, false);
    }
    #endregion Env

    #region Army triggers
    /// <summary>
    /// Army builds a building at a position.
    /// </summary>
    /// <param name="armyPlayerID"></param>
    /// <param name="armyID"></param>
    /// <param name="strUnit"></param>
    /// <param name="strPos"></param>
    public void TriggerEffect_ArmyBuildBuilding(
    int armyPlayerID,
    int armyID,
    string strUnit,
    string strPos)
    {
        AddTriggerEffect("Army Build Building");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("ProtoUnit", strUnit, false);
        SetTriggerEffectParam("DstPoint", strPos, false);
    }
    public void TriggerEffect_ArmyFlash(int armyPlayerID, int armyID, float duration)
    {
        AddTriggerEffect("Army Flash");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParamFloat("Duration", duration, false);
    }
    /// <param name="armyPlayerID"></param>
    /// <param name="armyID"></param>
    /// <param name="playerIDConvert">Will convert to player of this ID</param>
    public void TriggerEffect_ArmyConvert(int armyPlayerID, int armyID, int playerIDConvert)
    {
        AddTriggerEffect("Army Convert");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParamInt("PlayerID", playerIDConvert, false);
    }
    public void TriggerEffect_ArmyMove(
        int armyPlayerID, int armyID,
        string strDestPos,
        string strBoolAttackMove)
    {
        AddTriggerEffect("Army Move");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("DstPoint", strDestPos, false);
        SetTriggerEffectParam("AttackMove", strBoolAttackMove, false); // True or False
    }
    public void TriggerEffect_ArmyMove(
    int armyPlayerID, int armyID,
    string strDestPos,
    string strBoolAttackMove,
    int eventID)
    {
        AddTriggerEffect("Army Move");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("DstPoint", strDestPos, false);
        SetTriggerEffectParam("AttackMove", strBoolAttackMove, false); // True or False
        SetTriggerEffectParamInt("EventID", eventID, false);
    }

    public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, string strBoolClear)
    {
        // When no heading is given, the army deploys with heading 0.
        TriggerEffect_ArmyDeploy(armyPlayerID, armyID, strUnit, strPos, count, 0, strBoolClear);
    }
    public void TriggerEffect_ArmyDeploy(int armyPlayerID, int armyID, string strUnit, string strPos, int count, int heading, string strBoolClear)
    {
        AddTriggerEffect("Army Deploy");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("ProtoName", strUnit, false);
        SetTriggerEffectParam("Location", strPos, false);
        SetTriggerEffectParamInt("Count", count, false);
        SetTriggerEffectParamInt("Heading", heading, false);
        SetTriggerEffectParam("Clear", strBoolClear, false); // True or False
    }
    /// <param name="armyPlayerID"></param>
    /// <param name="armyID"></param>
    /// <param name="stanceStr"></param>
    public void TriggerEffect_ArmySetStance(int armyPlayerID, int armyID, string stanceStr)
    {
        AddTriggerEffect("Army Set Stance");
        SetTriggerEffectParamArmy("SrcArmy", armyPlayerID, armyID, false);
        SetTriggerEffectParam("Stance", stanceStr, false);
    }
    #endregion Army triggers

    #region Diplomacy triggers
    public void TriggerEffect_Diplomacy(int player1ID, string strStatus, int player2ID)
    {
        AddTriggerEffect("Diplomacy");
        SetTriggerEffectParamInt("Player1", player1ID, false);
        SetTriggerEffectParam("Status", strStatus, false); // Enemy, Neutral or Ally
        SetTriggerEffectParamInt("Player2", player2ID, false);
    }
    public void TriggerEffect_DiplomacyOneWay(int player1ID, string strStatus, int player2ID)
    {
        AddTriggerEffect("Diplomacy One Way");
        SetTriggerEffectParamInt("Player1", player1ID, false);
        SetTriggerEffectParam("Status", strStatus, false); // Enemy, Neutral or Ally
        SetTriggerEffectParamInt("Player2", player2ID, false);
    }
    #endregion Diplomacy triggers

    #region Econ
    /// <param name="playerID"></param>
    /// <param name="strResource">Food, Wood, Stone, Gold, XP, Savings, Influence, TributeInflow, TributeOutflow & CurrentAge</param>
    /// <param name="amount"></param>
    public void TriggerEffect_GrantResources(int playerID, string strResource, int amount)
    {
        AddTriggerEffect("Grant Resources");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ResName", strResource, false); // Food (F), Wood (W), Stone (S), Gold (G), XP (P)
        SetTriggerEffectParamInt("Amount", amount, false);
    }
    #endregion Econ

    #region Revealer/LOS
    public void TriggerEffect_RevealerCreate(int playerID, string strRevealerName, string strPos, float distLOS, string strBoolBlackmapOnly)
    {
        AddTriggerEffect("Revealer : Create");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("RevealerName", strRevealerName, false);
        SetTriggerEffectParam("RevealerLoc", strPos, false);
        SetTriggerEffectParamFloat("RevealerLOS", distLOS, false);
        // Passed as text, like the other boolean flags in these wrappers.
        SetTriggerEffectParam("BlackmapOnly", strBoolBlackmapOnly, false);
    }

    public void TriggerEffect_RevealerSetActiveState(string strRevealerName, string strBool)
    {
        AddTriggerEffect("Revealer : Set Active State");
        SetTriggerEffectParam("RevealerName", strRevealerName, false);
        SetTriggerEffectParam("ActiveState", strBool, false); // True or False
    }
    #endregion Revealer/LOS

    #region Other triggers
    public void TriggerEffect_AIFunc(int playerID, string strFuncName, int parameter)
    { // For some damn reason prophet abilities takes a parameter (and probably much more options)
        AddTriggerEffect("AI Func");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("FnName", strFuncName, false);
        SetTriggerEffectParamInt("Parameter", parameter, false);
    }

    public void TriggerEffect_UnitCreateMulti(int playerID, string strUnit, string strPos, int count, int heading)
    {
        AddTriggerEffect("Unit Create Multi");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ProtoName", strUnit, false);
        SetTriggerEffectParam("Location", strPos, false);
        SetTriggerEffectParamInt("Count", count, false);
        SetTriggerEffectParamInt("Heading", heading, false);
    }
    public void TriggerEffect_UnitCreate(int playerID, string strUnit, string strPos)
    {
        AddTriggerEffect("Unit Create");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParam("ProtoName", strUnit, false);
        SetTriggerEffectParam("Location", strPos, false);
    }

    public void TriggerEffect_SetTechStatus(int playerID, int techID, int statusToSet)
    {
        AddTriggerEffect("Set Tech Status");
        SetTriggerEffectParamInt("PlayerID", playerID, false);
        SetTriggerEffectParamInt("TechID", techID, false);
        SetTriggerEffectParamInt("Status", statusToSet, false);
    }

    public void TriggerEffect_FireEvent(int triggerID)
    {
        AddTriggerEffect("Fire Event");
        SetTriggerEffectParamInt("EventID", triggerID, false);
    }

    public void TriggerEffect_RenderFogBlackMap(string boolShowFog, string boolShowBlackMap)
    {
        AddTriggerEffect("Render Fog/Black Map");
        // Both flags are text values of True or False, not C# bools.
        SetTriggerEffectParam("Fog", boolShowFog, false);
        SetTriggerEffectParam("Black", boolShowBlackMap, false);
    }

    public void TriggerEffect_PlaySoundSet(string strSetName)
    {
        AddTriggerEffect("Play SoundSet");
        SetTriggerEffectParam("SetName", strSetName, false);
    }

    public void TriggerEffect_AttachEffect(int unitID, string filename)
    {
        AddTriggerEffect("Attach Effect");
        // The source is set by unit id, not by army or protounit name.
        SetTriggerEffectParamUnit("SrcObject", unitID, false);
        SetTriggerEffectParam("Filename", filename, false);
    }
    #endregion Other triggers

    #region CommonMapUtilities
    /// <summary>
    /// This will call all the commonly called methods to set up the AI.
    /// </summary>
    /// <param name="bIsRepeat"></param>
    /// <param name="bIsElite"></param>
    /// <param name="bIsLegendary"></param>
    private void CommonMapSetup(bool bIsRepeat, bool bIsElite, bool bIsLegendary)
    {
        // Set map lighting
        if (VariableGet("UseDayNigthCycle", false))
        {
            // The variable is read under this exact spelling, so the key in the map settings must
            // match it letter for letter.
            SetDayNightCycle(bIsRepeat);
        }
        else
        {
            SetMapLighting(bIsRepeat);
        }


        // Setup AI Enemy
        string strEnemyTeamId = VariableGet("EnemyTeamID", String.Empty);

        // Any exception in this block lands in the catch, including one thrown by SetupAiEnemy.
        // Teams set up before the failing entry keep their setup, and team index 1 is then set up
        // as well.
        try
        {
            // A missing or empty EnemyTeamID goes straight to the fallback team.
            if (!string.IsNullOrEmpty(strEnemyTeamId))
            {
                string[] idArr = strEnemyTeamId.Split(',');

                if (idArr.Length > 0)
                {
                    foreach (string strNum in idArr)
                    {
                        // EnemyTeamID is a comma-separated list of one-based team numbers, and 1
                        // is subtracted to get the team index GetPlayerTeam returns. For example,
                        // "1,3" sets up teams 0 and 2. Spaces around a number still parse, but an
                        // empty or non-numeric entry throws a FormatException.
                        int enemyTeamId = Convert.ToInt32(strNum) - 1;
                        SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, enemyTeamId);
                    }
                }
                else
                {
                    throw new Exception("Invalid EnemyTeamID");
                }
            } else
            {
                throw new Exception("Invalid EnemyTeamID");
            }

        }
        catch (Exception)
        {
            Info("There wasn't a vaild EnemyTeamID");
            // This is already a zero-based team index, the same team an EnemyTeamID of "2" would
            // select.
            SetupAiEnemy(bIsRepeat, bIsElite, bIsLegendary, 1);
        }

        // We will now modify the guardians based on repeat levels
        ModifyGuardians(bIsLegendary);        
    }

    /// <summary>
    /// This will control the enemy we are setting up for.
    /// </summary>
    /// <param name="bIsRepeat"></param>
    /// <param name="bIsElite"></param>
    /// <param name="bIsLegendary"></param>
    /// <param name="teamId"></param>
    private void SetupAiEnemy(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int teamId)
    {
        // DPS handlers run before the market manager, and boosts are added only for repeat
        // matches.
        AddDPSHandlers(bIsRepeat, bIsElite, bIsLegendary, teamId);
        AddMarketManager(bIsRepeat, bIsLegendary, teamId);

        // If we aren't playing on normal, lets add some more buffs to AI Enemy as well since they will be there buff booster
        if (bIsRepeat)
        {
            AddSpecialEnemyBoosts(bIsElite, bIsLegendary, teamId);
        }
    }

    /// <summary>
    /// If guardians were specified to use units we will modify how tough they are.
    /// </summary>
    /// <param name="bIsLegendary"></param>
    private void ModifyGuardians(bool bIsLegendary)
    {
        // Legendary changes only the raider chief. Every other difficulty changes the wildlife and
        // bandit guardians instead. All of these belong to player 0.
        if (bIsLegendary)
        {
            // Modify Bandits
            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_RaiderChief", 1200f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_RaiderChief", 2f, 1f, 1f, 1f);
        } else
        {
            // Modify Wildlife
            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_Hippikon", 2500f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_Hippikon", 2f, 2f, 2f, 1f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_GuardWolf", 800f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_GuardWolf", 2f, 2f, 2f, 1f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BanditArcher", 800f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BanditArcher", 2f, 2f, 2f, 1f);

            UtilsCT_ModifyUnitHealth(0, "Nugget_Npc_BadariSlinger", 800f);
            UtilsCT_ModifyUnitMeleeDPS(0, "Nugget_Npc_BadariSlinger", 2f, 2f, 2f, 1f);

        }
    }

    private void SetMapLighting(bool bIsRepeat)
    {
        string lightSet = VariableGet("lighting", ""); 
        // With no lighting variable and no repeat, SetLightingSet is never called, so the map
        // keeps its default lighting.
        if (string.IsNullOrEmpty(lightSet)) // lighting isn't specified, random map
        {
            if (bIsRepeat)
            {
                switch (RandInt(1, 4)) // random map randomizes lighting
                {
                    case 1: // Morning
                        // The region name is compared ignoring case. "Minoan Crete" gets its own
                        // morning set, and every other region uses "Morning".
                        lightSet = String.Compare(region, "Minoan Crete", StringComparison.OrdinalIgnoreCase) == 0 ? "MinoanMorning" : "Morning";
                        break;
                    case 2: // Noon
                        lightSet = "Noon";
                        break;
                    case 3: // Afternoon
                        lightSet = "Afternoon";
                        break;
                    case 4: // Evening
                        lightSet = "Evening";
                        break;
                    default:
                        lightSet = "INVALID";
                        break;
                }

                // The chosen set is logged before it is applied, so the log shows what was
                // requested even if the set name is not accepted.
                Info("SetMapLighting: Random: LightSet:[" + lightSet + "]");
                SetLightingSet(lightSet);
            }
        } else
        {
            Info("SetMapLighting: NonRandom: LightSet:[" + lightSet + "]");
            SetLightingSet(lightSet);
        }
    }

    /// <summary>
    /// Our day/night cycle setup. On a scale of 120 to 350.
    /// 120: Dawn
    /// 230: Mid-Day
    /// 350: Evening
    /// </summary>
    /// <param name="bIsRepeat"></param>
    private void SetDayNightCycle(bool bIsRepeat)
    {
        // A non-repeat match always starts at time-of-day 1, while repeat picks a random start.
        int startingTOD = bIsRepeat ? RandInt(1, 4) : 1;
        Info("SetDayNigthCycle: StartingTod:[" + startingTOD + "]");
        UtilsCT_StartDayNightCycle(startingTOD, 120f, 230f, 350f);
    }

    /// <summary>
    /// Our add market modification. This is just to keep everything consistent.
    /// </summary>
    /// <param name="bIsRepeat"></param>
    /// <param name="bIsLegendary"></param>
    /// <param name="nTeam"></param>
    private void AddMarketManager(bool bIsRepeat, bool bIsLegendary, int nTeam)
    {

        // Only the last argument changes with difficulty: 800 for legendary, 500 for repeat and
        // 350 for normal. Legendary is checked first, so it wins when repeat is also set.
        if (bIsLegendary)
        {
            UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 800);
        }
        else if (bIsRepeat)
        {
            UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 500);
        }
        else
        {
            UtilsEC_AddMarketManager(nTeam, 1500, 1000, -1000, 350);
        }
    }

    /// <summary>
    /// Our DPS handlers that vary how hard the map is when lower units are available
    /// </summary>
    /// <param name="bIsRepeat"></param>
    /// <param name="bIsElite"></param>
    /// <param name="bIsLegendary"></param>
    /// <param name="nTeam"></param>
    private void AddDPSHandlers(bool bIsRepeat, bool bIsElite, bool bIsLegendary, int nTeam)
    {
        // Starts at 1, so player 0 is never set up as an AI enemy. Only non-human players on the
        // requested team are changed.
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) == nTeam && !IsPlayerHuman(i))
            {
                Info("SetEnemyDPSHandlers: player:[" + i + "] team: ["+ nTeam +"]");

                List<string> lstAiMeleeMilitary = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Melee);
                List<string> lstAiRangeMilitary = UtilsCH_GetMilitaryByAttackType(i, UnitAttackInfo.Ranged);

                // The DPS reduction is made once for this AI; the toggles are set once per human
                // player, each on that human's pop.
                bool bDPSReduced = false;
                for (int j = 0; j < cNumberPlayers; j++)
                {
                    if (IsPlayerHuman(j))
                    {
                        // Legendary is tested before repeat, so a match flagged as both gets only
                        // the legendary values.
                        if (bIsLegendary)
                        {
                            // Slightly nerf our units if it's legendary, just so it's not too hard to get a Gold Medal
                            if (!bDPSReduced)
                            {
                                UtilsCT_ModifyUnitDPS(i, lstAiMeleeMilitary, -0.20f, -0.20f, -0.20f, -0.20f, true);
                                UtilsCT_ModifyUnitDPS(i, lstAiRangeMilitary, -0.20f, -0.20f, -0.20f, -0.20f, false);
                            }
                            // Age 2
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 30, true);  // Ax Pop 30
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 40, true);  // Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 50, true);  // Ax Pop 50
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiMeleeMilitary, i, j, 80, true);  // Ax Pop 80
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiMeleeMilitary, i, j, 120, true); // Ax Pop 120
                            // Age 3
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiMeleeMilitary, i, j, 160, true); // Ax Pop 160
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiMeleeMilitary, i, j, 180, true); // Ax Pop 180
                            // Range Only Stuff (Uneeded for Legendary)
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 30, false); // Ax Pop 30
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 40, false); // Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 50, false); // Ax Pop 50
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiRangeMilitary, i, j, 80, false); // Ax Pop 80
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiRangeMilitary, i, j, 120, false);// Ax Pop 120
                            // Age 3 Range Stuff
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiRangeMilitary, i, j, 160, false);// Ax Pop 160
                            UtilsCT_SetDPSPopCheckToggle(0.2f, lstAiRangeMilitary, i, j, 180, false);// Ax Pop 180
                        }
                        else if (bIsRepeat)
                        {
                            // Repeat reduces AI unit DPS by 0.20. Elite raises that to 0.50, which
                            // is larger than the 0.30 used on normal.
                            float dpsChange = -0.20f;
                            if (bIsElite)
                            {
                                dpsChange = -0.50f;
                            }

                            if (!bDPSReduced)
                            {
                                UtilsCT_ModifyUnitDPS(i, lstAiMeleeMilitary, dpsChange, dpsChange, dpsChange, dpsChange, true);
                                UtilsCT_ModifyUnitDPS(i, lstAiRangeMilitary, dpsChange, dpsChange, dpsChange, dpsChange, false);
                            }
                            // Age 1 Melee
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 30, true);  // Ax Pop 30
                            // Age 1 Range
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 30, false); // Ax Pop 30

                            // Age 2 Melee
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiMeleeMilitary, i, j, 40, true); // Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiMeleeMilitary, i, j, 50, true); // Ax Pop 50
                            // Age 2 Range
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiRangeMilitary, i, j, 40, false);// Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiRangeMilitary, i, j, 50, false);// Ax Pop 50

                            // Age 3 Melee
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 80, true);  // Ax Pop 80
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 120, true); // Ax Pop 120
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 160, true); // Ax Pop 160
                            // Age 3 Range
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 80, false); // Ax Pop 80
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 120, false);// Ax Pop 120
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 160, false);// Ax Pop 160
                        }
                        else
                        {
                            if (!bDPSReduced)
                            {
                                UtilsCT_ModifyUnitDPS(i, lstAiMeleeMilitary, -0.30f, -0.30f, -0.30f, -0.30f, true);
                                UtilsCT_ModifyUnitDPS(i, lstAiRangeMilitary, -0.30f, -0.30f, -0.30f, -0.30f, false);
                            }
                            // Age 2 Melee Nerf
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 40, true);  // Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiMeleeMilitary, i, j, 50, true); // Ax Pop 50
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiMeleeMilitary, i, j, 60, true); // Ax Pop 60
                            // Age 3 Melee Nerf
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiMeleeMilitary, i, j, 70, true);  // Ax Pop 70

                            // Age 2 Range Nerf
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 40, false); // Ax Pop 40
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiRangeMilitary, i, j, 50, false);// Ax Pop 50
                            UtilsCT_SetDPSPopCheckToggle(0.05f, lstAiRangeMilitary, i, j, 60, false);// Ax Pop 60
                            // Age 3 Range Nerf
                            UtilsCT_SetDPSPopCheckToggle(0.1f, lstAiRangeMilitary, i, j, 70, false);  // Ax Pop 70
                        }
                        bDPSReduced = true;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Modifies the AI Enemy fortress and guard towers so that they will have higher health and dps.
    /// It will also boost the age of the enemy AI, if the level isn't normal. It will also consider folks that are on 'Elite' and 'Legendary'
    /// </summary>
    /// <param name="bIsElite"></param>
    /// <param name="bIsLegendary"></param>
    /// <param name="nTeam"></param>
    private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam)
    {
        // This overload always passes true, so callers using it always get the age upgrades.
        AddSpecialEnemyBoosts(bIsElite, bIsLegendary, nTeam, true);
    }

    /// <summary>
    /// Adds special boost for enemies. If we will use settings to not use the technology upgrades then set upgradeTech to false
    /// </summary>
    /// <param name="bIsElite"></param>
    /// <param name="bIsLegendary"></param>
    /// <param name="nTeam"></param>
    /// <param name="upgradeTech"></param>
    private void AddSpecialEnemyBoosts(bool bIsElite, bool bIsLegendary, int nTeam, bool upgradeTech)
    {
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) == nTeam && !IsPlayerHuman(i))
            {
                // Every repeat difficulty gets the 15000 fortress health. Only legendary adds the
                // fortress and guard tower changes below.
                UtilsCT_ModifyUnitHealth(i, UtilsCH_GetFortress(i), 15000);

                if (bIsLegendary)
                {
                    UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetFortress(i), 0f, 0.5f, 0.5f, 0.5f);
                }

                if (bIsLegendary)
                {
                    UtilsCT_ModifyUnitHealth(i, UtilsCH_GetGuardtower(i), 5000);
                    UtilsCT_ModifyUnitRangedDPS(i, UtilsCH_GetGuardtower(i), 0f, 0.5f, 0.5f, 0.5f);
                }

                // Walls and towers if specified
                if (VariableGet("SetWallsAndTowersToAgeS", false))
                {
                    SetWallsAndTowersToAgeS(i);
                } 
                else if (bIsElite || bIsLegendary)
                {
                    // The player id in the name gives each AI player its own trigger. The tech
                    // effects that follow are added to this trigger.
                    CreateTrigger("p" + i + "setWallsAndTowersToAge4", true, true);

                    // Ages 1 through 4 inclusive. Each age sets both the wall tech and the tower
                    // tech for that age to status 2.
                    for (int j = 1; j <= 4; j++)
                    {
                        // TechWAL 
                        TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechWAL, j), 2);
                        // TechTOW
                        TriggerEffect_SetTechStatus(i, UtilsCH_GetMiscTechByTypeAndAge(i, MiscTechType.TechTOW, j), 2);
                    }

                }

                if (upgradeTech)
                {

                    float age1Wait = 480f;
                    float age2Wait = 900f;
                    float age3Wait = 1200f;
                    float age4Wait = 1800f;

                    // Legendary halves every wait: 480 to 240, 900 to 450, 1200 to 600 and 1800 to
                    // 900.
                    if (bIsLegendary)
                    {
                        age1Wait = 240f;
                        age2Wait = 450f;
                        age3Wait = 600f;
                        age4Wait = 900f;
                    }
                    UtilsCH_UpgradeTech(i, new TechLevelSet(1), age1Wait, true);
                    UtilsCH_UpgradeTech(i, new TechLevelSet(2), age2Wait, true);
                    UtilsCH_UpgradeTech(i, new TechLevelSet(3), age3Wait, true);
                    UtilsCH_UpgradeTech(i, new TechLevelSet(4), age4Wait, true);
                }
            }
        }
    }

    private void SetWallsAndTowersToAgeS(int playerId)
    {
        // One trigger per player; the SetTechStatus effects below are added to it.
        CreateTrigger("p" + playerId + "setWallsAndTowersToAgeS", true, true);

        // TechWAL
        TriggerEffect_SetTechStatus(playerId, 53, 2);
        // TechWAL02 (FortifiedWall)
        TriggerEffect_SetTechStatus(playerId, 54, 2);
        // TechTOW
        TriggerEffect_SetTechStatus(playerId, 268, 2);

        // Fri uses its own wall and tower tech ids. Tech 302 is set in both branches.
        if (UtilsCH_IsCivMatching(playerId, B_CivList.Fri))
        {
            // TechWAL04Fri 
            TriggerEffect_SetTechStatus(playerId, 1502, 2);
            // TechWALOIDFri
            TriggerEffect_SetTechStatus(playerId, 1503, 2);
            // TechTOWOID
            TriggerEffect_SetTechStatus(playerId, 1504, 2);
            // TechTOW02Prt
            TriggerEffect_SetTechStatus(playerId, 302, 2);
        } else
        {
            // TechWAL04
            TriggerEffect_SetTechStatus(playerId, 57, 2);
            // TechWALOID
            TriggerEffect_SetTechStatus(playerId, 58, 2);
            // TechTOWOID
            TriggerEffect_SetTechStatus(playerId, 59, 2);
            // TechTOW02
            TriggerEffect_SetTechStatus(playerId, 302, 2);
        }
    }

    private void ForcePlayerAgeUp(int playerId, int age, bool upgradeTech)
    {
        // Do not repeat. Do not quest.
        if (upgradeTech)
        {
            UtilsCH_UpgradeTech(playerId, new TechLevelSet(age), 0);
        }


        // No need to age up p-users since they already do it
        if (age < 1)
        {
            return;
        }

        // The name carries both age and player id, so separate calls for different players or ages
        // create distinct triggers.
        CreateTrigger("UtilsSelmevo_Force_Age_" + age + "_P" + playerId, true, true, false, 4, false, false);

        // Age techs are set from age 2 up to the requested age inclusive. A request for age 4 sets
        // the techs for ages 2, 3 and 4.
        for (int i = 2; i <= age; i++)
        {
            // The condition does not depend on i, so when it holds, the loop stops on the first
            // pass. Prt never gets age techs from here, and Fri is skipped only when the target
            // age is exactly 2.
            if (UtilsCH_IsCivMatching(playerId, B_CivList.Prt) || (age == 2 && UtilsCH_IsCivMatching(playerId, B_CivList.Fri)))
            {
                break;
            }

            TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, i), 2);
        }




    }
    #endregion CommonMapUtilities
}
