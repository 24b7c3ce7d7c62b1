/*
 * Campaign rules for a chapter's missions and a survival level, each a CampaignSetter that
 * overrides hooks. SetupCardDefs edits the shared card definitions. CreateTradeDeck builds the
 * trade deck from CardDefs.CreateStartDeck and then drops one faction. GetAcquireCost and
 * AcquireToHand change buying, while StartTurn, EndTurn and OnGameCreated adjust combat or end the
 * game. The SetupCardDefs and StartTurn overrides call the base before adding their change, and
 * Level3's EndTurn calls it only on the human's turn.
 */
using System;
using System.Collections.Generic;

internal class CWChapter2Boss : CampaignSetter
{
    public CWChapter2Boss() { }

    public override void SetupCardDefs()
    {
        base.SetupCardDefs();

        // Swaps each AddTradeAbility it is given for a CWChapter2AddTradeAbility of the same
        // value, so trade from those cards becomes authority for the AI; every other ability is
        // returned unchanged.
        ReplaceCardAbilities((GameCardDef def, CardAbilityHolder ah, CardAbility ab) =>
        {
            if (ab is AddTradeAbility)
            {
                var tradeAbility = ab as AddTradeAbility;
                return new CWChapter2AddTradeAbility(tradeAbility.value);
            }
            
            return ab;
        });
    }

    public override void CreateTradeDeck(GameState game, List<GameCard> deck, SelectedExpansions exp)
    {
        // Starts from the whole trade deck, removes the Machine Cult cards after it is built, then
        // shuffles with the game's own Random.
        CardDefs.Instance.CreateStartDeck(game, deck, exp);
        deck.RemoveAll(x => x.def.IsFaction(StarRealmsFaction.Machine_Cult));
        deck.Shuffle(game.Random);
    }
}

public class CWChapter2AddTradeAbility : AddTradeAbility
{
    public CWChapter2AddTradeAbility(int v) : base(v) { }

    /// <summary>
    /// Decided by who is current when the ability runs; for example a Trade Pod's 3 trade gives the
    /// AI 3 authority, while the human takes the ordinary trade gain.
    /// </summary>
    public override void Process(GameContext ctx, CardAbilityInput[] inputs)
    {
        if (ctx.game.currentPlayer.IsAi)
        {
            // The AI gains authority instead of trade.
            ctx.game.SetAuthority(ctx.game.currentPlayer, ctx.game.currentPlayer.authority + value, ctx);
        }
        else
        {
            base.Process(ctx, inputs);
        }
    }
}


internal class CWChapter2BossHard : CampaignSetter
{
    public CWChapter2BossHard() { }

    /// <summary>
    /// True for base cards and false for every other card, on either player's turn.
    /// </summary>
    public override bool AcquireToHand(GameState gs, GameCard gc)
    {
        if (gc.def.IsBase)
        {
            return true;
        }

        return false;
    }

    public override int GetAcquireCost(GameCard gc)
    {
        var game = gc.game;
        // Machine Cult ships are free while anyone but the human is current: a Patrol Mech (cost
        // 4) costs 0 on the opponent's turn and 4 on the human's; Machine Cult bases keep their
        // cost.
        return gc.def.IsFaction(StarRealmsFaction.Machine_Cult) && gc.def.cardType == CardType.Ship && game.currentPlayer != game.HumanPlayer ? 0 : gc.def.tradeCost;
    }
}


public class CWChapter2Mission2CampaignSetter : CampaignSetter
{
    public CWChapter2Mission2CampaignSetter() { }

    public override int GetAcquireCost(GameCard gc)
    {
        var game = gc.game;
        // On the human's turn Machine Cult cards cost one less but never below 1: Missile Bot 2
        // becomes 1, Trade Bot 1 stays 1, Brain World 8 becomes 7.
        return gc.def.IsFaction(StarRealmsFaction.Machine_Cult) && game.currentPlayer == game.HumanPlayer ? Math.Max(1, gc.def.tradeCost - 1) : gc.def.tradeCost;
    }
}


public class CWChapter2Mission3CampaignSetter : CampaignSetter
{
    public CWChapter2Mission3CampaignSetter() { }

    public override void StartTurn(GameState game)
    {
        base.StartTurn(game);

        // Every turn, for both players, adds 2 combat on top of whatever base.StartTurn leaves.
        game.SetCombat(game.CurrentPlayer, game.CurrentPlayer.combat + 2, null);
    }

    public override void OnGameCreated(GameState gs)
    {
        // Gives whoever is current at creation 2 combat at once, set on the field directly rather
        // than through SetCombat.
        gs.CurrentPlayer.combat = 2;
    }
}


public class CWChapter2Mission3CampaignSetterHard : CampaignSetter
{
    public CWChapter2Mission3CampaignSetterHard() { }

    public override void StartTurn(GameState game)
    {
        base.StartTurn(game);

        // The AI gets 3 combat a turn and the human 2.
        if (game.currentPlayer.IsAi)
        {
            game.SetCombat(game.CurrentPlayer, game.CurrentPlayer.combat + 3, null);
        }
        else
        {
            game.SetCombat(game.CurrentPlayer, game.CurrentPlayer.combat + 2, null);
        }
    }

    public override void OnGameCreated(GameState gs)
    {
        gs.CurrentPlayer.combat = 2;
    }
}


public class CWChapter2Mission4CampaignSetter : CampaignSetter
{
    public CWChapter2Mission4CampaignSetter() { }

    public override void SetupCardDefs()
    {
        base.SetupCardDefs();

        foreach (var aCard in CardDefs.Instance.cardDefs.Values)
        {
            if (aCard.IsBase)
            {
                // Each base definition gets one extra Action slot appended after its existing
                // ones, granting 1 combat; Blob Wheel ends up with Action(Combat 1), Scrap(Trade
                // 3), Action(Combat 1), and the earlier slots keep their indexes.
                Array.Resize(ref aCard.Abilities, aCard.Abilities.Length + 1);
                aCard.Abilities[aCard.Abilities.Length - 1] = new CardAbilityHolder(CardAbilityTrigger.Action, new AddCombatAbility(1));    
            }
        }
    }
}

public class CWChapter2Mission4CampaignSetterHard : CampaignSetter
{
    public CWChapter2Mission4CampaignSetterHard() { }

    public override void SetupCardDefs()
    {
        base.SetupCardDefs();

        foreach (var aCard in CardDefs.Instance.cardDefs.Values)
        {
            if (aCard.IsBase)
            {
                // Same change as the normal mission, but the added Action slot grants 2 combat.
                Array.Resize(ref aCard.Abilities, aCard.Abilities.Length + 1);
                aCard.Abilities[aCard.Abilities.Length - 1] = new CardAbilityHolder(CardAbilityTrigger.Action, new AddCombatAbility(2));
            }
        }
    }
}



public class Level3CampaignSetter : CampaignSetter
{
    public Level3CampaignSetter() { }

    /// <summary>
    /// The turn at which the human wins by surviving; Level3HardCampaignSetter raises it to 40.
    /// </summary>
    public int SurviveTurn = 20;

    public override void SetupCardDefs()
    {
        base.SetupCardDefs();

        ReplaceCardAbilities((GameCardDef def, CardAbilityHolder ah, CardAbility ab) =>
        {
            // Blob draw abilities become 2 combat, and a DiscardCardAbility of any faction becomes
            // 2 authority; for example Survey Ship's scrap discard becomes 2 authority.
            if (def.IsFaction(StarRealmsFaction.Blob) && ab is DrawCardAbility)
            {
                return new AddCombatAbility(2);
            }
            else if (ab is DiscardCardAbility)
            {
                return new AddAuthorityAbility(2);
            }
            return ab;
        });
    }

    public override void CreateTradeDeck(GameState game, List<GameCard> deck, SelectedExpansions exp)
    {
        CardDefs.Instance.CreateStartDeck(game, deck, exp);
        // Same pattern as CWChapter2Boss, with Blob cards removed instead.
        deck.RemoveAll(x => x.def.IsFaction(StarRealmsFaction.Blob));
        deck.Shuffle(game.Random);
    }

    public override void EndTurn(GameState game)
    {
        // Game is over after turn limit is reached
        if (game.Tracker.Turn >= SurviveTurn)
        {
            game.NextPlayer.authority = 0;
            game.ActionTaker.EndGame(game.HumanPlayer, EndGameReason.AuthorityWin);
            return;
        }

        // After its cleanup the AI draws only one card (two from turn 21), not a new hand
        if(game.currentPlayer.IsAi)
        {
            game.DiscardPlayerCards(game.currentPlayer, 0, CardMovedReason.Cleanup);
            // With SurviveTurn 20 the end check above fires first, so one card is drawn; in
            // Level3HardCampaignSetter (40) the AI's turns 21 to 39 draw two.
            game.DrawCards(game.currentPlayer, game.Tracker.Turn >= 21 ? 2 : 1);
        }
        else
        {
            base.EndTurn(game);
        }
    }
}

public class Level3HardCampaignSetter : Level3CampaignSetter
{
    public Level3HardCampaignSetter() : base()
    {
        // Only the survival limit changes; every other rule comes from Level3CampaignSetter.
        SurviveTurn = 40;
    }
}
