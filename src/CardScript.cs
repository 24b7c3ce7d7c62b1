/*
 * Links a GameCard to its scene object. The object swaps the front texture on the card's material,
 * toggles rendering and collider together, and shows a selection marker on UI select and deselect.
 * ShowCardMenu lists the card's usable non-play abilities, and cardCallback passes the chosen
 * ability-holder id to AppUiCardActions. Static helpers find the CardScript from a GameCard or a
 * GameObject.
 */
using System;
using System.Collections.Generic;
using com.belvaro;
using PG;
using UnityEngine.EventSystems;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Pairs a card with the ability-holder ids shown in its menu, so the menu's result index can be
/// mapped back to an id.
/// </summary>
public class CardCallbackData {
    public GameCard card;
    public List<string> data;

    public CardCallbackData(GameCard acard, List<string> adata) {
        card = acard;
        data = adata;
    }
}

public class CardScript : MonoBehaviour, ISelectHandler, IDeselectHandler {
    public GameCard card;

    public TextMesh textMesh;
    public Renderer cardRenderer;
    public Texture2D cardBackTex;
    public AppUi ui;
    public GameObject detonatorPrefab;
    public GameObject selectionHolder;

    bool mHidden = false;

    Plane mDragPlane;
    Vector3 mDragOffset;

    bool mZooming = false;

    // Where the old card menu places this card.
    public SaveTransform DestLoc;

    #region IDeselectHandler implementation

    public void OnDeselect(BaseEventData eventData)
    {
        if(selectionHolder != null)
        {
            selectionHolder.SetActive(false);
        }
    }

    #endregion

    #region ISelectHandler implementation

    public void OnSelect(BaseEventData eventData)
    {
        if(selectionHolder != null)
        {
            selectionHolder.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// Returns null for a null card or one with no game object, and otherwise searches that object
    /// and its children.
    /// </summary>
    public static CardScript Get(GameCard gc) {
        if(gc == null)
        {
            return null;
        }

        if (gc.gameObject == null)
            return null;
        return gc.gameObject.GetComponentInChildren<CardScript>();
    }

    public PrefabManager GlowHolder;

    private bool mVisible = true;

    private void addDefs(List<GameCardDef> defs, IEnumerable<GameCard> cards) {
        foreach (GameCard gc in cards)
            defs.Add(gc.def);
    }

    /// <summary>
    /// Shows the card back in place of the front art, and nothing here clears the hidden flag
    /// again.
    /// </summary>
    public void SetHidden() {
        mHidden = true;
        SetFront(LoadCardTexture("cardback25"));
    }

    public bool Hidden {
        get { return mHidden; }
    }

    // The ability menu of an own base or played card: its usable ally, scrap and action abilities.
    public void ShowCardMenu() {
        List<Texture2D> textures = new List<Texture2D>();
        List<string> data = new List<string>();
        foreach (CardAbilityHolder h in card.Abilities) {
            // Every ability that is not triggered on play and is usable now gets a texture named
            // "defname cardid trigger" and its holder id, in the same order.
            if (h.trigger != CardAbilityTrigger.Play && h.IsUsable(card.game)) {
                LoadTexture(textures, card.def.name + " " + card.CardId + " " + h.trigger);
                data.Add(h.CardAbilityHolderId.ToString());
            }
        }
        // No menu opens when no ability qualifies.
        if (data.Count > 0) {
            ui.cardMenuSystem.ShowMenu(card, new CardCallbackData(card, data), textures.ToArray(), cardCallback, true);
        }
    }

    public static CardScript GetScript(GameObject go) {
        if(go == null)
        {
            return null;
        }

        return go.GetComponent<CardScript>();
    }

    public static Texture2D LoadCardTexture(string name) {
        return BundleManager.Instance.LoadAsset<Texture2D>("hires", name);
    }

    public void LoadCardTexture() {
        string texName = card.def.name;
        // When origDef is set, its art is used in place of the current def's.
        if (card.origDef != null)
            texName = card.origDef.name;

        Texture2D fronttex = BundleManager.Instance.LoadAsset<Texture2D>("hires", texName);
        SetFront(fronttex);
    }

    public void SetFront(Texture2D tex) {
        cardRenderer.material.SetTexture("_MainTex", tex);
    }

    public void SetMat(Material mat) {
        // The current front texture is read before the swap and written back, because the new
        // material carries its own _MainTex.
        Texture tex = cardRenderer.material.GetTexture("_MainTex");
        cardRenderer.material = mat;
        cardRenderer.material.SetTexture("_MainTex", tex);
    }

    public Texture FrontTexture {
        get {
            return cardRenderer.material.GetTexture("_MainTex");
        }
    }

    public void Detonate() {
        Instantiate(detonatorPrefab, transform.position, transform.rotation);
    }

    public void SetText(string text) {
    }

    public bool Visible {
        get {
            return mVisible;
        }
        set {
            // Renderer and collider are switched together, so a card that isn't visible can't be
            // hit by clicks or raycasts either.
            mVisible = value;
            cardRenderer.enabled = value;
            GetComponent<Collider>().enabled = value;
        }
    }

    void cardCallback(object adata, int result) {
        // A result of -1 means the menu closed with no choice. Only the input handler is popped.
        if (result == -1) {
            ui.PopInputHandler();
            return;
        }
        CardCallbackData data = (CardCallbackData)adata;
        // The result indexes the id list built in ShowCardMenu. For example, result 1 selects the
        // second qualifying ability's id string, which is parsed back to an int.
        string holderId = data.data[result];
        AppUiCardActions.Instance.UseAbility(data.card, int.Parse(holderId));

    }

    void LoadTexture(List<Texture2D> dest, string texname) {
        Texture2D tex = Resources.Load<Texture2D>(texname);
        // A missing texture is logged and left out of the list.
        if (tex == null) {
            QualeniaLogger.Log(texname + " Not Loaded");
        }
        if (tex != null)
            dest.Add(tex);
    }
}

public static class CardScriptGameObject {
    public static GameCard GetGameCard(this GameObject go) {
        // Expects the CardScript on this object itself, not on a child.
        return go.GetComponent<CardScript>().card;
    }
}
