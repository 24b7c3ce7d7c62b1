/*
 * Drives a discard or scrap prompt where the current player picks hand cards through the inherited
 * selection UI or by dragging them onto the mouse zone, and the picked list is resolved as an
 * effect move. Two static tutorial slots are read once by the constructor and then cleared, so a
 * message or a single allowed card applies only to the next handler built. When a tutorial card is
 * set, it is the only valid pick and the only card tinted when zoomed.
 */
using UnityEngine;
using System.Linq;

public class DiscardCardInputHandler : SelectCardInputHandler2
{
    // Scrap instead of discarding
    bool mScrap;

    GamePlayer mPlayer;

    public static GameCard TutorialValidCard;
    public static string TutorialMessage = null;

    private string mOverrideMsg = null;
    private GameCard mOverrideCard = null;

    /// <summary>
    /// PreInput has to be built here because the base constructor used leaves it unset.
    /// </summary>
    public DiscardCardInputHandler(AppUi aui, GamePlayer pl, int count, bool scrap)
        : base(aui)
    {
        mPlayer = pl;
        mScrap = scrap;

        // Consumed before calc_title runs below, so an override title is the one the prompt shows.
        if (TutorialMessage != null) {
            mOverrideMsg = TutorialMessage;
            TutorialMessage = null;
        }

        if (TutorialValidCard != null)
        {
            mOverrideCard = TutorialValidCard;
            TutorialValidCard = null;
        }

        PreInput = new SelectCardPreInput(null, calc_title(scrap, count), count, gc => { return valid_card(gc); });
        // Capped by the hand size, so asking for 3 discards with 2 cards in hand needs only 2.
        PreInput.MinCount = Mathf.Min(count, ui.game.currentPlayer.hand.Count);
        PreInput.action = scrap ? "Scrap" : "Discard";
    }

    bool valid_card(GameCard gc)
    {
        if (mOverrideCard != null)
        {
            return gc == mOverrideCard;
        }

        return gc.owner == ui.game.currentPlayer && gc.loc == CardLoc.Hand;
    }

    public override bool ZoomTint(CardScript cs)
    {
        if (mOverrideCard != null)
        {
            return valid_card(cs.card);
        }

        return false;
    }

    string calc_title(bool scrap, int count)
    {
        if (mOverrideMsg != null)
        {
            return mOverrideMsg;
        }

        return (scrap ? "Scrap " : "Discard ") + (count == 1 ? "a card" : (count + " cards"));
    }

    protected override void CompleteSelect()
    {
        ui.Unzoom();
        ui.PopInputHandler();
        ui.gameController.ExecuteMove(new ResolveEffectMove(CardAbilityInputMap.Empty.AddCards(mSelectedCards)));
    }

    /// <summary>
    /// Scrapping disables dragging entirely; discards drag only for valid cards.
    /// </summary>
    public override bool IsDraggable(GameCard gc)
    {
        return !mScrap && valid_card(gc);
    }

    public override bool CardDragged(CardScript cs, Vector2 mouseDiff)
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        int mask = (1 << LayerMask.NameToLayer("MouseZone"));
        Debug.Log("CARDDRAGGED mask=" + mask + " ray=" + ray.origin + " to=" + ray.direction);
        
        RaycastHit hitInfo;
        // The drag counts only if the cursor ray hits the MouseZone layer within 100 units; the
        // card is added once and the move completes as soon as MinCount cards are held.
        if(Physics.Raycast(ray, out hitInfo, 100, mask))
        {
            if (!mSelectedCards.Contains(cs.card))
                mSelectedCards.Add(cs.card);
            if (mSelectedCards.Count >= PreInput.MinCount)
                CompleteSelect();
            return true;
        }
        else
        {
            Debug.Log("NOHIT");
        }
        return false;
    }
}
