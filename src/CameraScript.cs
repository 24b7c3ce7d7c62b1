/*
 * Shakes the camera object for ShakeDuration from a coroutine by jittering its position and
 * rotation, then restores where it started.
 */
using UnityEngine;
using System.Collections;

public class CameraScript : MonoBehaviour {

   public float ShakeDuration = 1.0f;
   public float ShakeTranslateMagnitude = 0.5f;
   public float ShakeRotateMagnitude = 0.5f;

   void Start () {
      
   }
   
   private Vector3 rand(float mag, float damp) {
      // Each axis is uniform within plus or minus mag × damp.
      return new Vector3((Random.value * 2 - 1) * mag * damp, (Random.value * 2 - 1) * mag * damp, (Random.value * 2 - 1) * mag * damp);
   }
   
   private IEnumerator Shake() {
      float elapsed = 0f;
      GameObject camera = gameObject;
      Vector3 originalCamPos = camera.transform.position;
      Quaternion originalCamRot = camera.transform.rotation;

      while (elapsed < ShakeDuration) {
         elapsed += Time.deltaTime;          
         float percentComplete = elapsed / ShakeDuration;          
         // Full strength for the first 75%, then a linear fade to zero; at 87.5% done, 4 × 0.875 −
         // 3 = 0.5 gives a damper of 0.5.
         float damper = 1.0f - Mathf.Clamp (4.0f * percentComplete - 3.0f, 0.0f, 1.0f);
      
         // Position is offset from the saved origin on each step, but rotation accumulates, so the
         // original rotation is restored at the end.
         camera.transform.position = originalCamPos + rand(ShakeTranslateMagnitude, damper);
         camera.transform.Rotate(rand(ShakeRotateMagnitude, damper));
         yield return new WaitForSeconds(0.03f);
      }
      camera.transform.position = originalCamPos;
      camera.transform.rotation = originalCamRot;
   }
      
   public void StartCameraShake() {
      this.StartCoroutine(Shake());
   }
}
