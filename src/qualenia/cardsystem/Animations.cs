/*
 * Wraps a plain delegate as a step of the animation queue. Its Play runs the action and finishes
 * in the same coroutine step, without waiting a frame.
 */
using System;
using System.Collections;

namespace qualenia.cardsystem
{
    public static class Animations
    {
        /// <summary>
        /// An action as a step of the animation queue.
        /// </summary>
        public static IQualeniaAnim Action(System.Action action)
        {
            return new ActionAnim(action);
        }

        private class ActionAnim : IQualeniaAnim
        {
            private System.Action mAction;

            public ActionAnim(System.Action action)
            {
                mAction = action;
            }

            public IEnumerator Play(QualeniaAnimHelper helper)
            {
                // The action runs when Play's enumerator is first advanced, not when the step is
                // created, and the helper is not used.
                mAction();
                yield break;
            }
        }
    }
}
