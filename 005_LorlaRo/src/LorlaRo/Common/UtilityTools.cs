/*
 * Builds a pronounceable random name from alternating consonant and vowel strings, capitalizing
 * the first consonant.
 */
using System;

namespace LorlaRo.Common
{

    public static class UtilityTools
    {
        static public string GenerateRandomName(int len)
        {
            System.Random random = new System.Random();
            string[] consonants = { "b", "c", "d", "f", "g", "h", "j", "k", "l", "m", "l", "n", "p", "q", "r", "s", "sh", "zh", "t", "v", "w", "x" };
            string[] vowels = { "a", "e", "i", "o", "u", "ae", "y" };
            string name = "";

            name += consonants[random.Next(consonants.Length)].ToUpper();
            name += vowels[random.Next(vowels.Length)];

            // Each pass advances i twice and adds one consonant and one vowel, so len counts
            // slots, not letters: len 4 adds one extra pair, and len 2 or less gives a single
            // pair.
            for (int i = 2; i < len; i++)
            {
                name += consonants[random.Next(consonants.Length)];
                i++;
                name += vowels[random.Next(vowels.Length)];
            }

            return name;
        }
    }
}
