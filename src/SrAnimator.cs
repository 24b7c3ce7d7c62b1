using System.Collections;
using UnityEngine;
using com.belvaro;

/// <summary>
/// The board's designed animations, and the floating texts ("+3 Trade", messages) over an object.
/// </summary>
public class SrAnimator : MonoBehaviour
{
    public QualeniaSeqAnim yourTurnAnim;
    public QualeniaSeqAnim smallHitSelfAvatarAnim;
    public QualeniaSeqAnim largeHitSelfAvatarAnim;
    public QualeniaSeqAnim smallHitOppAvatarAnim;
    public QualeniaSeqAnim largeHitOppAvatarAnim;
    public QualeniaSeqAnim msgboxAnim;
    public QualeniaSeqAnim winAnim;
    public QualeniaSeqAnim lossAnim;
    public QualeniaSeqAnim missionWinAnim;
    public QualeniaSeqAnim missionLossAnim;
    public float textTime = 0.3f;

    // The last text shown over the board.
    public string lastText;

    public IQualeniaAnim AnimateNewValue(GameObject at, string text, PlayerVar pv)
    {
        return new TextAnim(this, at, text + " " + pv);
    }

    /// <summary>
    /// Shows a text over an object at once (not queued).
    /// </summary>
    public void ShowText(GameObject at, string text)
    {
        lastText = text;
        QualeniaLogger.Log("[message] " + (at != null ? at.name + ": " : "") + text);
    }

    private class TextAnim : IQualeniaAnim
    {
        private SrAnimator mAnimator;
        private GameObject mAt;
        private string mText;

        public TextAnim(SrAnimator animator, GameObject at, string text)
        {
            mAnimator = animator;
            mAt = at;
            mText = text;
        }

        public IEnumerator Play(QualeniaAnimHelper helper)
        {
            mAnimator.ShowText(mAt, mText);
            yield return new WaitForSeconds(mAnimator.textTime);
        }
    }
}
