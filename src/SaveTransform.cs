/*
 * A detached snapshot of position, rotation and scale. The modifiers return changed copies and
 * leave the original as it is. SaveLoc reads a transform from a named marker object and then
 * destroys it. TweenTo queues a move to the snapshot through the ui's animController.
 */
using UnityEngine;
using Holoville.HOTween;

public class SaveTransform {
    public AppUi ui; // only needed for animations
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 localScale;
    
    public SaveTransform(SaveTransform t) {
        ui = t.ui;
        position = t.position;
        rotation = t.rotation;
        localScale = t.localScale;
    }
    public SaveTransform(AppUi aui, Vector3 pos, Quaternion rot, Vector3 scale) {
        ui = aui;
        position = pos;
        rotation = rot;
        localScale = scale;
    }
    public SaveTransform(AppUi aui, Transform t) {
        ui = aui;
        position = t.position;
        rotation = t.rotation;
        localScale = t.localScale;
    }
    public static SaveTransform SaveLoc(AppUi ui, string locname) {
        // Throws if no object has this name, and can be called only once per marker because the
        // marker is destroyed.
        GameObject gobj = GameObject.Find(locname);
        SaveTransform save = new SaveTransform(ui, gobj.transform);
        Object.Destroy(gobj);
        return save;
    }    
    public SaveTransform Rotate(float x, float y, float z) {
        SaveTransform save = new SaveTransform(this);
        // The extra rotation is multiplied on the left, so it turns about world axes, not the
        // object's own.
        save.rotation = Quaternion.Euler(x,y,z) * save.rotation;
        return save;
    }
    public SaveTransform RotateY(float delta) {
        SaveTransform save = new SaveTransform(this);
        save.rotation = Quaternion.Euler(0, delta, 0) * save.rotation;
        return save;
    }
    public SaveTransform OffsetY(float dy) {
        SaveTransform save = new SaveTransform(this);
        save.position.y += dy;
        return save;
    }
    public SaveTransform Offset(float dx, float dy, float dz) {
        SaveTransform save = new SaveTransform(this);
        save.position.x += dx;
        save.position.y += dy;
        save.position.z += dz;
        return save;
    }
    public void TweenTo(GameCard acard, float time) {
        // Tweener creation is deferred to the queue, so the move starts when the controller
        // reaches it, from wherever the card is then.
        ui.animController.Add(() => CreateTweener(acard.gameObject, time));
    }
    public IHOTweenComponent CreateTweener(GameObject target,float time) {
        TweenParms parms = new TweenParms();
        parms.Prop("position", position);
        parms.Prop("rotation", rotation.eulerAngles);
        parms.Prop("localScale", localScale);
        // Returns null for a missing target, which the queue treats as an already-finished step.
        if (target == null) {
            return null;
        }
        return HOTween.To(target.transform, time, parms);
    }
    public void MoveTo(Transform tr) {
        tr.position = position;
        tr.rotation = rotation;
        tr.localScale = localScale;
    }
}
