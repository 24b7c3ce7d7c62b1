/*
 * Keeps one Hashtable of arguments per Type in a static dictionary: Set stores or replaces it, and
 * Get returns it, removing it when reset is true, or returns the given default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
 
public class InitArgs
{
    public static void Set(Type typ, Hashtable args)
    {
        GlobalArgs[typ] = args;
    }

    public static Hashtable Get(Type typ, bool reset, Hashtable def)
    {
        if (GlobalArgs.ContainsKey(typ))
        {
            Hashtable v = GlobalArgs[typ];
            if(reset)
                GlobalArgs.Remove(typ);
            return v;
        }
        return def;
    }

    private static Dictionary<Type, Hashtable> GlobalArgs = new Dictionary<Type, Hashtable>();
}
