using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SelectCardInputHandler2 : CardInputHandler
{
    SelectCardPreInput mInp;
    
    public SelectCardPreInput PreInput
    {
        get { return mInp; }
        set { mInp = value; }
    }

    // Keep track of all selected cards
    protected List<GameCard> mSelectedCards = new List<GameCard>();

    public SelectCardInputHandler2(AppUi aui, SelectCardPreInput inp)
        : base(aui)
    {
        mInp = inp;
    }
    public SelectCardInputHandler2(AppUi aui)
    : base(aui)
    {
    }

    public override bool ZoomTint(CardScript cs)
    {

        if (mInp.ZoomTint) {
            return mInp.Filter(cs.card) || mSelectedCards.Contains(cs.card);
        }
        return false;
    }

    public override CardTintStyle CardTint(CardScript cs)
    {
        if (mSelectedCards.Contains(cs.card))
            return CardTintStyle.Selected;
        if (mInp.Filter(cs.card))
            return CardTintStyle.Selectable;
        return CardTintStyle.None;
    }

    public override bool CardClicked(CardScript cs)
    {
        if (!ui.IsZoomed && cs.card.loc == CardLoc.Discard)
        {
            ui.ZoomDiscard(cs.card.owner);
            return true;
        }
        else if (!ui.IsZoomed && cs.card.loc == CardLoc.Deck)
        {
            ui.ZoomDeck(cs.card.owner);
            return true;
        }

        // Only valid if we are within the filter
        if (mInp.Filter(cs.card))
        {
            // Remove the card if we are already selected
            if (mSelectedCards.Contains(cs.card))
            {
                mSelectedCards.Remove(cs.card);
            }
            else
            {
                // If we have enough cards, remove the first card added before adding a new card
                if (mSelectedCards.Count == mInp.Count)
                {
                    mSelectedCards.RemoveAt(0);
                }
                mSelectedCards.Add(cs.card);
            }
            return true;
        }

        return base.CardClicked(cs);
    }
	
    public override bool CardDoubleClicked(GameCard gc)
    {
        CardScript cs = CardScript.Get(gc);
        if (cs != null)
            return CardClicked(cs);
        return false;
    }

    protected virtual void CompleteSelect()
    {
        ui.Unzoom();
        ui.SelectCards(mSelectedCards);
    }

    public override void OnGui()
    {
        Rect r = GuiSetup.CenterRect(600, 300);
        // If we are selecting from hand we need to be lower and not hide the players trade,
        // We can do this because we *must* select from our hand when this is true.
        r.y = mInp.SelectFromHand ? 300 : 400;

        GUILayout.BeginArea(r);
        GUILayout.BeginVertical("box");
        // Centered label
        GUIStyle s = new GUIStyle(GUI.skin.label);
        s.alignment = TextAnchor.MiddleCenter;
        GUILayout.Label(mInp.Message, s);

        GUILayout.BeginHorizontal();
        if (mInp.MinCount == 0 && GUILayout.Button("Cancel"))
        {
            ui.CancelPlayCard();
        }
        if (mInp.MinCount == 0 && mSelectedCards.Count == 0)
        {
            if (GUILayout.Button("Do Not Use"))
            {
                CompleteSelect();
            }
        }
        else if(mSelectedCards.Count == 1 && mInp.MinCount <= 1)
        {
            if (GUILayout.Button(mInp.action + " <color=lime>" + mSelectedCards[0].def.name + "</color>"))
            {
                CompleteSelect();
            }
        }
        else if(mSelectedCards.Count > 1 && mInp.MinCount <= mSelectedCards.Count)
        {
            if (GUILayout.Button(mInp.action + " <color=lime>" + mSelectedCards.Count + "</color>"))
            {
                CompleteSelect();
            }
        }
        GUILayout.EndHorizontal();

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }
}
