/*
 * Swaps the material's main texture as the mouse enters, presses, releases and leaves the object,
 * and on release sends a named message to the target object.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour {

   public Texture2D NormalTexture;
   public Texture2D HoverTexture;
   public Texture2D ClickTexture;
   public GameObject target;
   public string targetMessage;
   public void OnMouseDown() {
      gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", ClickTexture);
   }

   public bool Visible {
      set {
         // Hiding also disables the collider, so a hidden button receives no mouse events.
         GetComponent<Collider>().enabled = value;
         GetComponent<Renderer>().enabled = value;
      }
   }

   public void OnMouseEnter() {
      gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", HoverTexture);
   }

   public void OnMouseExit() {
      gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", NormalTexture);
   }

   public void OnMouseUp() {
      gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", NormalTexture);
      // Unity calls OnMouseUp even after the pointer has left the object, so the message goes out
      // on any release that began here.
      if(target != null) {
         target.SendMessage(targetMessage);
      }
   }
}
