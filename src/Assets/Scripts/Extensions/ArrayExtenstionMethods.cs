using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Extensions
{
    public static class ArrayExtenstionMethods
    {
        #region Basic

        public static string ContentsToString(this Array thisArray)
        {
            return ContentsToString(thisArray, ", ");
        }

        /// <summary>
        /// Empty array gives an empty string. The trailing delimiter is stripped only when at least
        /// one delimiter's worth of text was appended.
        /// </summary>
        public static string ContentsToString(this Array thisArray, string delimiter)
        {
            StringBuilder collectionContent = new StringBuilder();

            foreach (object element in thisArray)
            {
                collectionContent.Append(element + delimiter);
            }

            if (collectionContent.Length >= delimiter.Length)
            {
                // remove ending delimiter
                collectionContent.Remove(collectionContent.Length - delimiter.Length, delimiter.Length);
            }

            return collectionContent.ToString();
        }

        /// <summary>
        /// Creates a new array of the same type, same elements and with a newElement added in it's last position.
        /// </summary>
        /// <typeparam name="T">Type of element in the collection.</typeparam>
        /// <param name="thisArray">The original array to wich the element will be added.</param>
        /// <param name="newElement">The element to be added.</param>
        /// <returns>A copy of thisArray with the element added.</returns>
        public static T[] Add<T>(this T[] thisArray, T newElement)
        {
            // A null source yields null instead of throwing; a null newElements still throws.
            if (thisArray == null)
                return null;

            T[] newArray = new T[thisArray.Length + 1];
            Array.Copy(thisArray, newArray, thisArray.Length);
            newArray[newArray.Length - 1] = newElement;
            return newArray;
        }

        /// <summary>
        /// Creates a new array of the same type, same elements and with a new collection of elements added to the end.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The original array to which the elements will be added.</param>
        /// <param name="newElements">The elements to be added.</param>
        /// <returns>A copy of thisArray with the elements added.</returns>
        public static T[] Add<T>(this T[] thisArray, T[] newElements)
        {
            if (thisArray == null)
                return null;

            T[] newArray = new T[thisArray.Length + newElements.Length];
            Array.Copy(thisArray, newArray, thisArray.Length);
            for (int i = 0; i < newElements.Length; i++)
            {
                newArray[thisArray.Length + i] = newElements[i];
            }
            return newArray;
        }

        /// <summary>
        /// Creates a new array with same elements as the original, but without the element on the specified index
        /// (i.e. after invoking this method, the length of the returned array is one less than the original).
        /// </summary>
        /// <typeparam name="T">Type of element in the collection.</typeparam>
        /// <param name="thisArray">The original array to wich the element will be removed.</param>
        /// <param name="indexToRemove">The index to remove. Must be lower than the array's length and >= 0.</param>
        /// <returns>A copy of thisArray with the element removed.</returns>
        public static T[] Remove<T>(this T[] thisArray, int indexToRemove)
        {
            // An out-of-range index returns the same array instance, not a copy. Negative indexes
            // are not checked.
            if (indexToRemove >= thisArray.Length)
            {
                return thisArray;
            }

            T[] newArray = new T[thisArray.Length - 1];
            for (int i = 0; i < thisArray.Length; i++)
            {
                if (i < indexToRemove)
                {
                    newArray[i] = thisArray[i];
                }
                else if (i > indexToRemove)
                {
                    newArray[i - 1] = thisArray[i];
                }
            }

            return newArray;
        }

        /// <summary>
        /// Creates a new array with all the elements of the original array except the specified element
        /// (i.e. after invoking this method, the length of the returned array is one less than the original).
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The original array from which the element will be removed.</param>
        /// <param name="elementToRemove">The element to remove.</param>
        /// <returns>A copy of this array with the element removed.</returns>
        public static T[] Remove<T>(this T[] thisArray, T elementToRemove)
        {
            // Removes every occurrence, not only the first, e.g. [1,2,1,3] minus 1 gives [2,3].
            // Calls Equals on each element, so a null element throws.
            T[] newArray = new T[thisArray.Length];
            int skipped = 0;
            for (int i = 0; i < thisArray.Length; i++)
            {
                if (thisArray[i].Equals(elementToRemove))
                {
                    skipped++;
                }
                else
                {
                    newArray[i - skipped] = thisArray[i];
                }
            }

            //Avoid returning holes
            Array.Resize(ref newArray, newArray.Length - skipped);

            return newArray;
        }
        #endregion

        #region RandomPicking

        /// <summary>
        /// Gets a random element from a collection. Just a convenience call to Random.Range within the scope of the extenstion class.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The collection from which the element will be picked.</param>
        /// <returns>A randomly picked element.</returns>
        public static T GetRandomElement<T>(this T[] thisArray)
        {
            // An empty array yields default(T) instead of an exception.
            if (thisArray.Length <= 0)
                return default(T);
            return thisArray[UnityEngine.Random.Range(0, thisArray.Length)];
        }

        /// <summary>
        /// Returns a random element in the collection that is not the specified element.
        /// Returns null if all elements are equals to the specified element.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The collection from which to pick an element.</param>
        /// <param name="excludedElement">The element to ignore in the random selection.</param>
        /// <returns>A random element from the collection, which is NOT the specified excludedElement.</returns>
        public static T GetRandomElement<T>(this T[] thisArray, T excludedElement)
        {
            if (thisArray.Length <= 0)
                return default(T);
            if (thisArray.Length == 1 && Equals(thisArray[0], excludedElement))
                return default(T);
            // Checked up front because otherwise the retry loop below would never end when every
            // element is excluded.
            if (Array.TrueForAll(thisArray, element => Equals(element, excludedElement)))
                return default(T);
            T result = thisArray[UnityEngine.Random.Range(0, thisArray.Length)];
            while (Equals(result, excludedElement))
            {
                result = thisArray[UnityEngine.Random.Range(0, thisArray.Length)];
            }

            return result;
        }

        public static T[] GetRandomElements<T>(this T[] thisArray, int numberOfElements, bool exclusivePicksOnly = true)
        {
            // Asking for all or more elements returns a full shuffle of the array's length, not
            // numberOfElements items.
            if(exclusivePicksOnly && numberOfElements >= thisArray.Length)
            {
                int collectionLength = thisArray.Length;
                T[] shuffledArray = new T[collectionLength];
                for(int i = 0; i < collectionLength; i++)
                {
                    int pickedIndex = UnityEngine.Random.Range(0, thisArray.Length);
                    shuffledArray[i] = thisArray[pickedIndex];
                    // Removes the picked slot only, so duplicates all end up in the result.
                    thisArray = thisArray.Remove<T>(pickedIndex);
                }

                return shuffledArray;
            }
            else
            {
                T[] resultArray = new T[numberOfElements];
                // Filled with -1 so no real index is treated as already picked; index 0 would
                // otherwise look taken.
                int[] pickedIndexes = new int[numberOfElements];
                for(int i = 0; i < numberOfElements; i++)
                    pickedIndexes[i] = -1;
                for(int i = 0; i < numberOfElements; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, thisArray.Length);
                    // Rejection sampling; with exclusive picks this is only reached when
                    // numberOfElements is below the length, so it ends.
                    while(exclusivePicksOnly && IndexOf<int>(pickedIndexes, randomIndex) >= 0)
                    {
                        randomIndex = UnityEngine.Random.Range(0, thisArray.Length);
                    }

                    pickedIndexes[i] = randomIndex;
                    resultArray[i] = thisArray[randomIndex];
                }

                return resultArray;
            }
        }

        public static List<T> GetRandomElements<T>(this List<T> thisList, int numberOfElements, bool exclusivePicksOnly = true)
        {
            // Picks from a copy, so the caller's list is left as it was.
            if(exclusivePicksOnly && numberOfElements >= thisList.Count)
            {
                thisList = new List<T>(thisList);
                List<T> shuffledList = new List<T>(thisList.Count);
                while(thisList.Count > 0)
                {
                    T pickedValue = thisList[UnityEngine.Random.Range(0, thisList.Count)];
                    shuffledList.Add(pickedValue);
                    // List.Remove drops the first equal item, so duplicates still all end up in
                    // the result.
                    thisList.Remove(pickedValue);
                }
				return shuffledList;
            }
            else
            {
                List<T> resultList = new List<T>(numberOfElements);
                int[] pickedIndexes = new int[numberOfElements];
                for(int i = 0; i < numberOfElements; i++)
                    pickedIndexes[i] = -1;
                for(int i = 0; i < numberOfElements; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, thisList.Count);
                    while(exclusivePicksOnly && IndexOf<int>(pickedIndexes, randomIndex) >= 0)
                    {
                        randomIndex = UnityEngine.Random.Range(0, thisList.Count);
                    }

                    pickedIndexes[i] = randomIndex;
                    resultList.Add(thisList[randomIndex]);
                }

                return resultList;
            }
        }

        #endregion

        /// <summary>
        /// Gets the index of the specified element, if it exists in the array.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The collection to search the element.</param>
        /// <param name="element">The element to find within the collection.</param>
        /// <returns>The index of the element in the array.</returns>
        public static int IndexOf<T>(this T[] thisArray, T element)
        {
            return Array.IndexOf(thisArray, element);
        }

        /// <summary>
        /// Determines whether a collection contains a specified element.
        /// </summary>
        /// <typeparam name="T">Type of element in collections.</typeparam>
        /// <param name="thisArray">The array for which the query operation is evaluated.</param>
        /// <param name="element">The element to locate in the collection.</param>
        /// <returns>true if element is found in the current collection, otherwise false.</returns>
        public static bool Contains<T>(this T[] thisArray, T element)
        {
            return Array.IndexOf(thisArray, element) >= 0;
        }

        /// <summary>
        /// Returns a new array with the same elements as the original collection. Only valid for single dimension collections.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The original array to be copied.</param>
        /// <returns>A copied array of the original one.</returns>
        public static T[] GetShallowCopy<T>(this T[] thisArray)
        {
            T[] resultArray = new T[thisArray.Length];
            for (int i = 0; i < thisArray.Length; i++)
            {
                resultArray[i] = thisArray[i];
            }

            return resultArray;
        }

        /// <summary>
        /// Detects new elements in a collection.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The original collection to be tested.</param>
        /// <param name="previousCollection">The old collection, which should not contain any element of the original one.</param>
        /// <returns>A collection containing all elements from the original array that were not in the previous collection.</returns>
        public static T[] GetNewElementsInCollection<T>(this T[] thisArray, T[] previousCollection)
        {
            // Uses Array.IndexOf equality; each duplicate in thisArray that is absent from the
            // previous collection is reported again.
            List<T> newElements = new List<T>(thisArray.Length);
            for (int i = 0; i < thisArray.Length; i++)
            {
                T element = thisArray[i];
                if (previousCollection.IndexOf<T>(element) == -1)
                {
                    newElements.Add(element);
                }
            }

            return newElements.ToArray();
        }

        /// <summary>
        /// Detects missing elements in a collection.
        /// </summary>
        /// <typeparam name="T">Type of elements in the collection.</typeparam>
        /// <param name="thisArray">The current collection.</param>
        /// <param name="previousCollection">The old collection from which elements might have been removed since.</param>
        /// <returns>A collection containing all elements that were in the previous collection but are not anymore.</returns>
        public static T[] GetMissingElementsInCollection<T>(this T[] thisArray, T[] previousCollection)
        {
            List<T> missingElements = new List<T>(previousCollection.Length);
            for (int i = 0; i < previousCollection.Length; i++)
            {
                T element = previousCollection[i];
                if (thisArray.IndexOf<T>(element) == -1)
                {
                    missingElements.Add(element);
                }
            }

            return missingElements.ToArray();
        }
    }
}
