using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's animation queue: the rules run ahead and the board catches up, one entry after
/// the other (an animation, an action, or a coroutine on its host).
/// </summary>
public class QualeniaAnimHelper : MonoBehaviour
{
    public QualeniaAnimController controller = new QualeniaAnimController();

    private Queue<Func<IEnumerator>> mQueue = new Queue<Func<IEnumerator>>();
    private bool mRunning;

    public void Add(IQualeniaAnim anim)
    {
        Enqueue(() => anim.Play(this));
    }

    public void Add(Action action)
    {
        Enqueue(() => RunAction(action));
    }

    public void Add(MonoBehaviour host, IEnumerator routine)
    {
        Enqueue(() => WaitFor(host.StartCoroutine(routine)));
    }

    private static IEnumerator RunAction(Action action)
    {
        action();
        yield break;
    }

    private static IEnumerator WaitFor(Coroutine c)
    {
        yield return c;
    }

    private void Enqueue(Func<IEnumerator> step)
    {
        mQueue.Enqueue(step);
        controller.IsAnimating = true;
        if (!mRunning)
        {
            StartCoroutine(Run());
        }
    }

    private IEnumerator Run()
    {
        mRunning = true;
        while (mQueue.Count > 0)
        {
            yield return StartCoroutine(mQueue.Dequeue()());
        }
        mRunning = false;
        controller.IsAnimating = false;
    }
}
