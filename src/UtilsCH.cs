using System.Collections.Generic;

/// <summary>
/// The civ codes GetPlayerCiv answers with.
/// </summary>
public enum B_CivList
{
    Gr,
    Eg,
    Ba,
    Fri,
    Prt
}

public enum UnitAttackInfo
{
    Melee,
    Ranged
}

public enum MiscTechType
{
    TechWAL,
    TechTOW
}

/// <summary>
/// The age that UtilsCH_UpgradeTech brings a player to.
/// </summary>
public class TechLevelSet
{
    public readonly int Age;

    public TechLevelSet(int age)
    {
        Age = age;
    }
}

/// <summary>
/// Civ helpers: protos and tech ids by the player's civ.
/// </summary>
public partial class RMScript : RandomMap
{
    private class CivRow
    {
        public int[] AgeTechs;   // ages 1-4
        public int[] WallTechs;  // ages 1-4
        public int[] TowerTechs; // ages 1-4
        public string[] Melee;
        public string[] Ranged;
    }

    // Wall and tower ids are the ones the script names (TechWAL 53, TechWAL02 54, TechWAL04 57 or
    // TechWAL04Fri 1502, TechTOW 268, TechTOW02 302); an age without an id of its own keeps the
    // previous age's. The age tech ids and the military protos are this table's own.
    private static readonly Dictionary<B_CivList, CivRow> CivTable = new Dictionary<B_CivList, CivRow>
    {
        { B_CivList.Gr, new CivRow {
            AgeTechs = new[] { 2101, 2102, 2103, 2104 },
            WallTechs = new[] { 53, 54, 54, 57 }, TowerTechs = new[] { 268, 302, 302, 302 },
            Melee = new[] { "Gr_Inf_Spearman", "Gr_Cav_Rider" },
            Ranged = new[] { "Gr_Inf_Archer", "Gr_Inf_Slinger" } } },
        { B_CivList.Eg, new CivRow {
            AgeTechs = new[] { 2201, 2202, 2203, 2204 },
            WallTechs = new[] { 53, 54, 54, 57 }, TowerTechs = new[] { 268, 302, 302, 302 },
            Melee = new[] { "Eg_Inf_Spearman", "Eg_Cav_Chariot" },
            Ranged = new[] { "Eg_Inf_Archer", "Eg_Inf_Slinger" } } },
        { B_CivList.Ba, new CivRow {
            AgeTechs = new[] { 2301, 2302, 2303, 2304 },
            WallTechs = new[] { 53, 54, 54, 57 }, TowerTechs = new[] { 268, 302, 302, 302 },
            Melee = new[] { "Ba_Inf_Spearman", "Ba_Cav_Rider" },
            Ranged = new[] { "Ba_Inf_Archer", "Ba_Cav_Archer" } } },
        { B_CivList.Fri, new CivRow {
            AgeTechs = new[] { 2401, 2402, 2403, 2404 },
            WallTechs = new[] { 53, 54, 54, 1502 }, TowerTechs = new[] { 268, 302, 302, 302 },
            Melee = new[] { "Fri_Inf_Axeman", "Fri_Cav_Rider" },
            Ranged = new[] { "Fri_Inf_Archer", "Fri_Inf_Javelineer" } } },
        { B_CivList.Prt, new CivRow {
            AgeTechs = new[] { 2501, 2502, 2503, 2504 },
            WallTechs = new[] { 53, 54, 54, 57 }, TowerTechs = new[] { 268, 302, 302, 302 },
            Melee = new[] { "Prt_Inf_Spearman", "Prt_Cav_Rider" },
            Ranged = new[] { "Prt_Inf_Archer", "Prt_Inf_Slinger" } } },
    };

    /// <summary>
    /// The table row of the player's civ; null when the player has no civ of the table.
    /// </summary>
    private CivRow UtilsCH_GetCivRow(int playerId)
    {
        string civ = GetPlayerCiv(playerId);
        foreach (var row in CivTable)
        {
            if (row.Key.ToString() == civ)
            {
                return row.Value;
            }
        }
        return null;
    }

    public string UtilsCH_GetVillager(int playerId)
    {
        return GetPlayerCiv(playerId) + "_Civ_Villager";
    }

    public string UtilsCH_GetFortress(int playerId)
    {
        return GetPlayerCiv(playerId) + "_Bldg_Fortress";
    }

    public string UtilsCH_GetGuardtower(int playerId)
    {
        return GetPlayerCiv(playerId) + "_Bldg_GuardTower";
    }

    /// <summary>
    /// Asks for the proto to be replaced, for this player, by its own civ's: the player's civ code
    /// takes the place of the proto's civ prefix. UtilsGT_Init makes the replacements.
    /// </summary>
    /// <param name="strUnit">A proto named civ_kind_name, e.g. Gr_Civ_Villager</param>
    /// <param name="playerID"></param>
    public void UtilsCH_ReplaceUnitToMatchPlayerCiv(string strUnit, int playerID)
    {
        string civ = GetPlayerCiv(playerID);
        int prefixEnd = strUnit.IndexOf('_');
        if (civ != "" && civ != strUnit.Substring(0, prefixEnd))
        {
            _civReplacements.Add((playerID, strUnit, civ + strUnit.Substring(prefixEnd)));
        }
    }

    public bool UtilsCH_IsCivMatching(int playerId, B_CivList civ)
    {
        return GetPlayerCiv(playerId) == civ.ToString();
    }

    /// <returns>The tech id of the age (1-4) for the player's civ; -1 for a civ not in the table.</returns>
    public int UtilsCH_GetAgeTechID(int playerId, int age)
    {
        CivRow row = UtilsCH_GetCivRow(playerId);
        return row == null ? -1 : row.AgeTechs[age - 1];
    }

    /// <returns>The wall or tower tech id of the age (1-4) for the player's civ; -1 for a civ not in the table.</returns>
    public int UtilsCH_GetMiscTechByTypeAndAge(int playerId, MiscTechType type, int age)
    {
        CivRow row = UtilsCH_GetCivRow(playerId);
        if (row == null)
        {
            return -1;
        }
        return type == MiscTechType.TechWAL ? row.WallTechs[age - 1] : row.TowerTechs[age - 1];
    }

    /// <returns>The civ's military protos of that attack; none for a civ not in the table.</returns>
    public List<string> UtilsCH_GetMilitaryByAttackType(int playerId, UnitAttackInfo attackType)
    {
        CivRow row = UtilsCH_GetCivRow(playerId);
        if (row == null)
        {
            return new List<string>();
        }
        return new List<string>(attackType == UnitAttackInfo.Melee ? row.Melee : row.Ranged);
    }

    public void UtilsCH_UpgradeTech(int playerId, TechLevelSet level, float waitSeconds)
    {
        UtilsCH_UpgradeTech(playerId, level, waitSeconds, false);
    }

    /// <summary>
    /// A trigger that brings the player to the level's age after waitSeconds.
    /// </summary>
    public void UtilsCH_UpgradeTech(int playerId, TechLevelSet level, float waitSeconds, bool loop)
    {
        CreateTrigger("UtilsCH_UpgradeTech_P" + playerId + "_Age" + level.Age, true, true, loop, 4, false, false);
        if (waitSeconds > 0)
        {
            AddTriggerCondition("Timer");
            SetTriggerConditionParamInt("Seconds", (int)waitSeconds, false);
        }
        TriggerEffect_SetTechStatus(playerId, UtilsCH_GetAgeTechID(playerId, level.Age), 2);
    }
}
