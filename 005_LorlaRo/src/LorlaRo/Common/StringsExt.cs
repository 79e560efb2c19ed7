/*
 * String extensions for file names and display text: removing or replacing characters that cannot
 * be used in paths, stripping spaces, changing the case of the first letter, dropping a file
 * extension, and formatting a distance in metres as metres or kilometres.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace LorlaRo.Common
{
    public static class StringsExt
    {
        #region FileSystem

        public static string ReplaceInvalidFileNameChars(this string filename)
        {
            // Splitting on the platform's invalid file-name characters and joining the pieces with
            // nothing deletes those characters.
            return string.Join(string.Empty, filename.Split(Path.GetInvalidFileNameChars()));

        }

        /// <summary>
        /// Replaces newlines, slashes, backslashes, pipes, colons, angle brackets, asterisks and
        /// double quotes with '_', and also spaces unless admitSpaces is true; null or empty input
        /// gives an empty string.
        /// </summary>
        public static string GetCleanedStringReplacing_(this string text, bool admitSpaces = false)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var cleanedString = text.Replace("\n", "_").Replace("/", "_")
                .Replace("\\", "_").Replace("|", "_").Replace(":", "_").Replace(">", "_").Replace("<", "_").Replace("*", "_").Replace("\"", "_");

            if (admitSpaces == false)
                cleanedString = cleanedString.Replace(" ", "_");

            return cleanedString;
        }

        #endregion

        /// <summary>
        /// Removes all spaces of the string.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        public static string Trim(this string text,bool all)
        {
            // Removes every space character; tabs and other whitespace are left in place.
            return text.Replace(" ","");
        }

        public static bool HasCompliantCharacters(this string text)
        {
            // True when cleaning with spaces allowed changes nothing; an empty string passes, and
            // null fails because it is cleaned to an empty string.
            return text == text.GetCleanedStringReplacing_(true);
        }

        public static string FirstLetterCap(this string text)
        {
            // Needs at least one character; an empty string makes Substring throw.
            return text.Substring(0, 1).ToUpper() + text.Substring(1);
        }

        public static string FirstLetterUncap(this string text)
        {
            return text.Substring(0, 1).ToLower() + text.Substring(1);
        }

        /// <summary>Remove Extension
        /// <para>'Exemple.png' turns into 'Exemple'</para>
        /// </summary>
        /// <param name="text"></param>
		public static string RemoveExtension(this string text)
        {
            if (text == null)
                return null;

            // Cuts at the last dot, so "archive.tar.gz" gives "archive.tar", and a path like
            // "dir.v1/file" is cut inside the folder name.
            int _lastIndexOf = text.LastIndexOf(".");
            if (_lastIndexOf < 0)
                return text;
            else
                return text.Substring(0, _lastIndexOf);
}
        /// <summary>
        /// From 100,000 m up, whole kilometres are shown, and from 1,000 m up, one decimal, so
        /// 1,240 gives "1.2km"; smaller values show whole metres.
        /// </summary>
        public static string DistanceToKm(float num)
        {
            if (num >= 100000)
                return (num / 1000).ToString("0km");
            if (num >= 1000)
                return (num / 1000).ToString("0.#km");
            return num.ToString("0m");
        }
    }
}
