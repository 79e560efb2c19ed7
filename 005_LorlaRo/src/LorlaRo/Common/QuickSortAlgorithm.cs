/*
 * Sorts arrays and lists of IComparable<T> items in place, ascending for both and descending for
 * lists. It uses Lomuto partitioning with the last element of each range as the pivot. Each public
 * entry point calls a recursive range sort, which partitions the range and then recurses on both
 * sides of the pivot's final slot. The sort is not stable, and already sorted or all-equal input
 * makes the recursion as deep as the item count.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    public static class QuickSortAlgorithm
    {

        public static void QuickSort<T>(T[] array) where T : System.IComparable<T>
        {
            // An empty array gives right = -1, so the range check stops at once; a null array
            // throws here on Length.
            QuickSort(array, 0, array.Length - 1);
        }
        private static void QuickSort<T>(T[] array, int left, int right) where T : System.IComparable<T>
        {
            // Ranges of zero or one item are already sorted and end the recursion.
            if (left < right)
            {
                int pivotIndex = Partition(array, left, right);
                QuickSort(array, left, pivotIndex - 1);
                QuickSort(array, pivotIndex + 1, right);
            }
        }
        /// <summary>
        /// Items smaller than the pivot are moved to the front of the range, with i marking the
        /// last of them, and the pivot is then swapped into i + 1. For [3, 1, 2] the pivot 2 swaps
        /// 1 forward, giving [1, 3, 2], then [1, 2, 3], and index 1 is returned.
        /// </summary>
        private static int Partition<T>(T[] array, int left, int right) where T : System.IComparable<T>
        {
            T pivot = array[right];
            int i = left - 1;
            for (int j = left; j <= right - 1; j++)
            {
                if (array[j].CompareTo(pivot) < 0)
                {
                    i++;
                    Swap(array, i, j);
                }
            }
            Swap(array, i + 1, right);
            return i + 1;
        }
        private static void Swap<T>(T[] array, int i, int j)
        {
            T temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }


        public static void QuickSort<T>(List<T> list) where T : System.IComparable<T>
        {
            QuickSort(list, 0, list.Count - 1);
        }
        private static void QuickSort<T>(List<T> list, int left, int right) where T : System.IComparable<T>
        {
            if (left < right)
            {
                int pivotIndex = Partition(list, left, right);
                QuickSort(list, left, pivotIndex - 1);
                QuickSort(list, pivotIndex + 1, right);
            }
        }
        private static int Partition<T>(List<T> list, int left, int right) where T : System.IComparable<T>
        {
            T pivot = list[right];
            int i = left - 1;
            for (int j = left; j <= right - 1; j++)
            {
                if (list[j].CompareTo(pivot) < 0)
                {
                    i++;
                    Swap(list, i, j);
                }
            }
            Swap(list, i + 1, right);
            return i + 1;
        }
        private static void Swap<T>(List<T> list, int i, int j)
        {
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }


        public static void QuickSortDecrescente<T>(List<T> list) where T : System.IComparable<T>
        {
            QuickSortDecrescente(list, 0, list.Count - 1);
        }
        private static void QuickSortDecrescente<T>(List<T> list, int left, int right) where T : System.IComparable<T>
        {
            if (left < right)
            {
                int pivotIndex = PartitionDecrescente(list, left, right);
                QuickSortDecrescente(list, left, pivotIndex - 1);
                QuickSortDecrescente(list, pivotIndex + 1, right);
            }
        }
        /// <summary>
        /// Mirrors Partition but moves items greater than the pivot forward, so larger values end
        /// up first.
        /// </summary>
        private static int PartitionDecrescente<T>(List<T> list, int left, int right) where T : System.IComparable<T>
        {
            T pivot = list[right];
            int i = left - 1;
            for (int j = left; j <= right - 1; j++)
            {
                if (list[j].CompareTo(pivot) > 0)
                {
                    i++;
                    Swap(list, i, j);
                }
            }
            Swap(list, i + 1, right);
            return i + 1;
        }

    }
}
