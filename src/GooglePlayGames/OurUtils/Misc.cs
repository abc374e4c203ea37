namespace GooglePlayGames.OurUtils
{
    using System;

    /// <summary>
    /// OurUtils provides some basic helper extension methods to make C# programming easier on Unity.
    /// </summary>
    public static class Misc
    {
        /// <summary> Compares two buffers of bytes for equality of contents.</summary>
        public static bool BuffersAreIdentical(byte[] a, byte[] b)
        {
            // Equal references cover both arrays being null and the same instance.
            if (a == b)
            {
                return true;
            }

            // Only one side can be null here.
            if (a == null || b == null)
            {
                return false;
            }

            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get a new array containing a subset of the bytes passed in.
        /// </summary>
        /// <returns>The subset bytes.</returns>
        /// <param name="array">Array.</param>
        /// <param name="offset">Offset.</param>
        /// <param name="length">Length.</param>
        public static byte[] GetSubsetBytes(byte[] array, int offset, int length)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            // The offset must index an existing element, so an empty array always throws, even
            // when length is 0.
            if (offset < 0 || offset >= array.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            // Writing the check as a subtraction keeps offset + length from overflowing. For a
            // length of 10 and an offset of 4, length may be at most 6.
            if (length < 0 || array.Length - offset < length)
            {
                throw new ArgumentOutOfRangeException("length");
            }

            if (offset == 0 && length == array.Length)
            {
                // The whole range returns the input instance itself, not a copy. Writes to the
                // result change the input.
                return array;
            }

            byte[] bytes = new byte[length]; 
            Array.Copy(array, offset, bytes, 0, length);
            return bytes;
        }

        /// <summary>
        /// Verifies the parameter is not null.
        /// </summary>
        /// <returns>The not null.</returns>
        /// <param name="value">Value.</param>
        /// <typeparam name="T">Type of parameter.</typeparam>
        public static T CheckNotNull<T>(T value)
        {
            // For a non-nullable value type this comparison is always false, so the method never
            // throws.
            if (value == null)
            {
                throw new ArgumentNullException();
            }

            return value;
        }

        /// <summary>
        /// Verifies the parameter is not null.
        /// </summary>
        /// <returns>The not null.</returns>
        /// <param name="value">Value.</param>
        /// <param name="paramName">Parameter name.</param>
        /// <typeparam name="T">Type of parameter.</typeparam>
        public static T CheckNotNull<T>(T value, string paramName)
        {
            // This behaves like the overload above, but paramName is passed into the exception.
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }

            return value;
        }
    }
}
