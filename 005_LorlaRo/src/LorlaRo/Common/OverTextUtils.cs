/*
 * Static helpers that turn values into display text. Dot-separated words are wrapped into lines or
 * spaced out, and large numbers are shortened with K, M and B suffixes. Names and wallet-style
 * strings are shortened, and byte arrays are converted to hex and strings checked as hex. The
 * methods keep no state, and only IsHex depends on another of them (RemoveHexPrefix).
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace LorlaRo.Common
{
    public static class OverTextUtils
    {
        /// <summary>
        /// Builds lines from dot-separated words and starts a new line whenever the running letter
        /// count passes the limit, restarting the count with that word; dots are not counted. For
        /// "alpha.beta.gamma" and 13 the counts are 5, 9 and then 14, giving "alpha.beta.\ngamma"
        /// once the trailing dot is cut.
        /// </summary>
        public static string GetThreeWordsStringText(string text, int lettersBeforeSplit = 13)
        {
            string[] _words = text.Split('.');
            text = "";
            int _charNumber = 0;

            for (int i = 0; i < _words.Length; i++)
            {
                _charNumber += _words[i].Length;

                if (_charNumber > lettersBeforeSplit)
                {
                    _charNumber = _words[i].Length;
                    text += "\n" + _words[i] + ".";
                }
                else
                    text += _words[i] + ".";
            }

            // Every word was given a trailing dot, so the last one is dropped; empty input became
            // "." and so comes back empty.
            return text.Remove(text.Length - 1);
        }

        /// <summary>
        /// Adds a space after each dot, so "a.b.c" becomes "a. b. c"; null or empty input is
        /// returned as is.
        /// </summary>
        public static string GetThreeWordsStringSpaced(string text)
        {
            if (!string.IsNullOrEmpty(text))
                return text.Replace(".", ". ");

            return text;
        }

        /// <summary>
        /// Only values from 10,000 up get a suffix, with one decimal from 100 of a unit up and two
        /// below, rounded by the format. For example, 123,456 gives "123.5K" and 12,346 gives
        /// "12.35K". The decimal separator follows the current culture.
        /// </summary>
        public static string KiloFormatRounded(long num)
        {
            if (num >= 100000000000)
                return (num / 1000000000D).ToString("0.#B");
            if (num >= 1000000000)
                return (num / 1000000000D).ToString("0.##B");
            if (num >= 100000000)
                return (num / 1000000D).ToString("0.#M");
            if (num >= 1000000)
                return (num / 1000000D).ToString("0.##M");
            if (num >= 100000)
                return (num / 1000D).ToString("0.#K");
            if (num >= 10000)
                return (num / 1000D).ToString("0.##K");
            else if (num == 0)
                return "0";

            // Zero is handled above because the "#" pattern prints nothing for zero; negative
            // values also end here.
            return num.ToString("#");
        }

        /// <summary>
        /// Shortens from 1,000 up and truncates to two decimals instead of rounding, so 1,999 gives
        /// "1.99K" and 1,500 gives "1.5K".
        /// </summary>
        public static string KiloFormat(long num)
        {
            if (num >= 1000000000)
            {
                double decimalNumber = (num / 1000000000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "B";
            }
            if (num >= 1000000)
            {
                double decimalNumber = (num / 1000000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "M";
            }
            if (num >= 1000)
            {
                double decimalNumber = (num / 1000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "K";
            }
            else if (num == 0)
                return "0";

            return num.ToString("#");
        }

        /// <summary>
        /// Every suffix starts at one whole unit (1,000, a million, a billion) and allows two
        /// rounded decimals, e.g. 1,234.5 gives "1.23K"; smaller values, including fractions and
        /// negatives, print with up to two decimals.
        /// </summary>
        public static string KiloFormatRounded(double num)
        {
            if (num >= 1000000000)
                return (num / 1000000000D).ToString("0.##B");
            if (num >= 1000000)
                return (num / 1000000D).ToString("0.##M");
            if (num >= 1000)
                return (num / 1000D).ToString("0.##K");
            else if (num == 0)
                return "0";

            return num.ToString("0.##");
        }

        /// <summary>
        /// Truncates to two decimals at every tier, including positive values below 1,000, so 0.129
        /// gives "0.12"; only zero and negative values skip truncation.
        /// </summary>
        public static string KiloFormat(double num)
        {
            if (num >= 1000000000)
            {
                double decimalNumber = (num / 1000000000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "B";
            }
            if (num >= 1000000)
            {
                double decimalNumber = (num / 1000000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "M";
            }
            if (num >= 1000)
            {
                double decimalNumber = (num / 1000D);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString() + "K";
            }
            else if (num > 0)
            {
                double decimalNumber = (num);
                decimalNumber = Math.Truncate(decimalNumber * 100) / 100;

                return decimalNumber.ToString();
            }
            else if (num == 0)
                return "0";

            // Negative values end here and print with no decimals under the "#" pattern.
            return num.ToString("#");
        }

        /// <summary>
        /// Keeps the text before the first dot and appends a fixed domain suffix inside rich-text
        /// size and alpha tags. The size is actualFontSize times reduceFontFactor, so 40 and 0.5
        /// give &lt;size=20&gt;, and alpha is inserted after '#' as given.
        /// </summary>
        public static string SetHexNameWithAlphaDomain(string name, float actualFontSize, float reduceFontFactor, string alpha)
        {
            string[] _splitName = name.Split(char.Parse("."));
            float _reduceFontSize = actualFontSize * reduceFontFactor;
            return _splitName[0] + "<size=" + _reduceFontSize + "><alpha=#" + alpha + ">.selderex.eth</size>";

        }

        /// <summary>
        /// Spleet string and create a plot type of text string. By default is split at 5 leters then will take the last four letters that should go at the end of the string.
        /// </summary>
        /// <param name="originString">Split string to the last for numbers with "..." in between</param>
        public static string SplitWalletString(this string originString)
        {
            // The input needs at least nine characters or a Substring call throws;
            // "0x1234567890abcdef" becomes "0x123...cdef".
            string _firstPart = originString.Substring(0, 5);
            string _secondPart = originString.Substring(5);
            return _firstPart + "..." + _secondPart.Substring(_secondPart.Length - 4);
        }

        /// <summary>
        /// Convert this array of bytes into a lowercase hexadecimal string representation
        /// </summary>
        /// <param name="value">value to translate into a representation</param>
        /// <param name="prefix">true for starting with 0x</param>
        public static string ToHex(this byte[] value, bool prefix = false)
            => (prefix ? "0x" : "") + String.Concat(value.Select(b => b.ToString("x2")).ToArray());

        /// <summary>
        /// Returns weather or not the string is really in an hexadecimale format
        /// </summary>
        public static bool IsHex(this string value)
        {
            // Only a lowercase "0x" prefix is removed, so "0X1F" is rejected, while an empty
            // string or a bare "0x" counts as hex because the loop never runs.
            var removeHex = value.RemoveHexPrefix();

            foreach (var c in removeHex)
            {
                if (c >= '0' && c <= '9')
                    continue;

                if (c >= 'a' && c <= 'f')
                    continue;

                if (c >= 'A' && c <= 'F')
                    continue;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Removes the 0x prefix of the string
        /// </summary>
        public static string RemoveHexPrefix(this string value)
            => value.Substring(value.StartsWith("0x") ? 2 : 0);
    }
}
