/*
 * A queue entry that only waits the given seconds of scaled game time before the queue moves on to
 * its next entry.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A pause in the animation queue.
/// </summary>
public class QualeniaWaitAnim : IQualeniaAnim
{
    private float mSeconds;

    public QualeniaWaitAnim(float seconds)
    {
        mSeconds = seconds;
    }

    public static IQualeniaAnim Delay(float seconds)
    {
        return new QualeniaWaitAnim(seconds);
    }

    public IEnumerator Play(QualeniaAnimHelper helper)
    {
        yield return new WaitForSeconds(mSeconds);
    }
}
