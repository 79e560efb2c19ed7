/*
 * Combines arrays end to end and copies a slice of an array into a new array.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    public static class Arrays
    {
        /// <summary>
        /// Array1 is resized and array2 is copied into its tail, so lengths 3 and 2 give 5 items.
        /// </summary>
        public static T[] MargeArray<T>(T[] array1, T[] array2)
        {
            int array1Lenght = array1.Length;
            Array.Resize(ref array1, array1Lenght + array2.Length);
            System.Array.Copy(array2, 0, array1, array1Lenght, array2.Length);
            return array1;
        }

        /// <summary>
        /// Summing the lengths first means one resize is enough; copyAt then moves past each block,
        /// so base 2 with blocks of 3 and 1 copies them at 2 and 5.
        /// </summary>
        public static T[] MargeArrays<T>(T[] array1, List<T[]> arrays)
        {
            int array1Lenght = array1.Length;
            int additionalLenght = 0;
            for (int i = 0; i < arrays.Count; i++)
            {
                additionalLenght += arrays[i].Length;
            }
            Array.Resize(ref array1, array1Lenght + additionalLenght);

            int copyAt = array1Lenght;
            for (int i = 0; i < arrays.Count; i++)
            {
                Array.Copy(arrays[i], 0, array1, copyAt, arrays[i].Length);
                copyAt += arrays[i].Length;
            }
            return array1;
        }

        /// <summary>
        /// Array.Copy throws when offset plus length runs past the end of the source.
        /// </summary>
        public static T[] SubArray<T>(this T[] array, int offset, int length)
        {
            T[] result = new T[length];
            Array.Copy(array, offset, result, 0, length);
            return result;
        }
    }
}
