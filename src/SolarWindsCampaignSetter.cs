/*
 * Ends each turn with a cleanup discard and a fixed draw of six cards, then asks the current
 * player to discard one card at start.
 */
using com.belvaro.rng;
public class SolarWindsCampaignSetter:CampaignSetter
{
	public SolarWindsCampaignSetter ()
	{
	}
	
	public override void EndTurn(GameState game){
		game.DiscardPlayerCards(game.currentPlayer,0,CardMovedReason.Cleanup);
		for(int i=0;i<6;i++)
			game.DrawCard(game.currentPlayer);
		game.DiscardAtStart(game.currentPlayer,1,null);
	}
}
