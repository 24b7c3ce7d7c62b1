/*
 * Sends enter and exit calls to the CardScript under the cursor each frame. A raycast hit on an
 * object with no CardScript counts as leaving the last card, the same as hitting nothing.
 */
using UnityEngine;
using Holoville.HOTween;

public class CardScriptManager : MonoBehaviour
{
    public AppUi ui;
    public CardScript mLastHit;

    void exitLastHit() {
        if (mLastHit != null) {
            mLastHit.HandleMouseExit();
            mLastHit = null;
        }
    }
    public void Update() {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            Collider col = hit.collider;
            CardScript cs = col.gameObject.GetComponent<CardScript>();
            if (cs != mLastHit) {
                exitLastHit();
                mLastHit = cs;
                if (mLastHit != null) {
                    mLastHit.HandleMouseEnter();
                }
            }
        } else {
            exitLastHit();
        }
    }
}
