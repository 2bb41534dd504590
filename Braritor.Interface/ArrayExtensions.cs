namespace Braritor.Interface
{
    /// <summary>
    /// Stores the extension methods of arrays.
    /// </summary>
    public static class ArrayExtensions
    {
        #region Extension Methods

        /// <summary>
        /// To fill the array with the specified filler.
        /// </summary>
        /// <typeparam name="T">The type of each item.</typeparam>
        /// <param name="originalArray">The original array to be used.</param>
        /// <param name="with">The value to be filled to the specific positions inside.</param>
        public static void Fill<T>(this T[] originalArray, T with)
        {
            // Every slot gets the same value, so with a reference type all entries share one
            // instance. An empty array is left unchanged.
            for (var i = 0; i < originalArray.Length; i++)
            {
                originalArray[i] = with;
            }
        }
        #endregion
    }
}
