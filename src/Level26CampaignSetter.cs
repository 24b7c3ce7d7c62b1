public class Level26CampaignSetter : CampaignSetter
{
	public Level26CampaignSetter ()
	{
	}
	
	/// <summary>
	/// Returns true for every card except one named Explorer.
	/// </summary>
	public override bool AcquireToHand(GameState gs, GameCard gc){
		return gc.def.name!="Explorer";
	}
}
