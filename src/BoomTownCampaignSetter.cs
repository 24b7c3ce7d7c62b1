/// <summary>
/// Rebuilds the shared card definitions through the base setup first, then writes three unaligned
/// ships under their names. Scout adds 2 trade on play, Viper adds 2 combat on play, and Explorer
/// adds 3 trade on play and 3 combat when scrapped.
/// </summary>
public class BoomTownCampaignSetter:CampaignSetter
{
	public BoomTownCampaignSetter ()
	{
	}
	
	public override void SetupCardDefs(){
		// Runs the base Init before any entry is written, so these three assignments come after it
		// and are what remain under these names.
		base.SetupCardDefs();
		GameCardDef def;
		def = new GameCardDef("Scout",CardType.Ship,"Unaligned",0,0);
		def.Abilities = new CardAbilityHolder[] { new CardAbilityHolder(CardAbilityTrigger.Play, new AddTradeAbility(2)) };
		CardDefs.Instance.cardDefs[def.name] = def;
		def = new GameCardDef("Viper",CardType.Ship,"Unaligned",0,0);
		def.Abilities = new CardAbilityHolder[] { new CardAbilityHolder(CardAbilityTrigger.Play, new AddCombatAbility(2)) };
		CardDefs.Instance.cardDefs[def.name] = def;
		def = new GameCardDef("Explorer",CardType.Ship,"Unaligned", 2, 0);
		def.Abilities = new CardAbilityHolder[] { 
			new CardAbilityHolder(CardAbilityTrigger.Play, new AddTradeAbility(3)), 
			new CardAbilityHolder(CardAbilityTrigger.Scrap, new AddCombatAbility(3)) 
		};
		CardDefs.Instance.cardDefs[def.name] = def;
	}
	
}
