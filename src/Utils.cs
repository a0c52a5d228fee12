/*
 * The Shuffle extension reorders a list in place with the Fisher–Yates method and one shared
 * random generator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public static class Utils
{
    private static System.Random rng = new System.Random();

    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // k is drawn from 0 to n inclusive, so each position can also keep its own item.
            int k = rng.Next(n + 1);
            T temp = list[k];
            list[k] = list[n];
            list[n] = temp;
        }
    }
}
