/*
 * Queues card moves between scrollers and plays them as one animation step. AddMove only records a
 * move. Play then goes through the moves in order: it takes each card out of the scroller that is
 * its parent, inserts it into the destination at the given index, and waits for its custom
 * animation if there is one. After all the moves comes one pause of MoveTime times timeMultiplier,
 * which is 0.25 seconds at the default multiplier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves cards between scrollers as one step of the animation queue.
/// </summary>
public class MoveCardAnim : IQualeniaAnim
{
    public const float MoveTime = 0.25f;

    public float timeMultiplier = 1f;
    public string Description;

    private class Move
    {
        public GameObject card;
        public QualeniaBaseScroller dest;
        public int index;
        public IQualeniaAnim custom;
    }

    private List<Move> mMoves = new List<Move>();

    public void AddMove(GameObject card, QualeniaBaseScroller dest, int index, QualeniaCardSystem sys)
    {
        mMoves.Add(new Move { card = card, dest = dest, index = index });
    }

    public void AddMove(GameObject card, QualeniaBaseScroller dest, int index, IQualeniaAnim custom)
    {
        mMoves.Add(new Move { card = card, dest = dest, index = index, custom = custom });
    }

    public IEnumerator Play(QualeniaAnimHelper helper)
    {
        foreach (Move m in mMoves)
        {
            // A card that is null or already destroyed is skipped instead of moved.
            if (m.card == null)
            {
                continue;
            }
            QualeniaBaseScroller from = m.card.transform.parent != null ? m.card.transform.parent.GetComponent<QualeniaBaseScroller>() : null;
            if (from != null)
            {
                from.Remove(m.card);
            }
            m.dest.Insert(m.card, m.index);
            if (m.custom != null)
            {
                yield return helper.StartCoroutine(m.custom.Play(helper));
            }
        }
        yield return new WaitForSeconds(MoveTime * timeMultiplier);
    }
}
