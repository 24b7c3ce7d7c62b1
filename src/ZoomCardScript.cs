/*
 * Shows one card enlarged by tweening this object between an off-screen start pose and an
 * on-screen end pose. Start reads the end pose from the object's own transform and moves the
 * object 10 units along x to the start pose. It also publishes the instance through the static
 * field. While a card is shown, the unzoom collider is active, and a click on it calls UnzoomCard.
 */
using UnityEngine;

public class ZoomCardScript : MonoBehaviour
{
   SaveTransform mStartLoc, mEndLoc;
   public AppUi ui;
   public Renderer cardRenderer;
   public Collider UnzoomCollider;
   public bool frozen = false;

   GameCard mCard = null;

   public static ZoomCardScript Instance;

   // Use this for initialization
   void Start ()
   {
      UnzoomCollider.enabled = false;
      mEndLoc = new SaveTransform (ui, transform);
      // The hidden pose sits 10 units along negative x from where the object was placed in the
      // scene.
      mStartLoc = mEndLoc.Offset (-10, 0, 0);
      mStartLoc.MoveTo (gameObject.transform);
      Instance = this;
   }

   public void ZoomCard (GameCard gc)
   {
      // A second zoom request is ignored while a card is shown; it must be unzoomed first.
      if (mCard == null && gc != null) {
         Debug.Log ("Showing Zoom Card " + gc);
         mCard = gc;
         SaveTransform st = mEndLoc;
         // Base cards get a 90 degree turn about Y.
         if (gc.def.cardType == CardType.Base)
            st = st.RotateY (90);
         st.CreateTweener (gameObject, 0.5f);
         cardRenderer.enabled = true;
         // The hi-res texture is loaded from a resource path built from the card's name.
         cardRenderer.material.mainTexture = (Texture2D)Resources.Load ("hires/" + gc.def.name);
         UnzoomCollider.enabled = true;
      }
   }

   public void UnzoomCard ()
   {
      // While frozen, unzoom requests are ignored and the card stays on screen.
      if (frozen)
         return;
      Debug.Log ("Hiding Zoom Card");
      mCard = null;
      mStartLoc.CreateTweener (gameObject, 0.5f);
      UnzoomCollider.enabled = false;
   }

   public bool IsZoomed {
      get {
         return mCard != null;
      }
   }

   public void OnMouseDown() {
      UnzoomCard ();
   }

}
