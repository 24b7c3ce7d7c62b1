/*
 * Shows a pick-one menu of temporary card copies, drawn by a separate camera over a grayscale
 * scene. ShowMenu spawns the copies and pushes a PromptCardChoiceInputHandler, which sends clicks
 * back to CardClicked. CardClicked closes the menu and passes the chosen index to the callback.
 * HideMenu undoes the display changes and destroys the copies.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CardMenuSystem : MonoBehaviour {
    public Camera mMenuCamera;
    public GameObject cancelPlane;
    public GameObject cardPrefab; 
    public AppUi ui;
    
    object mData;
    SaveTransform[][] mLocs;
    List<GameObject> mGameObjects;
    List<IHOTweenComponent> mTweeners;
	PromptCallback mCallback;

	public void Start() {
        // mLocs[n][j] is slot j of a layout for n choices, read from marker objects named like
        // "MenuLoc2-1". Only n from 0 to 3 exists, so ShowMenu accepts at most three choices.
        mLocs = new SaveTransform[4][];
        for (int i = 0; i < 4; i++) {
            mLocs[i] = new SaveTransform[i];
            for (int j = 0; j < i; j++) {
                mLocs[i][j] = SaveTransform.SaveLoc(ui, "MenuLoc" + i + "-" + j);
            }
        }
    }

    /// <summary>
    /// Needs ShowMenu to have run once, since mGameObjects is null until then.
    /// </summary>
    public bool IsSelectableGameObject(GameObject gobj) {
        for (int i = 0; i < mGameObjects.Count; i++) {            
            if (gobj == mGameObjects[i]) {
                return true;
            }
        }
        return false;
    }

    public void ShowMenu(GameCard srcCard,object adata,Texture2D[] choices, PromptCallback callback,bool cancellable) {
        Debug.Log("Showing card menu system");
        mCallback = callback;
        mData = adata;
        mMenuCamera.enabled = true;
        cancelPlane.GetComponent<Collider>().enabled = true;
        cancelPlane.GetComponent<Renderer>().enabled = true;
        ui.EnableGrayScale = true;
        // Maps the source card's screen position into the menu camera's world, so the copies
        // appear to rise out of that card.
        Vector3 srcScreen = Camera.main.WorldToScreenPoint(srcCard.gameObject.transform.position);
        Vector3 menuPos = mMenuCamera.ScreenToWorldPoint(srcScreen);
        mGameObjects = new List<GameObject>();
        mTweeners = new List<IHOTweenComponent>();
        for (int i = 0; i < choices.Length; i++) {
            GameObject nextObj = Instantiate(cardPrefab,menuPos,srcCard.gameObject.transform.rotation);
            nextObj.transform.localScale = srcCard.gameObject.transform.localScale;
            nextObj.layer = 10;
            nextObj.name = choices[i].name;
            CardScript cs = nextObj.GetComponent<CardScript>();
            cs.ui = ui;
            cs.SetFront(choices[i]);
            SaveTransform dest = mLocs[choices.Length][i];
            // Base cards sit turned 90 degrees, so their menu slots are turned to match.
            if (srcCard.def.cardType == CardType.Base) {
                dest = dest.RotateY(90);
            }
            // The tweener is created on the next frame, so mTweeners stays empty for a frame and
            // CardClicked rejects clicks until then.
            StartCoroutine(AppUtils.OnNextFrame(delegate() {
                mTweeners.Add(dest.CreateTweener(nextObj,0.2f));
            }));

            cs.DestLoc = dest;
            mGameObjects.Add(nextObj);
        }
        ui.PushInputHandler(new PromptCardChoiceInputHandler(ui,adata,callback,cancellable));
    }

    public bool CardClicked(CardScript cs) {
        // Clicks count only once the fly-out tweens exist and have all finished.
        if (mTweeners.Count == 0) {
            return false;
        }
        foreach (IHOTweenComponent tween in mTweeners) {
            if (!tween.isEmpty && !tween.isComplete) {
                return false;
            }
        }
        for (int i = 0; i < mGameObjects.Count; i++) {
            if (cs.gameObject == mGameObjects[i]) {
                // The menu is closed and its handler popped before the callback, so a callback
                // that opens a new menu starts from a closed one.
                ui.cardMenuSystem.HideMenu();
                ui.PopInputHandler();
                mCallback(mData, i);
                return true;
            }
        }
        return false;
    }

    public void HideMenu() {
        cancelPlane.GetComponent<Renderer>().enabled = false; 
        cancelPlane.GetComponent<Collider>().enabled = false;

        mMenuCamera.enabled = false;
        ui.EnableGrayScale = false;
        foreach (GameObject gobj in mGameObjects) {
            Object.Destroy(gobj);
        }
    }
}
