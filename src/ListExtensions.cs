/*
 * Shuffles the list in place with Fisher–Yates swaps, repeated passes times. The integer
 * Random.Range excludes its upper bound, so j is between 0 and i; zero passes leave the list
 * unchanged.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// mélange la liste sur place, passes fois
    /// </summary>
    public static void Shuffle<T>(this IList<T> list, int passes)
    {
        for (int p = 0; p < passes; p++)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
