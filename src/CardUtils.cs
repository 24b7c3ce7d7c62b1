using System.Collections.Generic;
using com.belvaro;

public static class CardUtils
{
    /// <summary>
    /// Shuffles the list in place with the given random numbers (Fisher-Yates).
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, QualeniaRandom r)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = r.Next(i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }
}
