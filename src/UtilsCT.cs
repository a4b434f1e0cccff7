using System.Collections.Generic;

/// <summary>
/// The protounit fields that TriggerEffect_ModifyProtounit changes. The number is what the effect
/// writes: the four DPS values of the melee and of the ranged attack.
/// </summary>
public enum ModifyProtoUnitFields
{
    Hitpoints,
    MeleeDPS1,
    MeleeDPS2,
    MeleeDPS3,
    MeleeDPS4,
    RangedDPS1,
    RangedDPS2,
    RangedDPS3,
    RangedDPS4
}

/// <summary>
/// Combat and lighting helpers.
/// </summary>
public partial class RMScript : RandomMap
{
    public void UtilsCT_ModifyUnitHealth(int playerID, string strUnit, float hitpoints)
    {
        CreateTrigger("UtilsCT_ModifyUnitHealth_P" + playerID + "_" + strUnit, true, true);
        TriggerEffect_ModifyProtounit(playerID, strUnit, ModifyProtoUnitFields.Hitpoints, hitpoints);
    }

    /// <summary>
    /// Changes the four DPS values of the unit's melee attack by fractions (-0.2 is 20% less).
    /// </summary>
    public void UtilsCT_ModifyUnitMeleeDPS(int playerID, string strUnit, float dps1, float dps2, float dps3, float dps4)
    {
        CreateTrigger("UtilsCT_ModifyUnitMeleeDPS_P" + playerID + "_" + strUnit, true, true);
        UtilsCT_AddDPSEffects(playerID, strUnit, dps1, dps2, dps3, dps4, true);
    }

    /// <summary>
    /// Changes the four DPS values of the unit's ranged attack by fractions (-0.2 is 20% less).
    /// </summary>
    public void UtilsCT_ModifyUnitRangedDPS(int playerID, string strUnit, float dps1, float dps2, float dps3, float dps4)
    {
        CreateTrigger("UtilsCT_ModifyUnitRangedDPS_P" + playerID + "_" + strUnit, true, true);
        UtilsCT_AddDPSEffects(playerID, strUnit, dps1, dps2, dps3, dps4, false);
    }

    /// <summary>
    /// UtilsCT_ModifyUnitMeleeDPS or UtilsCT_ModifyUnitRangedDPS for each unit of the list.
    /// </summary>
    public void UtilsCT_ModifyUnitDPS(int playerID, List<string> lstUnits, float dps1, float dps2, float dps3, float dps4, bool isMelee)
    {
        foreach (string strUnit in lstUnits)
        {
            if (isMelee)
            {
                UtilsCT_ModifyUnitMeleeDPS(playerID, strUnit, dps1, dps2, dps3, dps4);
            }
            else
            {
                UtilsCT_ModifyUnitRangedDPS(playerID, strUnit, dps1, dps2, dps3, dps4);
            }
        }
    }

    /// <summary>
    /// Once the human player's population reaches pop, the AI player's units get their DPS of
    /// that attack changed by delta (a fraction).
    /// </summary>
    public void UtilsCT_SetDPSPopCheckToggle(float delta, List<string> lstUnits, int aiPlayerID, int humanPlayerID, int pop, bool isMelee)
    {
        CreateTrigger("UtilsCT_DPSPopCheck_P" + aiPlayerID + "_P" + humanPlayerID + "_Pop" + pop
            + (isMelee ? "_Melee" : "_Ranged"), true, true);
        AddTriggerCondition("Player Pop");
        SetTriggerConditionParamInt("PlayerID", humanPlayerID, false);
        SetTriggerConditionParam("Op", ">=", false);
        SetTriggerConditionParamInt("Count", pop, false);
        foreach (string strUnit in lstUnits)
        {
            UtilsCT_AddDPSEffects(aiPlayerID, strUnit, delta, delta, delta, delta, isMelee);
        }
    }

    private void UtilsCT_AddDPSEffects(int playerID, string strUnit, float dps1, float dps2, float dps3, float dps4, bool isMelee)
    {
        ModifyProtoUnitFields first = isMelee ? ModifyProtoUnitFields.MeleeDPS1 : ModifyProtoUnitFields.RangedDPS1;
        TriggerEffect_ModifyProtounit(playerID, strUnit, first, dps1, "Percent");
        TriggerEffect_ModifyProtounit(playerID, strUnit, first + 1, dps2, "Percent");
        TriggerEffect_ModifyProtounit(playerID, strUnit, first + 2, dps3, "Percent");
        TriggerEffect_ModifyProtounit(playerID, strUnit, first + 3, dps4, "Percent");
    }

    /// <summary>
    /// Starts the match in the lighting set of startingTOD (1 Morning, 2 Noon, 3 Afternoon,
    /// 4 Evening), then fades into Morning by dawn, into Noon by midDay and into Evening by evening
    /// (seconds from the start).
    /// </summary>
    public void UtilsCT_StartDayNightCycle(int startingTOD, float dawn, float midDay, float evening)
    {
        string[] lightSets = { "Morning", "Noon", "Afternoon", "Evening" };
        SetLightingSet(lightSets[startingTOD - 1]);

        UtilsCT_AddLightingFade("Morning", 0f, dawn);
        UtilsCT_AddLightingFade("Noon", dawn, midDay);
        UtilsCT_AddLightingFade("Evening", midDay, evening);
    }

    private void UtilsCT_AddLightingFade(string setName, float start, float end)
    {
        CreateTrigger("UtilsCT_DayNightCycle_" + setName, true, true);
        if (start > 0)
        {
            AddTriggerCondition("Timer");
            SetTriggerConditionParamInt("Seconds", (int)start, false);
        }
        TriggerEffect_SetLighting(setName, end - start);
    }
}
