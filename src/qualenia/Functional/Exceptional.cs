using System;

namespace qualenia.Functional
{
    /// <summary>
    /// The value of a computation, or the exception it threw.
    /// </summary>
    public class Exceptional<T>
    {
        public readonly T Value;
        public readonly Exception Exception;

        public Exceptional(T value)
        {
            Value = value;
        }

        public Exceptional(Exception ex)
        {
            Exception = ex;
        }

        public R Match<R>(Func<T, R> value, Func<Exception, R> exception)
        {
            return Exception != null ? exception(Exception) : value(Value);
        }

        /// <summary>
        /// The next computation on the value; an exception passes through.
        /// </summary>
        public Exceptional<U> SelectMany<U>(Func<T, Exceptional<U>> f)
        {
            if (Exception != null)
            {
                return new Exceptional<U>(Exception);
            }
            try
            {
                return f(Value);
            }
            catch (Exception ex)
            {
                return new Exceptional<U>(ex);
            }
        }
    }
}
