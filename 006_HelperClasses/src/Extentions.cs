using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace HelperClasses
{
    public static class Extentions
    {
        public static int Remove<T>(this ObservableCollection<T> coll, Func<T, bool> condition)
        {
            // Matches are collected into a list first so the collection isn't changed while Where
            // is still enumerating it.
            var itemsToRemove = coll.Where(condition).ToList();

            foreach (var itemToRemove in itemsToRemove)
            {
                try
                {
                    coll.Remove(itemToRemove);
                }
                catch (Exception)
                {
                }
            }

            // Returns the number of matches, which counts items even if their removal threw.
            return itemsToRemove.Count;
        }

        public static bool Exists<T>(this IList<T> list, T item)
        {
            // Calls Equals on each element, so a null element in the list throws.
            return list.Any(x => x.Equals(item));
        }

        private static object editLock = new object();

        public static void Sort<T>(this ObservableCollection<T> collection) where T : IComparable
        {
            List<T> sorted = collection.OrderBy(x => x).ToList();
            // Each sorted item is moved to its slot in turn. IndexOf searches from slot i, past
            // the items already placed, so duplicates stay correct. Each Move raises a change
            // notification.
            for (int i = 0; i < sorted.Count(); i++)
                collection.Move(collection.ToList().IndexOf(sorted[i], i), i);
        }
    }
}
