using System;

namespace Qualenia.Object
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// A new instance of the type named by the string (full name, this assembly or the core
        /// library), which must be a T.
        /// </summary>
        public static T CreateFromString<T>(this string typeName) where T : class
        {
            Type t = Type.GetType(typeName);
            if (t == null)
            {
                throw new TypeLoadException("no type " + typeName);
            }
            T o = Activator.CreateInstance(t) as T;
            if (o == null)
            {
                throw new InvalidCastException(typeName + " is not a " + typeof(T).Name);
            }
            return o;
        }

        public static object CreateFromString(this string typeName)
        {
            return typeName.CreateFromString<object>();
        }
    }
}
