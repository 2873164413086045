// Stand-in for the maker's Landeno.IO.FileUtilities (not to be had): version comparing and whole-file reading and writing.
using System;
using System.IO;

namespace Landeno.IO
{
    /// <summary>
    /// File and version utilities.
    /// </summary>
    public static class FileUtilities
    {
        /// <summary>
        /// Compares two dotted versions part by part: 1 when the first is newer, 0 when equal, -1 when older.
        /// </summary>
        public static int CompareVersion(string firstVersion, string secondVersion)
        {
            int[] first = VersionToInts(firstVersion);
            int[] second = VersionToInts(secondVersion);
            for (int i = 0; i < Math.Max(first.Length, second.Length); i++)
            {
                int firstPart = i < first.Length ? first[i] : 0;
                int secondPart = i < second.Length ? second[i] : 0;
                if (firstPart != secondPart)
                    return firstPart > secondPart ? 1 : -1;
            }
            return 0;
        }

        /// <summary>
        /// The dotted parts of a version as numbers; a null or empty version is 0.0.0.0.
        /// </summary>
        public static int[] VersionToInts(string version)
        {
            if (string.IsNullOrEmpty(version))
                return new int[] { 0, 0, 0, 0 };
            return Array.ConvertAll(version.Split('.'), int.Parse);
        }

        /// <summary>
        /// Writes the bytes to the file.
        /// </summary>
        public static void BytesToFile(byte[] data, string fileName)
        {
            File.WriteAllBytes(fileName, data);
        }

        /// <summary>
        /// Reads the whole file.
        /// </summary>
        public static byte[] FileToBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
    }
}
