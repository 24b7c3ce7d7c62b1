/*
 * Fans each value, error or completion out to the observers held in one list. Subscribe adds an
 * observer and returns a handle whose Dispose takes it out again. Every broadcast walks a copy of
 * the list, so an observer may unsubscribe while it is being notified. OnCompleted empties the
 * list after telling every observer.
 */
using System;
using System.Collections.Generic;

namespace com.belvaro.rtnetwork
{
    /// <summary>
    /// A stream of messages that observers subscribe to; disposing the subscription ends it.
    /// </summary>
    public class MessageSubject<T>
    {
        private readonly List<UniRx.IObserver<T>> mObservers = new List<UniRx.IObserver<T>>();

        public IDisposable Subscribe(UniRx.IObserver<T> observer)
        {
            // The same observer subscribed twice is added twice and notified twice, and each
            // handle removes one of those entries.
            mObservers.Add(observer);
            return new Subscription(this, observer);
        }

        public void OnNext(T value)
        {
            foreach (var o in mObservers.ToArray())
            {
                o.OnNext(value);
            }
        }

        public void OnError(Exception e)
        {
            foreach (var o in mObservers.ToArray())
            {
                o.OnError(e);
            }
        }

        public void OnCompleted()
        {
            foreach (var o in mObservers.ToArray())
            {
                o.OnCompleted();
            }
            mObservers.Clear();
        }

        private class Subscription : IDisposable
        {
            private MessageSubject<T> mSubject;
            private UniRx.IObserver<T> mObserver;

            public Subscription(MessageSubject<T> subject, UniRx.IObserver<T> observer)
            {
                mSubject = subject;
                mObserver = observer;
            }

            public void Dispose()
            {
                // Setting the subject to null makes a repeated Dispose do nothing, so one handle
                // never removes more than one entry.
                if (mSubject != null)
                {
                    mSubject.mObservers.Remove(mObserver);
                    mSubject = null;
                }
            }
        }
    }
}
