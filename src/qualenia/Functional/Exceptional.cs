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
    }
}
