using System;
using System.Collections.Generic;
using System.Globalization;
using LorlaRo.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The helpers of 005_LorlaRo/src/LorlaRo/Common that the other parts call.
    /// </summary>
    public class Part005CommonHelperTests
    {
        [Fact]
        public void TextHelpersConvertAsTheOtherPartsShowThem()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("ab", "a/b".ReplaceInvalidFileNameChars());
                Assert.Equal("my_file_v1_2_", "my file/v1:2*".GetCleanedStringReplacing_());
                Assert.Equal("my file_v1", "my file/v1".GetCleanedStringReplacing_(true));
                Assert.Equal(string.Empty, ((string)null).GetCleanedStringReplacing_());
                Assert.True("my file".HasCompliantCharacters());
                Assert.False("a|b".HasCompliantCharacters());
                Assert.Equal("abc", " a b c ".Trim(true));
                Assert.Equal("Hello", "hello".FirstLetterCap());
                Assert.Equal("hELLO", "HELLO".FirstLetterUncap());
                Assert.Equal("a.tar", "a.tar.gz".RemoveExtension());
                Assert.Equal("noext", "noext".RemoveExtension());
                Assert.Equal("250m", StringsExt.DistanceToKm(250));
                Assert.Equal("1.2km", StringsExt.DistanceToKm(1234));
                Assert.Equal("150km", StringsExt.DistanceToKm(150000));

                // KiloFormat truncates, KiloFormatRounded rounds.
                Assert.Equal("1.99K", OverTextUtils.KiloFormat(1999L));
                Assert.Equal("2K", OverTextUtils.KiloFormatRounded(1999d));
                Assert.Equal("1.23M", OverTextUtils.KiloFormat(1239999L));
                Assert.Equal("1.24M", OverTextUtils.KiloFormatRounded(1239999L));
                Assert.Equal("123.5K", OverTextUtils.KiloFormatRounded(123456L));
                Assert.Equal("2.5B", OverTextUtils.KiloFormat(2500000000L));
                Assert.Equal("999", OverTextUtils.KiloFormat(999L));
                Assert.Equal("0", OverTextUtils.KiloFormat(0L));
                Assert.Equal("12.34", OverTextUtils.KiloFormat(12.345d));

                Assert.Equal("0xab1...cdef", "0xab1234567890cdef".SplitWalletString());
                Assert.Throws<ArgumentOutOfRangeException>(() => "short".SplitWalletString());
                Assert.Equal("0x0aff", new byte[] { 0x0a, 0xff }.ToHex(true));
                Assert.Equal("0aff", new byte[] { 0x0a, 0xff }.ToHex());
                Assert.True("0xAbC19".IsHex());
                Assert.False("0xabz".IsHex());
                Assert.Equal("abc", "0xabc".RemoveHexPrefix());
                Assert.Equal("alpha.beta.\ngamma", OverTextUtils.GetThreeWordsStringText("alpha.beta.gamma"));
                Assert.Equal("alpha. beta", OverTextUtils.GetThreeWordsStringSpaced("alpha.beta"));
                Assert.Equal("name<size=10><alpha=#88>.selderex.eth</size>", OverTextUtils.SetHexNameWithAlphaDomain("name.any", 20f, 0.5f, "88"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void QuaternionHelpersComposeRotations()
        {
            Quaternion a = Quaternion.Euler(0f, 90f, 0f);
            Quaternion b = Quaternion.Euler(30f, 90f, 45f);

            AssertSameRotation(b, a * a.GetLocalRotationOffsetTo(b));
            AssertSameRotation(b, a.GetGlobalRotationOffsetTo(b) * a);
            AssertSameRotation(b, a * Quaternions.LocalRotationOffset(a, b));
            AssertSameRotation(b, Quaternions.GlobalRotationOffset(a, b) * a);
            AssertSameRotation(a, a.GetGlobalRotationOffsetFrom(b) * b);
            AssertSameRotation(a, b * a.GetLocalRotationOffsetFrom(b));
            AssertSameRotation(a.GetLocalFromGlobalRotation(a.GetGlobalFromLocalRotation(b)), b);
            AssertSameRotation(a * b, a.AddLocalRotationAndRetrieve(b));
            AssertSameRotation(b * a, a.AddGlobalRotationAndRetrieve(b));

            AssertClose(new Vector3(1f, 0f, 0f), a.GetGlobalFromLocalDirection(Vector3.forward));
            AssertClose(new Vector3(0f, 0f, 1f), a.GetLocalFromGlobalDirection(Vector3.right));

            // The pointer turns onto the target; with a reference vector the roll is fixed too.
            AssertClose(Vector3.right, Quaternions.PointVector(Vector3.forward, Vector3.right) * Vector3.forward);
            Quaternion pointing = Quaternions.PointVector(Vector3.forward, Vector3.down, Vector3.up, Vector3.right);
            AssertClose(Vector3.down, pointing * Vector3.forward);
            AssertClose(Vector3.right, pointing * Vector3.up);

            AssertSameRotation(Quaternion.Euler(0f, 45f, 0f), new[] { Quaternion.identity, a }.Average());
            AssertSameRotation(Quaternion.identity, new Quaternion[0].Average());
        }

        [Fact]
        public void DatesSortsQueuesAndStacks()
        {
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 30, DateTimeKind.Utc), DateTimes.ConvertFromUnixTimestamp(86430));
            Assert.Equal(DateTimeKind.Utc, DateTimes.ConvertFromUnixTimestamp(0).Kind);

            int[] array = { 5, 3, 9, 1, 3, 7 };
            QuickSortAlgorithm.QuickSort(array);
            Assert.Equal(new[] { 1, 3, 3, 5, 7, 9 }, array);
            List<string> words = new List<string> { "pear", "apple", "fig" };
            QuickSortAlgorithm.QuickSort(words);
            Assert.Equal(new[] { "apple", "fig", "pear" }, words);
            List<float> scores = new List<float> { 0.5f, 2f, -1f, 2f };
            QuickSortAlgorithm.QuickSortDecrescente(scores);
            Assert.Equal(new[] { 2f, 2f, 0.5f, -1f }, scores);

            QueueList<string> queue = new QueueList<string>();
            queue.Enqueue("first");
            queue.Enqueue("second");
            Assert.Equal("first", queue.Dequeue());
            Assert.Equal("second", queue.Peek());
            Assert.Single(queue);
            Assert.Throws<NotSupportedException>(() => queue.Add("jump"));
            Assert.Throws<NotSupportedException>(() => queue.Insert(0, "jump"));

            StackList<int> stack = new StackList<int>();
            stack.Push(1);
            stack.Push(2);
            Assert.Equal(2, stack.Pop());
            Assert.Equal(1, stack.Peek());
            Assert.Throws<NotSupportedException>(() => stack.Insert(0, 5));
            Assert.Throws<NotSupportedException>(() => stack.Sort());
        }

        internal static void AssertSameRotation(Quaternion expected, Quaternion actual)
        {
            Assert.True(Mathf.Abs(Quaternion.Dot(expected, actual)) > 0.9999f, "expected " + expected.eulerAngles + " got " + actual.eulerAngles);
        }

        internal static void AssertClose(Vector3 expected, Vector3 actual, float tolerance = 1e-4f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }
    }
}
