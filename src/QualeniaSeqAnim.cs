using System.Collections;
using UnityEngine;
using com.belvaro;

/// <summary>
/// A designed animation sequence (turn banner, hit, win, message box): it shows its text on its
/// target for its duration; the board's log tells what played.
/// </summary>
public class QualeniaSeqAnim : MonoBehaviour
{
    public float duration = 0.5f;
    public string text;
    public GameObject target;

    public void SetStringValueParameter(string value)
    {
        text = value;
    }

    public void SetTargetParameter(GameObject value)
    {
        target = value;
    }

    public IQualeniaAnim CreateAnim()
    {
        return new SeqAnim(this, text, target);
    }

    private class SeqAnim : IQualeniaAnim
    {
        private QualeniaSeqAnim mSeq;
        private string mText;
        private GameObject mTarget;

        public SeqAnim(QualeniaSeqAnim seq, string text, GameObject target)
        {
            mSeq = seq;
            mText = text;
            mTarget = target;
        }

        public IEnumerator Play(QualeniaAnimHelper helper)
        {
            if (mText != null)
            {
                QualeniaLogger.Log("[" + mSeq.name + "] " + mText);
            }
            mSeq.text = mText;
            yield return new WaitForSeconds(mSeq.duration);
        }
    }
}
