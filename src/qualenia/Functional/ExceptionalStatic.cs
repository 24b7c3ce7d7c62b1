/*
 * Every helper decides by checking Exception for null, so a result counts as failed only when an
 * exception is attached. A null value with no exception is a success. Select runs its function
 * through From, so a throwing projection becomes a failure instead of escaping to the caller.
 */
using System;

namespace qualenia.Functional
{
    /// <summary>
    /// Making and chaining Exceptional values: With a value, Raise an error, From a function that
    /// may throw; SelectMany/Select (so query syntax works) pass an error on untouched.
    /// </summary>
    public static class Exceptional
    {
        public static Exceptional<T> With<T>(T value)
        {
            return new Exceptional<T>(value);
        }

        public static Exceptional<T> Raise<T>(string message)
        {
            return new Exceptional<T>(new Exception(message));
        }

        public static Exceptional<T> Raise<T>(Exception ex)
        {
            return new Exceptional<T>(ex);
        }

        public static Exceptional<T> From<T>(Func<T> f)
        {
            try
            {
                return new Exceptional<T>(f());
            }
            catch (Exception ex)
            {
                return new Exceptional<T>(ex);
            }
        }

        public static Exceptional<U> Select<T, U>(this Exceptional<T> e, Func<T, U> f)
        {
            return e.Exception != null ? new Exceptional<U>(e.Exception) : From(() => f(e.Value));
        }

        public static Exceptional<V> SelectMany<T, U, V>(this Exceptional<T> e, Func<T, Exceptional<U>> f, Func<T, U, V> project)
        {
            // A query such as "from a in x from b in f(a) select g(a, b)" compiles to this call,
            // and project still sees the outer value.
            return e.SelectMany(t => f(t).Select(u => project(t, u)));
        }

        public static void MatchAction<T>(this Exceptional<T> e, Action<T> value, Action<Exception> exception)
        {
            if (e.Exception != null)
            {
                exception(e.Exception);
            }
            else
            {
                value(e.Value);
            }
        }

        public static Option<T> ToOption<T>(this Exceptional<T> e)
        {
            // A successful null value also becomes None, because Option.Return maps null to None.
            return e.Exception != null ? Option<T>.None : Option.Return(e.Value);
        }
    }
}
