/*
 * MinMax stores a serializable pair of bounds, and RandomEx draws a value between them with
 * UnityEngine.Random.
 */
using System;
using UnityEngine;

namespace DockStation
{
    [Serializable]
    public class MinMax<T>
    {
        public T min;
        public T max;

        public MinMax(T min, T max)
        {
            this.min = min;
            this.max = max;
        }

        public override string ToString()
        {
            return "min: " + min + ", max: " + max;
        }
    }

    public static class RandomEx
    {
        public static float Range(MinMax<float> minMax)
        {
            return UnityEngine.Random.Range(minMax.min, minMax.max);
        }

        public static int Range(MinMax<int> minMax)
        {
            // The int overload never returns max: MinMax(1, 4) yields 1, 2 or 3, while the float
            // overload can return max.
            return UnityEngine.Random.Range(minMax.min, minMax.max);
        }
    }
}
