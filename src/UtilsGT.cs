using System.Collections.Generic;

/// <summary>
/// The script's start-up: the civ-matched replacements asked for before the scenario loads.
/// </summary>
public partial class RMScript : RandomMap
{
    private readonly List<(int playerId, string fromUnit, string toUnit)> _civReplacements =
        new List<(int playerId, string fromUnit, string toUnit)>();

    public void UtilsGT_PreInit()
    {
        _civReplacements.Clear();
    }

    /// <summary>
    /// Run once the scenario's objects are placed: one trigger that, for each replacement asked
    /// for, forbids and disables the scenario's unit and unforbids and enables the civ's own.
    /// </summary>
    public void UtilsGT_Init()
    {
        if (_civReplacements.Count == 0)
        {
            return;
        }

        CreateTrigger("UtilsGT_MatchPlayerCivs", true, true);
        foreach (var replacement in _civReplacements)
        {
            TriggerEffect_ForbidAndDisableUnit(replacement.playerId, replacement.fromUnit);
            TriggerEffect_UnforbidAndEnableUnit(replacement.playerId, replacement.toUnit);
        }
    }
}
