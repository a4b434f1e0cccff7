/// <summary>
/// Economy helpers.
/// </summary>
public partial class RMScript : RandomMap
{
    /// <summary>
    /// For each AI player on the team and each of Food, Wood and Stone, two looping trades: Gold
    /// for the resource when it runs low, and the resource for Gold when Gold runs low.
    /// </summary>
    /// <param name="nTeam"></param>
    /// <param name="sellAbove">A resource at least this high is sold</param>
    /// <param name="buyBelow">A resource below this is bought</param>
    /// <param name="sellAmount">Granted to the resource sold (negative takes it away)</param>
    /// <param name="buyAmount">Granted to the resource bought</param>
    public void UtilsEC_AddMarketManager(int nTeam, int sellAbove, int buyBelow, int sellAmount, int buyAmount)
    {
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (GetPlayerTeam(i) == nTeam && !IsPlayerHuman(i))
            {
                foreach (string strResource in new[] { "Food", "Wood", "Stone" })
                {
                    UtilsEC_AddTrade(i, "Gold", strResource, sellAbove, buyBelow, sellAmount, buyAmount);
                    UtilsEC_AddTrade(i, strResource, "Gold", sellAbove, buyBelow, sellAmount, buyAmount);
                }
            }
        }
    }

    private void UtilsEC_AddTrade(int playerID, string strSold, string strBought, int sellAbove, int buyBelow, int sellAmount, int buyAmount)
    {
        CreateTrigger("UtilsEC_Market_P" + playerID + "_" + strSold + "For" + strBought, true, true, true, 4, false, false);
        UtilsEC_AddResourceCondition(playerID, strBought, "<", buyBelow);
        UtilsEC_AddResourceCondition(playerID, strSold, ">=", sellAbove);
        TriggerEffect_GrantResources(playerID, strSold, sellAmount);
        TriggerEffect_GrantResources(playerID, strBought, buyAmount);
    }

    private void UtilsEC_AddResourceCondition(int playerID, string strResource, string strOp, int value)
    {
        AddTriggerCondition("Player Resource");
        SetTriggerConditionParamInt("PlayerID", playerID, false);
        SetTriggerConditionParam("ResName", strResource, false);
        SetTriggerConditionParam("Op", strOp, false);
        SetTriggerConditionParamInt("Value", value, false);
    }
}
