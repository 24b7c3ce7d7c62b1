using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's page of the paged mission briefing: authority, name and avatar, and the player's
/// card pages (starting deck, cards in play), one at a time.
/// </summary>
public class MissionIntroPlayerScreen : GuiElement
{
    public GuiLabel authLabel;
    public GuiLabel playerNameLabel;
    public GuiImage avatarImage;
    public string pageStyle = "label";

    private CardPage[] mPages = new CardPage[0];
    private int mSelPage;

    /// <summary>Takes the pages and adds one briefing scene per page, numbered pageNumber, to scenes.</summary>
    public void SetPages(CardPage[] pages, List<MissionIntroScene> scenes, int pageNumber)
    {
        mPages = pages ?? new CardPage[0];
        for (int i = 0; i < mPages.Length; i++)
        {
            scenes.Add(new MissionIntroScene() { page = pageNumber, subpage = i });
        }
        SelectPage(0);
    }

    public void SelectPage(int idx)
    {
        mSelPage = mPages.Length == 0 ? 0 : Mathf.Clamp(idx, 0, mPages.Length - 1);
    }

    void OnGUI()
    {
        if (!IsVisible || mPages.Length == 0)
        {
            return;
        }
        CardPage page = mPages[mSelPage];
        GUILayout.BeginArea(BaseDraw());
        GUILayout.Label(page.pageName, skin.GetStyle(pageStyle));
        foreach (CardQty c in page.cards)
        {
            GUILayout.Label(c.qty + " x " + c.card, skin.GetStyle(pageStyle));
        }
        GUILayout.EndArea();
    }
}
