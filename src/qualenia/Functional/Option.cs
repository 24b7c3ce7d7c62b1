/*
 * Holds an optional value in a struct whose flag is set only when the constructor receives a
 * non-null value, so a null value and a default Option both read as None. Value throws when empty,
 * while Match and MatchAction pick a branch without that risk.
 */
using System;

namespace qualenia.Functional
{
    /// <summary>
    /// A value that may be missing.
    /// </summary>
    public struct Option<T>
    {
        private readonly T mValue;
        private readonly bool mSome;

        public Option(T value)
        {
            mValue = value;
            // For a value type such as int the check is always true, so Option<int>(0) is Some.
            mSome = value != null;
        }

        public static Option<T> None
        {
            get { return new Option<T>(); }
        }

        public bool IsSome
        {
            get { return mSome; }
        }

        public T Value
        {
            get
            {
                if (!mSome)
                {
                    throw new InvalidOperationException("Option has no value");
                }
                return mValue;
            }
        }

        public R Match<R>(Func<T, R> some, Func<R> none)
        {
            return mSome ? some(mValue) : none();
        }

        public void MatchAction(Action<T> some, Action none)
        {
            if (mSome)
            {
                some(mValue);
            }
            else
            {
                none();
            }
        }
    }

    public static class Option
    {
        /// <summary>
        /// Some(value), or None for null.
        /// </summary>
        public static Option<T> Return<T>(T value)
        {
            return new Option<T>(value);
        }

        public static Option<T> None<T>()
        {
            return Option<T>.None;
        }
    }
}
