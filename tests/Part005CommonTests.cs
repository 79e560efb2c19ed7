/*
 * Tests shared helpers and components: text and number formatting, quaternion offsets, Unix time,
 * quicksort, and the restricted queue and stack lists, then animated activation behaviours, the
 * touch manager, the camera culling mask manager, the accelerometer, the fake-input button, image
 * resizing and Addressables instances. Every engine-based test first calls Host.Reset and then
 * moves time forward only through Host.Step or Host.RunFor, so each frame is explicit. Touches and
 * acceleration are fed through the static Input before the step that should read them. The three
 * engine classes share the xUnit "Engine" collection, which keeps them from running in parallel
 * with each other. The static using brings in Set and Validate, which are called with a member
 * name string and a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LorlaRo.Common;
using UnityEngine;
using Xunit;
using static Tests.Part006Tests;

namespace Tests
{
    /// <summary>
    /// The helpers of 005_LorlaRo/src/LorlaRo/Common that the other parts call.
    /// </summary>
    public class Part005CommonHelperTests
    {
        /// <summary>
        /// Checks the string and number helpers against fixed strings, so the output format matters
        /// down to the decimal separator.
        /// </summary>
        [Fact]
        public void TextHelpersConvertAsTheOtherPartsShowThem()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The invariant culture makes every formatted decimal use '.', so "1.2km" and "1.99K"
            // match on any machine; the finally block puts the caller's culture back even when an
            // assert fails.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // Here the invalid character is dropped, not replaced: "a/b" becomes "ab".
                Assert.Equal("ab", "a/b".ReplaceInvalidFileNameChars());
                // Space, '/', ':' and '*' each become '_', so "my file/v1:2*" gives
                // "my_file_v1_2_" with the trailing '*' turned into a trailing underscore.
                Assert.Equal("my_file_v1_2_", "my file/v1:2*".GetCleanedStringReplacing_());
                // Passing true keeps the space and only replaces the slash.
                Assert.Equal("my file_v1", "my file/v1".GetCleanedStringReplacing_(true));
                // A null string gives an empty string rather than an exception.
                Assert.Equal(string.Empty, ((string)null).GetCleanedStringReplacing_());
                Assert.True("my file".HasCompliantCharacters());
                // '|' makes the whole string fail the check.
                Assert.False("a|b".HasCompliantCharacters());
                // Trim(true) removes inner spaces as well as the outer ones, so " a b c "
                // collapses to "abc".
                Assert.Equal("abc", " a b c ".Trim(true));
                Assert.Equal("Hello", "hello".FirstLetterCap());
                // Only the first character changes; the rest keeps its case.
                Assert.Equal("hELLO", "HELLO".FirstLetterUncap());
                // Only the last extension is removed, so "a.tar.gz" keeps ".tar".
                Assert.Equal("a.tar", "a.tar.gz".RemoveExtension());
                Assert.Equal("noext", "noext".RemoveExtension());
                // Below 1000 the distance stays in metres with an "m" suffix.
                Assert.Equal("250m", StringsExt.DistanceToKm(250));
                // 1234 m becomes 1.234 km, shown with one decimal as "1.2km".
                Assert.Equal("1.2km", StringsExt.DistanceToKm(1234));
                // A whole number of kilometres is shown without a decimal: 150000 gives "150km".
                Assert.Equal("150km", StringsExt.DistanceToKm(150000));

                // KiloFormat truncates, KiloFormatRounded rounds.
                Assert.Equal("1.99K", OverTextUtils.KiloFormat(1999L));
                // Rounding carries 1.999K up to 2, and the trailing zeros are dropped, giving "2K"
                // where KiloFormat gave "1.99K".
                Assert.Equal("2K", OverTextUtils.KiloFormatRounded(1999d));
                // 1239999 is 1.239999M; truncation keeps 1.23 and drops the rest.
                Assert.Equal("1.23M", OverTextUtils.KiloFormat(1239999L));
                // The same value rounded gives 1.24M.
                Assert.Equal("1.24M", OverTextUtils.KiloFormatRounded(1239999L));
                // 123456 is 123.456K, rounded to "123.5K" with one decimal.
                Assert.Equal("123.5K", OverTextUtils.KiloFormatRounded(123456L));
                // Values in the billions take the "B" suffix: 2500000000 gives "2.5B".
                Assert.Equal("2.5B", OverTextUtils.KiloFormat(2500000000L));
                // Below 1000 no suffix is added.
                Assert.Equal("999", OverTextUtils.KiloFormat(999L));
                Assert.Equal("0", OverTextUtils.KiloFormat(0L));
                // A fractional value below 1000 is truncated to two decimals: 12.345 gives
                // "12.34".
                Assert.Equal("12.34", OverTextUtils.KiloFormat(12.345d));

                // The first five characters and the last four are kept with "..." between them:
                // "0xab1" + "..." + "cdef".
                Assert.Equal("0xab1...cdef", "0xab1234567890cdef".SplitWalletString());
                // A string shorter than the nine kept characters throws
                // ArgumentOutOfRangeException instead of returning a shortened form.
                Assert.Throws<ArgumentOutOfRangeException>(() => "short".SplitWalletString());
                // Each byte becomes two lowercase hex digits, so 0x0a keeps its leading zero; true
                // adds the "0x" prefix.
                Assert.Equal("0x0aff", new byte[] { 0x0a, 0xff }.ToHex(true));
                Assert.Equal("0aff", new byte[] { 0x0a, 0xff }.ToHex());
                // Upper and lower case digits are both accepted after the prefix; the 'z' in the
                // next case makes it fail.
                Assert.True("0xAbC19".IsHex());
                Assert.False("0xabz".IsHex());
                Assert.Equal("abc", "0xabc".RemoveHexPrefix());
                // The dots are kept, and a line break is put after the second one.
                Assert.Equal("alpha.beta.\ngamma", OverTextUtils.GetThreeWordsStringText("alpha.beta.gamma"));
                // A space is put after the dot.
                Assert.Equal("alpha. beta", OverTextUtils.GetThreeWordsStringSpaced("alpha.beta"));
                // The part before the first dot is kept, and the rest is replaced by the fixed
                // suffix seen in the expected string; the size tag is 10, which is 20 times 0.5,
                // and the alpha tag uses the given "88".
                Assert.Equal("name<size=10><alpha=#88>.selderex.eth</size>", OverTextUtils.SetHexNameWithAlphaDomain("name.any", 20f, 0.5f, "88"));
            }
            finally
            {
                // Restores the culture saved at the top so later tests keep their own formatting.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Checks that each offset helper, applied on the side its name implies, turns one rotation
        /// into the other.
        /// </summary>
        [Fact]
        public void QuaternionHelpersComposeRotations()
        {
            // a is a plain 90° turn about y, which keeps the direction checks below easy to read.
            Quaternion a = Quaternion.Euler(0f, 90f, 0f);
            // b turns about all three axes, so a helper that multiplies on the wrong side gives a
            // different result and fails.
            Quaternion b = Quaternion.Euler(30f, 90f, 45f);

            // A local offset is applied on the right of a, a global offset on the left; both must
            // give b.
            AssertSameRotation(b, a * a.GetLocalRotationOffsetTo(b));
            AssertSameRotation(b, a.GetGlobalRotationOffsetTo(b) * a);
            AssertSameRotation(b, a * Quaternions.LocalRotationOffset(a, b));
            AssertSameRotation(b, Quaternions.GlobalRotationOffset(a, b) * a);
            // The From variants work the other way round: applied to b, they give a.
            AssertSameRotation(a, a.GetGlobalRotationOffsetFrom(b) * b);
            AssertSameRotation(a, b * a.GetLocalRotationOffsetFrom(b));
            // Turning b from local to global about a and back again gives b unchanged.
            AssertSameRotation(a.GetLocalFromGlobalRotation(a.GetGlobalFromLocalRotation(b)), b);
            // Adding a local rotation means a * b, adding a global one means b * a; the order
            // matters because quaternion products do not commute.
            AssertSameRotation(a * b, a.AddLocalRotationAndRetrieve(b));
            AssertSameRotation(b * a, a.AddGlobalRotationAndRetrieve(b));

            // A 90° turn about y takes the local forward (0,0,1) to the global +x axis.
            AssertClose(new Vector3(1f, 0f, 0f), a.GetGlobalFromLocalDirection(Vector3.forward));
            // The inverse takes the global +x axis back to local forward.
            AssertClose(new Vector3(0f, 0f, 1f), a.GetLocalFromGlobalDirection(Vector3.right));

            // The pointer turns onto the target; with a reference vector the roll is fixed too.
            AssertClose(Vector3.right, Quaternions.PointVector(Vector3.forward, Vector3.right) * Vector3.forward);
            // The reference vector fixes the roll: forward is turned onto down, and up is turned
            // onto right.
            Quaternion pointing = Quaternions.PointVector(Vector3.forward, Vector3.down, Vector3.up, Vector3.right);
            AssertClose(Vector3.down, pointing * Vector3.forward);
            AssertClose(Vector3.right, pointing * Vector3.up);

            // Halfway between identity and a 90° turn about y is a 45° turn about y.
            AssertSameRotation(Quaternion.Euler(0f, 45f, 0f), new[] { Quaternion.identity, a }.Average());
            // An empty array averages to the identity rather than throwing.
            AssertSameRotation(Quaternion.identity, new Quaternion[0].Average());
        }

        /// <summary>
        /// Covers the Unix time conversion, quicksort on arrays and lists, and the queue and stack
        /// lists that block every other way of reordering them.
        /// </summary>
        [Fact]
        public void DatesSortsQueuesAndStacks()
        {
            // 86430 seconds is one day of 86400 seconds plus 30 seconds after the epoch.
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 30, DateTimeKind.Utc), DateTimes.ConvertFromUnixTimestamp(86430));
            // The result is marked as UTC even for the epoch itself.
            Assert.Equal(DateTimeKind.Utc, DateTimes.ConvertFromUnixTimestamp(0).Kind);

            // The array holds a duplicate 3, which must survive the sort.
            int[] array = { 5, 3, 9, 1, 3, 7 };
            // The sort works in place; the same array is checked afterwards.
            QuickSortAlgorithm.QuickSort(array);
            Assert.Equal(new[] { 1, 3, 3, 5, 7, 9 }, array);
            List<string> words = new List<string> { "pear", "apple", "fig" };
            // The list overload sorts strings in place too, in alphabetical order.
            QuickSortAlgorithm.QuickSort(words);
            Assert.Equal(new[] { "apple", "fig", "pear" }, words);
            List<float> scores = new List<float> { 0.5f, 2f, -1f, 2f };
            // This one sorts in descending order: equal 2f values stay side by side and the
            // negative value ends up last.
            QuickSortAlgorithm.QuickSortDecrescente(scores);
            Assert.Equal(new[] { 2f, 2f, 0.5f, -1f }, scores);

            // QueueList hands items out first in, first out.
            QueueList<string> queue = new QueueList<string>();
            queue.Enqueue("first");
            queue.Enqueue("second");
            Assert.Equal("first", queue.Dequeue());
            Assert.Equal("second", queue.Peek());
            // After one Dequeue a single item is left, which shows the queue enumerates what it
            // still holds.
            Assert.Single(queue);
            // Add and Insert throw NotSupportedException, so Enqueue is the only way in and the
            // order cannot be broken.
            Assert.Throws<NotSupportedException>(() => queue.Add("jump"));
            Assert.Throws<NotSupportedException>(() => queue.Insert(0, "jump"));

            // StackList hands items out last in, first out.
            StackList<int> stack = new StackList<int>();
            stack.Push(1);
            stack.Push(2);
            Assert.Equal(2, stack.Pop());
            Assert.Equal(1, stack.Peek());
            // Insert and Sort throw NotSupportedException, which keeps the push order.
            Assert.Throws<NotSupportedException>(() => stack.Insert(0, 5));
            Assert.Throws<NotSupportedException>(() => stack.Sort());
        }

        /// <summary>
        /// Two quaternions q and -q stand for the same rotation, so the absolute dot product is
        /// compared with 0.9999 rather than the components; the message shows both as Euler angles.
        /// </summary>
        internal static void AssertSameRotation(Quaternion expected, Quaternion actual)
        {
            Assert.True(Mathf.Abs(Quaternion.Dot(expected, actual)) > 0.9999f, "expected " + expected.eulerAngles + " got " + actual.eulerAngles);
        }

        /// <summary>
        /// Passes when the two vectors are closer than the tolerance, 1e-4 unless another value is
        /// given.
        /// </summary>
        internal static void AssertClose(Vector3 expected, Vector3 actual, float tolerance = 1e-4f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// 005's animated activation behaviours driven frame by frame through Host.
    /// </summary>
    [Collection("Engine")]
    public class Part005ActivationTests
    {
        /// <summary>Frames until done, checking each frame on the way.</summary>
        internal static int RunFrames(Func<bool> done, Action eachFrame = null, int maxFrames = 1000)
        {
            // Counts the steps taken; if done is already true before any step, the result is 0.
            int frames = 0;
            while (!done())
            {
                // The check comes before each step, so a condition that never turns true fails
                // after maxFrames steps instead of hanging the run.
                Assert.True(frames < maxFrames, "did not finish in " + maxFrames + " frames");
                Host.Step();
                frames++;
                // eachFrame runs after the step, so it sees the state of the frame just played.
                if (eachFrame != null)
                {
                    eachFrame();
                }
            }
            return frames;
        }

        /// <summary>
        /// Makes a new GameObject with a T on it and gives T its activation curve and length; the
        /// length is in seconds, as the frame counts below show.
        /// </summary>
        static T NewBehaviour<T>(string name, AnimationCurve curve, float length) where T : AnimatedActivableBehaviour
        {
            T behaviour = new GameObject(name).AddComponent<T>();
            behaviour.ActivationAnimation = new AnimationData(curve, length);
            return behaviour;
        }

        /// <summary>
        /// Runs the move, fade and scale behaviours side by side and checks every frame against the
        /// value their curves give.
        /// </summary>
        [Fact]
        public void MoveFadeAndScaleFollowTheirCurvesToActiveAndDeactive()
        {
            // Clears whatever scene an earlier test left behind.
            Host.Reset();
            AnimationCurve ease = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

            // The mover goes from the zero local position to endLocalPos along the ease curve in
            // one second.
            SimpleMovableBehaviour mover = NewBehaviour<SimpleMovableBehaviour>("mover", ease, 1f);
            mover.endLocalPos = new Vector3(4f, 0f, 2f);

            MaterialFadeableBehaviour fader = NewBehaviour<MaterialFadeableBehaviour>("fader", AnimationCurve.Linear(0f, 0f, 1f, 1f), 0.5f);
            fader.renderer = fader.gameObject.AddComponent<MeshRenderer>();
            // Alpha starts at 0; green is 0.5 so the test can see that only alpha changes.
            fader.renderer.material = new Material(Shader.Find("Standard")) { color = new Color(1f, 0.5f, 0.25f, 0f) };
            fader.useIstanceMaterial = true;
            // A separate way out: its curve is sampled from 0 upward as the progress falls.
            Set(fader, "useSameForDeactivation", false);
            // This curve runs from 1 down to 0 over its 0.25 s length.
            AnimationCurve wayOut = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            fader.DeactivationAnimation = new AnimationData(wayOut, 0.25f);

            // The scaler takes 2 s to grow from 1 to 3, twice as long as the mover.
            SimpleScalableBehaviour scaler = NewBehaviour<SimpleScalableBehaviour>("scaler", AnimationCurve.Linear(0f, 0f, 1f, 1f), 2f);
            scaler.startScale = Vector3.one;
            scaler.targetScale = new Vector3(3f, 3f, 3f);
            // One step so the new components have their first frame before any call reaches them.
            Host.Step();

            List<ActivationStatus> moverStatuses = new List<ActivationStatus>();
            // Subscribed before Activate so the Activating change is recorded as well.
            mover.ActivationStatusChange += moverStatuses.Add;
            mover.Activate();
            fader.Activate();
            scaler.Activate();
            // Without the sudden flag, Activate moves the status to Activating at once, before any
            // frame runs.
            Assert.Equal(ActivationStatus.Activating, mover.Status);

            // The material is taken once here, so the later checks use the very instance the fader
            // animates.
            Material material = fader.renderer.material;
            int frames = RunFrames(() => mover.Status == ActivationStatus.Active, () =>
            {
                if (mover.Status == ActivationStatus.Activating)
                {
                    // Each frame the position must equal the eased progress between the zero
                    // position and endLocalPos.
                    Part005CommonHelperTests.AssertClose(Vector3.LerpUnclamped(Vector3.zero, mover.endLocalPos, ease.Evaluate(mover.Progress)), mover.transform.localPosition);
                }
                if (fader.Status == ActivationStatus.Activating)
                {
                    // With a linear curve alpha equals progress, while green keeps its 0.5.
                    Assert.Equal(fader.Progress, material.color.a, 4);
                    Assert.Equal(0.5f, material.color.g, 4);
                }
                if (scaler.Status == ActivationStatus.Activating)
                {
                    // Scale is 1 + (3 - 1) * progress on every axis.
                    Assert.Equal(1f + 2f * scaler.Progress, scaler.transform.localScale.x, 4);
                }
            });
            // One second at the fixed frame time, give or take the frame that crosses the end.
            Assert.InRange(frames, (int)(1f / Time.deltaTime) - 2, (int)(1f / Time.deltaTime) + 2);
            // Only two status changes are sent on the way in.
            Assert.Equal(new[] { ActivationStatus.Activating, ActivationStatus.Active }, moverStatuses);
            // It ends exactly on the end position, with no rounding error.
            Assert.Equal(new Vector3(4f, 0f, 2f), mover.transform.localPosition);
            Assert.Equal(ActivationStatus.Active, fader.Status);
            Assert.Equal(1f, material.color.a);
            // The fader still uses the same material instance, so it has not swapped in another
            // one.
            Assert.Same(material, fader.renderer.material);
            // About one second has passed of the scaler's two, so it is still on its way.
            Assert.Equal(ActivationStatus.Activating, scaler.Status);

            // Going back halfway resumes from where the scale is, with no jump.
            float scaleBefore = scaler.transform.localScale.x;
            // Deactivate mid-way turns back from the present scale instead of starting over from
            // the target.
            scaler.Deactivate();
            Host.Step();
            Assert.Equal(ActivationStatus.Deactivating, scaler.Status);
            // After one frame the scale has fallen by less than 0.1.
            Assert.InRange(scaler.transform.localScale.x, scaleBefore - 0.1f, scaleBefore);

            // The fader now follows its own 0.25 s way-out curve.
            fader.Deactivate();
            RunFrames(() => fader.Status == ActivationStatus.Deactive, () =>
            {
                if (fader.Status == ActivationStatus.Deactivating)
                {
                    // Alpha is the way-out curve read at 1 - progress: 1 at the start of the way
                    // out, 0 at the end.
                    Assert.Equal(wayOut.Evaluate(1f - fader.Progress), material.color.a, 4);
                }
            });
            Assert.Equal(0f, material.color.a);
            // Progress also comes back down to 0.
            Assert.Equal(0f, fader.Progress);

            // The sudden form jumps straight to Deactive and the start position within the call
            // itself, with no step.
            mover.Deactivate(true);
            Assert.Equal(ActivationStatus.Deactive, mover.Status);
            Assert.Equal(Vector3.zero, mover.transform.localPosition);
            // The scaler plays the rest of its way back to its start scale.
            RunFrames(() => scaler.Status == ActivationStatus.Deactive);
            Assert.Equal(Vector3.one, scaler.transform.localScale);
            // No exception was recorded by Host during any of the steps.
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Checks that a group chains its children and reverses the chain on the way out, and that
        /// a sequence runs its enabled steps in order.
        /// </summary>
        [Fact]
        public void GroupChainsItsChildrenAndTheSequenceRunsItsSteps()
        {
            Host.Reset();
            AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            // Both children take 0.5 s with a linear curve, so their timings are easy to predict.
            SimpleScalableBehaviour first = NewBehaviour<SimpleScalableBehaviour>("first", linear, 0.5f);
            first.targetScale = new Vector3(2f, 2f, 2f);
            SimpleMovableBehaviour second = NewBehaviour<SimpleMovableBehaviour>("second", linear, 0.5f);
            second.endLocalPos = Vector3.up;

            AnimatedActivableGroup group = new GameObject("group").AddComponent<AnimatedActivableGroup>();
            AnimatedActivablesGroupList entries = new AnimatedActivablesGroupList();
            // The -1 on the first entry's deactivation field is what makes the first child wait
            // for the second on the way back.
            entries.Add(new AnimatedActivableGroupListData { activableBehaviour = first, timeSinceLastOnDeactivate = -1f });
            // -1: the second waits until the first is Active.
            entries.Add(new AnimatedActivableGroupListData { activableBehaviour = second, timeSinceLast = -1f });
            // The group gets both its entry list and its child list through Set before its first
            // frame.
            Set(group, "animatedActivablesGroupList", entries);
            Set(group, "activableObjects", new List<ActivableBehaviour> { first, second });
            // One step so the group has its first frame with both lists in place.
            Host.Step();

            // Only the first child starts; the second stays Deactive until the first arrives.
            group.Activate();
            Assert.Equal(ActivationStatus.Activating, first.Status);
            Assert.Equal(ActivationStatus.Deactive, second.Status);
            RunFrames(() => first.Status == ActivationStatus.Active, () =>
            {
                // The group reports Activating for as long as its children are running.
                Assert.Equal(ActivationStatus.Activating, group.Status);
                if (first.Status != ActivationStatus.Active)
                {
                    // The second child may start only once the first is Active.
                    Assert.Equal(ActivationStatus.Deactive, second.Status);
                }
            });
            // The group ends once every child is Active.
            RunFrames(() => group.Status == ActivationStatus.Active, () =>
            {
                // The group may only reach Active after the second child has.
                if (group.Status == ActivationStatus.Active)
                {
                    Assert.Equal(ActivationStatus.Active, second.Status);
                }
            });
            Assert.Equal(ActivationStatus.Active, second.Status);
            // The second child has reached its end position exactly.
            Assert.Equal(Vector3.up, second.transform.localPosition);

            // The way back walks the list from the end: the first waits for the second to be Deactive.
            group.Deactivate();
            // Deactivation starts with the last entry, while the first stays Active.
            Assert.Equal(ActivationStatus.Deactivating, second.Status);
            Assert.Equal(ActivationStatus.Active, first.Status);
            // The first child must stay Active for as long as the second has not reached Deactive.
            RunFrames(() => group.Status == ActivationStatus.Deactive, () =>
            {
                if (second.Status != ActivationStatus.Deactive)
                {
                    Assert.Equal(ActivationStatus.Active, first.Status);
                }
            });
            // Both children are back at their start values: scale one and the zero position.
            Assert.Equal(Vector3.one, first.transform.localScale);
            Assert.Equal(Vector3.zero, second.transform.localPosition);

            // A sudden call reaches every child at once.
            group.Activate(true);
            // The sudden form brings the group and both children to their end values within the
            // call.
            Assert.Equal(ActivationStatus.Active, group.Status);
            Assert.Equal(new Vector3(2f, 2f, 2f), first.transform.localScale);
            Assert.Equal(Vector3.up, second.transform.localPosition);

            // The sequence hides the scaler, hides the mover 0.75 s later, and shows the scaler
            // again once the mover is Deactive; it waits for nothing at its end.
            AnimatedActivableSequence sequence = new GameObject("sequence").AddComponent<AnimatedActivableSequence>();
            // Both lists are set to fresh, empty instances so that the Add calls below fill a
            // known list.
            Set(sequence, "animatedActivablesActivationSequenceList", new AnimatedActivablesSequenceList());
            Set(sequence, "animatedActivablesDeactivationSequenceList", new AnimatedActivablesSequenceList());
            // The first step starts at once and sends first toward Deactive.
            sequence.AddAnimatedActivableSequenceListData(new AnimatedActivableSequenceListData { enable = true, activableBehaviour = first, callActivationType = CallActivationType.Deactivate });
            // The second step deactivates second 0.75 s after the step before.
            sequence.AddAnimatedActivableSequenceListData(new AnimatedActivableSequenceListData { enable = true, activableBehaviour = second, callActivationType = CallActivationType.Deactivate, timeSinceLast = 0.75f });
            // With -1 this step waits for the step before it, so first comes back only once second
            // is Deactive.
            sequence.AddAnimatedActivableSequenceListData(new AnimatedActivableSequenceListData { enable = true, activableBehaviour = first, callActivationType = CallActivationType.Activate, timeSinceLast = -1f }, 2);
            // Disabled steps are skipped.
            sequence.AddAnimatedActivableSequenceListData(new AnimatedActivableSequenceListData { activableBehaviour = second, callActivationType = CallActivationType.Activate });
            // One step so the sequence has its first frame before it is activated.
            Host.Step();

            // Activate starts the first step at once, while second keeps its Active status.
            sequence.Activate();
            Assert.Equal(ActivationStatus.Deactivating, first.Status);
            Assert.Equal(ActivationStatus.Active, second.Status);
            // Counts the frames until the second step reaches second.
            int frames = RunFrames(() => second.Status != ActivationStatus.Active);
            // 0.75 s in frames must come out between 0.7 s and 0.8 s plus one frame.
            Assert.InRange(frames * Time.deltaTime, 0.7f, 0.8f + Time.deltaTime);
            // first, with its 0.5 s animation, is already Deactive by then.
            Assert.Equal(ActivationStatus.Deactive, first.Status);
            Assert.Equal(ActivationStatus.Activating, sequence.Status);
            // The sequence turns Active as soon as its last enabled step has been started.
            RunFrames(() => sequence.Status == ActivationStatus.Active);
            Assert.Equal(ActivationStatus.Deactive, second.Status);
            // At that moment first is only starting its way back in.
            Assert.Equal(ActivationStatus.Activating, first.Status);
            RunFrames(() => first.Status == ActivationStatus.Active);
            // The disabled step never runs, so second stays Deactive.
            Assert.Equal(ActivationStatus.Deactive, second.Status);

            // Lists rebuilt from the children in the editor: deactivating the sequence deactivates them.
            first.transform.SetParent(sequence.transform);
            // updateLists is set first, so the Validate call is the one that rebuilds the lists
            // from the child just added.
            Set(sequence, "updateLists", true);
            Validate(sequence);
            sequence.Deactivate();
            // first is now a child of the sequence, and deactivating the sequence starts its way
            // out at once.
            Assert.Equal(ActivationStatus.Deactivating, first.Status);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Covers activation while the GameObject is inactive, Toggle, looping and the inverse
        /// activable.
        /// </summary>
        [Fact]
        public void ActivationWhileInactiveLoopingAndTheInverse()
        {
            Host.Reset();
            AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            // sudden keeps the default setting for inactive objects, which the asserts show is an
            // immediate jump to Active.
            SimpleScalableBehaviour sudden = NewBehaviour<SimpleScalableBehaviour>("sudden", linear, 1f);
            sudden.targetScale = new Vector3(2f, 2f, 2f);
            SimpleScalableBehaviour onEnable = NewBehaviour<SimpleScalableBehaviour>("onEnable", linear, 1f);
            onEnable.targetScale = new Vector3(2f, 2f, 2f);
            // This one waits to be enabled before it starts.
            Set(onEnable, "ifNotActiveInHierarchyActivationType", IfNotActiveInHierarchyActivationType.ActivateOnEnable);
            SimpleScalableBehaviour ignoring = NewBehaviour<SimpleScalableBehaviour>("ignoring", linear, 1f);
            // This one ignores activation while inactive.
            Set(ignoring, "ifNotActiveInHierarchyActivationType", IfNotActiveInHierarchyActivationType.DoNotActivate);
            // One step so the three behaviours have their first frame while still active.
            Host.Step();

            // No coroutine runs on an inactive object: each behaviour does what it is set to.
            sudden.gameObject.SetActive(false);
            // All three objects are turned off before Activate is called on them.
            onEnable.gameObject.SetActive(false);
            ignoring.gameObject.SetActive(false);
            sudden.Activate();
            onEnable.Activate();
            ignoring.Activate();
            Assert.Equal(ActivationStatus.Active, sudden.Status);
            // sudden is at its target scale without a single frame.
            Assert.Equal(new Vector3(2f, 2f, 2f), sudden.transform.localScale);
            Assert.Equal(ActivationStatus.Deactive, onEnable.Status);
            // The DoNotActivate setting leaves it Deactive, and nothing is left pending for later.
            Assert.Equal(ActivationStatus.Deactive, ignoring.Status);
            onEnable.gameObject.SetActive(true);
            // Turning the object back on starts the pending activation at once.
            Assert.Equal(ActivationStatus.Activating, onEnable.Status);
            RunFrames(() => onEnable.Status == ActivationStatus.Active);
            Assert.Equal(new Vector3(2f, 2f, 2f), onEnable.transform.localScale);
            sudden.Deactivate();
            // sudden's object is still inactive, so the way out is a jump as well, back to scale
            // one.
            Assert.Equal(ActivationStatus.Deactive, sudden.Status);
            Assert.Equal(Vector3.one, sudden.transform.localScale);

            // Toggle turns back whatever is on its way in.
            onEnable.Toggle();
            // Toggle on an Active behaviour starts the way out.
            Assert.Equal(ActivationStatus.Deactivating, onEnable.Status);
            onEnable.Toggle();
            // A second Toggle while it is Deactivating turns it back toward Active.
            Assert.Equal(ActivationStatus.Activating, onEnable.Status);

            // A looping behaviour starts again from nothing each time it arrives.
            SimpleMovableBehaviour looping = NewBehaviour<SimpleMovableBehaviour>("looping", linear, 0.5f);
            // 0.5 s from zero to one unit along x, with loop on.
            looping.endLocalPos = Vector3.right;
            looping.loop = true;
            // autoActivateOnStart starts it on its first frame, with no call needed.
            looping.autoActivateOnStart = true;
            List<ActivationStatus> statuses = new List<ActivationStatus>();
            // Subscribed before its first frame so the Active event cannot be missed.
            looping.ActivationStatusChange += statuses.Add;
            Host.Step();
            Assert.Equal(ActivationStatus.Activating, looping.Status);
            // Runs until it has reached Active at least once.
            RunFrames(() => statuses.Contains(ActivationStatus.Active));
            // Looping sends it straight back to Activating: progress is below 0.2 and the position
            // has jumped back near zero.
            Assert.Equal(ActivationStatus.Activating, looping.Status);
            Assert.True(looping.Progress < 0.2f);
            Assert.True(looping.transform.localPosition.x < 0.2f);

            // The inverse keeps its target in the opposite state.
            SimpleScalableBehaviour target = NewBehaviour<SimpleScalableBehaviour>("target", linear, 0.5f);
            target.targetScale = new Vector3(3f, 3f, 3f);
            // inverse drives target toward the opposite of its own status.
            InverseActivable inverse = new GameObject("inverse").AddComponent<InverseActivable>();
            // target is linked before the first step so the pair is set up when they start.
            inverse.activableBehaviour = target;
            Host.Step();
            inverse.Deactivate();
            // Deactivating the inverse starts the target's activation.
            Assert.Equal(ActivationStatus.Activating, target.Status);
            RunFrames(() => inverse.Status == ActivationStatus.Deactive);
            // The inverse reaches Deactive while the target has become Active.
            Assert.Equal(ActivationStatus.Active, target.Status);
            inverse.Activate();
            // Activating the inverse sends the target back the other way.
            Assert.Equal(ActivationStatus.Deactivating, target.Status);
            RunFrames(() => inverse.Status == ActivationStatus.Active);
            Assert.Equal(ActivationStatus.Deactive, target.Status);
            // The target ends back at scale one.
            Assert.Equal(Vector3.one, target.transform.localScale);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// A -1 wait that points at a disabled entry must not block the group forever.
        /// </summary>
        [Fact]
        public void GroupWaitingOnADisabledEntryStillCompletes()
        {
            Host.Reset();
            AnimationCurve linear = AnimationCurve.Linear(0f, 0f, 1f, 1f);
            // All three are short, 0.2 s each, so the group can finish well within the frame
            // limit.
            SimpleScalableBehaviour first = NewBehaviour<SimpleScalableBehaviour>("first", linear, 0.2f);
            SimpleScalableBehaviour skipped = NewBehaviour<SimpleScalableBehaviour>("skipped", linear, 0.2f);
            SimpleScalableBehaviour third = NewBehaviour<SimpleScalableBehaviour>("third", linear, 0.2f);
            AnimatedActivableGroup group = new GameObject("group").AddComponent<AnimatedActivableGroup>();
            AnimatedActivablesGroupList entries = new AnimatedActivablesGroupList();
            entries.Add(new AnimatedActivableGroupListData { activableBehaviour = first });
            // This entry is disabled and its child is never started.
            entries.Add(new AnimatedActivableGroupListData { activableBehaviour = skipped, enable = false });
            // The third entry's -1 wait comes straight after the disabled entry.
            entries.Add(new AnimatedActivableGroupListData { activableBehaviour = third, timeSinceLast = -1f });
            Set(group, "animatedActivablesGroupList", entries);
            Set(group, "activableObjects", new List<ActivableBehaviour> { first, skipped, third });
            Host.Step();

            group.Activate();
            // Limited to 200 frames, so a group stuck on the skipped entry fails quickly instead
            // of running the full 1000.
            RunFrames(() => group.Status == ActivationStatus.Active, null, 200);
            Assert.Equal(ActivationStatus.Active, third.Status);
            // The skipped child stays untouched at Deactive.
            Assert.Equal(ActivationStatus.Deactive, skipped.Status);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// 005's TouchManager reading the touches the host feeds to Input, ray-casting them into the
    /// scene and sending Press, LongPress and Click to what they hit.
    /// </summary>
    [Collection("Engine")]
    public class Part005TouchTests
    {
        /// <summary>A listener that writes down what it is told.</summary>
        public class RecordingTouchListener : TouchListener
        {
            /// <summary>
            /// Each call is recorded as its name followed by the name of the collider hit, and
            /// tests compare the whole list.
            /// </summary>
            public List<string> calls = new List<string>();

            /// <summary>
            /// The raycast hit passed in is the one the touch manager found, so the collider name
            /// shows which object was hit.
            /// </summary>
            protected override void Press(RaycastHit raycastHit) { calls.Add("Press " + raycastHit.collider.name); }

            protected override void LongPress(RaycastHit raycastHit) { calls.Add("LongPress " + raycastHit.collider.name); }

            protected override void OneClick(RaycastHit raycastHit) { calls.Add("OneClick " + raycastHit.collider.name); }

            protected override void DoubleClick(RaycastHit raycastHit) { calls.Add("DoubleClick " + raycastHit.collider.name); }
        }

        /// <summary>
        /// These fields are set by BuildScene; xUnit builds a new instance for every test, so each
        /// test calls BuildScene first.
        /// </summary>
        TouchManager touchManager;
        RecordingTouchListener listener;
        TouchTrigger trigger;
        List<string> triggerCalls;
        Vector2 center;

        /// <summary>A camera at the origin looking along +z, and a one-metre box 5 m ahead.</summary>
        void BuildScene()
        {
            Host.Reset();
            GameObject cameraObject = new GameObject("camera");
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<InputManager>();
            // The camera carries InputManager and TouchManager, so touches are cast from this
            // camera.
            touchManager = cameraObject.AddComponent<TouchManager>();

            GameObject box = new GameObject("box");
            // The box sits 5 m ahead on the camera axis, so a touch at the screen centre hits it.
            box.transform.position = new Vector3(0f, 0f, 5f);
            box.AddComponent<BoxCollider>();
            listener = box.AddComponent<RecordingTouchListener>();
            // The listener and the trigger sit on the box itself, so both hear the same hits.
            trigger = box.AddComponent<TouchTrigger>();
            triggerCalls = new List<string>();
            trigger.PressEvent += () => triggerCalls.Add("Press");
            trigger.LongPressEvent += () => triggerCalls.Add("LongPress");
            trigger.OneClickEvent += () => triggerCalls.Add("OneClick");
            trigger.DoubleClickEvent += () => triggerCalls.Add("DoubleClick");
            // The screen centre; a ray from here goes straight through the box.
            center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            // One step so the new components have their first frame before any touch.
            Host.Step();
        }

        /// <summary>
        /// Frames needed to cover the given time, rounded up; with a 0.02 s frame, 0.35 s gives
        /// 17.5, rounded up to 18.
        /// </summary>
        static int Frames(float seconds)
        {
            return Mathf.CeilToInt(seconds / Time.deltaTime);
        }

        /// <summary>
        /// Sets the touch positions again before each step for the given time; with no positions it
        /// lets the time pass with no finger down.
        /// </summary>
        static void Hold(float seconds, params Vector2[] positions)
        {
            for (int i = 0; i < Frames(seconds); i++)
            {
                Input.SetTouchPositions(positions);
                Host.Step();
            }
        }

        static void Release()
        {
            // Clears every touch and steps once so the release is seen.
            Input.ClearTouches();
            Host.Step();
        }

        /// <summary>
        /// Checks how a single tap, a double tap and a tap on empty space reach the listener, the
        /// trigger and the static screen events.
        /// </summary>
        [Fact]
        public void PressClickAndDoubleClickReachTheListenerAndTheTrigger()
        {
            BuildScene();
            List<string> screenClicks = new List<string>();
            // ClickOnScreen and DoubleClickOnScreen are static, so the handlers are removed in
            // finally to keep them out of later tests.
            TouchManager.ClickOnScreenDelegate onClick = (hit, position) => screenClicks.Add("Click " + hit.collider.name + " " + position);
            TouchManager.ClickOnScreenDelegate onDoubleClick = (hit, position) => screenClicks.Add("DoubleClick " + hit.collider.name + " " + position);
            TouchManager.ClickOnScreen += onClick;
            TouchManager.DoubleClickOnScreen += onDoubleClick;
            try
            {
                // A short tap: Press at once, the one click after the double-click wait.
                Hold(0.1f, center);
                // The Press is sent while the finger is still down, with no click yet.
                Assert.Equal(new[] { "Press box" }, listener.calls);
                Assert.Equal(new[] { "Press" }, triggerCalls);
                Assert.Equal(TouchStatus.OneTouch, touchManager.TouchStatus);
                Release();
                // The status is back to no touches after the release.
                Assert.Equal(TouchStatus.ZeroTouches, touchManager.TouchStatus);
                // The release alone sends no click yet, because a second tap may still come.
                Assert.Equal(new[] { "Press box" }, listener.calls);
                Hold(0.35f);
                // After 0.35 s with no second tap, the single click is sent.
                Assert.Equal(new[] { "Press box", "OneClick box" }, listener.calls);
                Assert.Equal(new[] { "Press", "OneClick" }, triggerCalls);
                Hold(0.1f);
                // The static screen click, checked 0.1 s later, gives the box and the touch
                // position.
                Assert.Equal(new[] { "Click box " + center }, screenClicks);

                // Two taps within the wait: one double click, no single click.
                listener.calls.Clear();
                triggerCalls.Clear();
                screenClicks.Clear();
                // Two 0.05 s taps with a 0.1 s gap between them, short enough to count as a
                // double.
                Hold(0.05f, center);
                Release();
                Hold(0.1f);
                Hold(0.05f, center);
                Release();
                // Each tap gives its own Press, and the pair ends in one DoubleClick with no
                // OneClick.
                Assert.Equal(new[] { "Press box", "Press box", "DoubleClick box" }, listener.calls);
                Assert.Equal(new[] { "Press", "Press", "DoubleClick" }, triggerCalls);
                Assert.Equal(new[] { "DoubleClick box " + center }, screenClicks);
                Hold(1f);
                Assert.Equal(3, listener.calls.Count);
                // A whole second later no late single click has been added.
                Assert.Single(screenClicks);

                // A tap that hits nothing sends nothing.
                listener.calls.Clear();
                // (10, 10) is near the screen corner, so the ray misses the box.
                Hold(0.05f, new Vector2(10f, 10f));
                Release();
                Hold(0.5f);
                Assert.Empty(listener.calls);
            }
            finally
            {
                // The static handlers come off even when an assert in the try block fails.
                TouchManager.ClickOnScreen -= onClick;
                TouchManager.DoubleClickOnScreen -= onDoubleClick;
            }
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Checks that a drag, a long press and a two-finger pinch each end without a click.
        /// </summary>
        [Fact]
        public void LongPressDragAndPinchSendNoClick()
        {
            BuildScene();

            // Moved beyond the drag distance within the first 0.15 s: no click.
            Hold(0.1f, center);
            // 30 pixels away from the starting point is enough to count as a drag.
            Hold(0.1f, center + new Vector2(30f, 0f));
            // The drag is already recorded while the finger is still down.
            Assert.True(touchManager.HasDraggedAtLeastOnce);
            Hold(0.05f, center);
            Release();
            Hold(0.5f);
            // Only the Press is sent; the drag cancels the click.
            Assert.Equal(new[] { "Press box" }, listener.calls);
            // The drag flag is cleared once the touch is over.
            Assert.False(touchManager.HasDraggedAtLeastOnce);

            // Held past timeToLongPress (the long press is armed by the release before): one
            // LongPress, and no click on release.
            listener.calls.Clear();
            triggerCalls.Clear();
            // Held for 0.8 s without moving.
            Hold(0.8f, center);
            // LongPress comes after the Press, while the finger is still down.
            Assert.Equal(new[] { "Press box", "LongPress box" }, listener.calls);
            Assert.Equal(new[] { "Press", "LongPress" }, triggerCalls);
            Release();
            Hold(0.5f);
            // Releasing after a long press adds nothing.
            Assert.Equal(2, listener.calls.Count);

            // Two fingers moving apart: the two-finger events carry both positions each frame.
            listener.calls.Clear();
            List<float> distances = new List<float>();
            List<string> twoTouches = new List<string>();
            // Enter records the distance of the first two-finger frame; In records both the
            // previous and the new distance.
            TouchManager.TwoTouchesEnterDelegate onEnter = (new0, new1) => { twoTouches.Add("Enter"); distances.Add((new0 - new1).magnitude); };
            List<float> oldDistances = new List<float>();
            TouchManager.TwoTouchesInDelegate onIn = (old0, old1, new0, new1) =>
            {
                oldDistances.Add((old0 - old1).magnitude);
                distances.Add((new0 - new1).magnitude);
            };
            // Exit gets the last positions, and the text holds their distance.
            TouchManager.TwoTouchesExitDelegate onExit = (old0, old1) => twoTouches.Add("Exit " + (old0 - old1).magnitude);
            TouchManager.TwoTouchesEnter += onEnter;
            TouchManager.TwoTouchesIn += onIn;
            TouchManager.TwoTouchesExit += onExit;
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    // On frame i the fingers sit 20 + 10i pixels on either side of the centre, so
                    // they are 40 + 20i apart.
                    Input.SetTouchPositions(center - new Vector2(20f + 10f * i, 0f), center + new Vector2(20f + 10f * i, 0f));
                    Host.Step();
                    // Two fingers down give the two-touch status on every frame.
                    Assert.Equal(TouchStatus.TwoTouches, touchManager.TouchStatus);
                }
                Release();
            }
            finally
            {
                // The static two-finger handlers are removed here for the same reason as the click
                // handlers.
                TouchManager.TwoTouchesEnter -= onEnter;
                TouchManager.TwoTouchesIn -= onIn;
                TouchManager.TwoTouchesExit -= onExit;
            }
            // 10 entries: one from Enter on the first frame and nine from In on the frames after
            // it.
            Assert.Equal(10, distances.Count);
            for (int i = 0; i < 10; i++)
            {
                // Frame i must give 40 + 20i, for example 40 on the first frame and 220 on the
                // tenth.
                Assert.Equal(40f + 20f * i, distances[i], 3);
            }
            // Each frame also hands on the positions of the frame before.
            for (int i = 0; i < 9; i++)
            {
                // The old positions handed to In on frame i + 1 are the new positions of frame i.
                Assert.Equal(distances[i], oldDistances[i], 3);
            }
            // Exit reports 220, the distance of the last frame, where each finger sat 110 pixels
            // from the centre.
            Assert.Equal(new[] { "Enter", "Exit 220" }, twoTouches);
            Hold(0.5f);
            // The pinch sends no click to the box.
            Assert.Empty(listener.calls);
            Assert.Empty(Host.Exceptions);
        }
    }
}

namespace Tests
{
    /// <summary>
    /// 005's camera mask manager, accelerometer, fake-input button and Addressables instance.
    /// </summary>
    [Collection("Engine")]
    public class Part005CommonComponentTests
    {
        /// <summary>
        /// Checks adding, blocking, unblocking and removing layers in the camera mask, along with
        /// the clear flags and status events.
        /// </summary>
        [Fact]
        public void CullingMaskBlocksUntilTheSameMaskUnblocks()
        {
            Host.Reset();
            GameObject cameraObject = new GameObject("camera");
            // The object is kept inactive while the camera and manager are set up, so the manager
            // first runs with its fields already in place.
            cameraObject.SetActive(false);
            Camera camera = cameraObject.AddComponent<Camera>();
            // Layers 0 and 1, mask 3.
            camera.cullingMask = (1 << 0) | (1 << 1);
            CameraCullingMaskManager manager = cameraObject.AddComponent<CameraCullingMaskManager>();
            Set(manager, "camera", camera);
            // Layer 5 is kept in every mask set while blocked.
            manager.everCullingMask = 1 << 5;
            List<CameraCullingMaskStatus> statuses = new List<CameraCullingMaskStatus>();
            manager.CameraCullingMaskStatusChanged += statuses.Add;
            // Activating the object makes the manager record the camera's present mask, 3, as its
            // start mask.
            cameraObject.SetActive(true);
            Assert.Equal(3, manager.startCullingMask.value);

            manager.AddLayerMask(1 << 8);
            // Adding ORs the new layer into the camera's mask.
            Assert.Equal(3 | 1 << 8, camera.cullingMask);
            manager.SetOnlyLayerMask(1 << 9, CameraClearFlags.Depth);
            // The blocking mask replaces everything except the layer 5 kept in every mask, and the
            // clear flags become Depth.
            Assert.Equal(1 << 5 | 1 << 9, camera.cullingMask);
            Assert.Equal(CameraClearFlags.Depth, camera.clearFlags);
            Assert.Equal(CameraCullingMaskStatus.Blocked, manager.Status);

            // While blocked, adding is ignored and only the blocking mask unblocks.
            manager.AddLayerMask(1 << 10);
            // Adding a layer by index is ignored while blocked as well.
            manager.Addlayer(11);
            // Unblocking with the kept layer 5 does nothing; only the mask used to block counts.
            manager.UnBlockLayerMask(1 << 5);
            Assert.Equal(1 << 5 | 1 << 9, camera.cullingMask);
            manager.UnBlockLayerMask(1 << 9);
            // The correct mask brings back the mask from before the block, 3 with layer 8, and the
            // clear flags become SolidColor.
            Assert.Equal(3 | 1 << 8, camera.cullingMask);
            Assert.Equal(CameraClearFlags.SolidColor, camera.clearFlags);
            // Exactly one Blocked and one Open event were sent.
            Assert.Equal(new[] { CameraCullingMaskStatus.Blocked, CameraCullingMaskStatus.Open }, statuses);

            // Removing layer 8 by index leaves 3.
            manager.RemoveLayer(8);
            // This call changes only the clear flags; the mask stays as it is.
            manager.SetOnlyDepthClearFlag();
            Assert.Equal(3, camera.cullingMask);
            Assert.Equal(CameraClearFlags.Depth, camera.clearFlags);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Checks the accelerometer directions and the fake-input button click, then repeats the
        /// tap with a real InputManager as main.
        /// </summary>
        [Fact]
        public void AccelerometerAndFakeInputButton()
        {
            Host.Reset();
            GameObject device = new GameObject("device");
            device.AddComponent<InputManager>();
            // InputManager is added first on the same object, and the accelerometer registers
            // itself as main when added.
            AccelerometerManager accelerometer = device.AddComponent<AccelerometerManager>();
            // The acceleration is set after the components exist, and the directions below are
            // read with no step in between.
            Input.acceleration = new Vector3(0.3f, -0.9f, -0.3f);
            Assert.Same(accelerometer, AccelerometerManager.main);
            // The acceleration direction is the unit vector of the raw acceleration.
            Part005CommonHelperTests.AssertClose(new Vector3(0.3f, -0.9f, -0.3f).normalized, accelerometer.AccelerationDir);
            // Up is the exact opposite of the acceleration direction.
            Part005CommonHelperTests.AssertClose(new Vector3(0.3f, 0.9f, 0.3f).normalized, accelerometer.UpAccDir);
            // The forward vertical direction expected for this acceleration is (0, -0.3, 0.9) made
            // unit length.
            Part005CommonHelperTests.AssertClose(new Vector3(0f, -0.3f, 0.9f).normalized, accelerometer.ForwardVerticalAccDir);

            // With the fake input every touch lands in the middle of the screen, and a one click on
            // the collider standing for a button runs the button's onClick; with the real input it
            // does not.
            GameObject cameraObject = new GameObject("camera");
            cameraObject.AddComponent<Camera>();
            // The fake input sits on the camera next to the TouchManager.
            cameraObject.AddComponent<FakeInputManager>();
            cameraObject.AddComponent<TouchManager>();
            GameObject box = new GameObject("button");
            // The box stands 3 m in front of the camera, in line with the screen centre.
            box.transform.position = new Vector3(0f, 0f, 3f);
            box.AddComponent<BoxCollider>();
            UnityEngine.UI.Button button = new GameObject("ui button").AddComponent<UnityEngine.UI.Button>();
            // The collider stands in for the UI button, whose onClick is called on a click.
            box.AddComponent<FakeInputTouchUIButton>().button = button;
            int clicks = 0;
            button.onClick.AddListener(() => clicks++);
            Host.Step();

            // (3, 4) is far from the centre; the box is still hit because the fake input places
            // the touch in the middle.
            Input.SetTouchPositions(new Vector2(3f, 4f));
            Host.Step();
            Input.ClearTouches();
            // Half a second without touches lets the single-click wait run out.
            Host.RunFor(0.5f);
            Assert.Equal(1, clicks);

            // Destroying the object that held the first InputManager and the accelerometer leaves
            // no main input.
            UnityEngine.Object.Destroy(device);
            // The destroy takes effect once the frame has run.
            Host.Step();
            // The touch still reaches the collider through the fake input of the TouchManager, but
            // the main input is now a real one.
            InputManager real = new GameObject("real").AddComponent<InputManager>();
            // The new InputManager becomes main.
            Assert.Same(real, InputManager.main);
            Input.SetTouchPositions(new Vector2(3f, 4f));
            Host.Step();
            Input.ClearTouches();
            Host.RunFor(0.5f);
            // The count stays at 1, so this second tap did not press the button.
            Assert.Equal(1, clicks);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Checks resizing encoded image bytes and bilinear scaling of a texture.
        /// </summary>
        [Fact]
        public void TexturesScaleAndResizeImageBytes()
        {
            Host.Reset();
            // A PNG header is all the stand-in reads: it gives the size.
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 40, 0, 0, 0, 20, 8, 6, 0, 0, 0, 0, 0, 0, 0 };
            // A copy, because ResizeImageBytes replaces the caller's array through ref.
            byte[] bytes = (byte[])png.Clone();
            // The larger side is cut to 10 and the 2:1 shape is kept, giving 10 by 5.
            Textures.ResizeImageBytes(ref bytes, 10f);
            Texture2D resized = new Texture2D(2, 2);
            Assert.True(resized.LoadImage(bytes));
            // The new bytes begin with the JPEG start-of-image marker, 0xFF 0xD8.
            Assert.Equal(new[] { 0xFF, 0xD8 }, new int[] { bytes[0], bytes[1] });
            Assert.Equal(10, resized.width);
            Assert.Equal(5, resized.height);

            // Small enough: re-encoded at its own size.
            bytes = (byte[])png.Clone();
            // 50 is above both sides, so the image is re-encoded at its own 40 by 20.
            Textures.ResizeImageBytes(ref bytes, 50f);
            Assert.True(resized.LoadImage(bytes));
            Assert.Equal(40, resized.width);
            Assert.Equal(20, resized.height);

            // Scaling samples the source bilinearly from the left edge of each new pixel.
            Texture2D source = new Texture2D(2, 1);
            // One black and one white opaque pixel side by side.
            source.SetPixels32(new Color32[] { new Color32(0, 0, 0, 255), new Color32(255, 255, 255, 255) });
            Texture2D scaled = null;
            // scaled starts as null and is created by the call through ref.
            source.ScaleTexture(4, 1, ref scaled, TextureFormat.RGBA32);
            Color32[] pixels = scaled.GetPixels32();
            Assert.Equal(new byte[] { 0, 0, 128, 255 }, new[] { pixels[0].r, pixels[1].r, pixels[2].r, pixels[3].r });
            // The result uses the format that was asked for.
            Assert.Equal(TextureFormat.RGBA32, scaled.format);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Checks that the Addressables instance loads on enable, unloads on disable and goes away
        /// with its holder.
        /// </summary>
        [Fact]
        public void AddressablesInstanceFollowsEnableAndDestroy()
        {
            Host.Reset();
            // A prefab with a BoxCollider, so the instance can be told apart.
            GameObject prefab = Host.NewPrefab("cube", typeof(BoxCollider));
            // The prefab is registered under the address key the component will ask for.
            Host.RegisterResource("0f3a-cube", prefab);
            GameObject holder = new GameObject("holder");
            // The holder is kept inactive until the component's fields are set.
            holder.SetActive(false);
            Addressables_GameObject_Instance streamer = holder.AddComponent<Addressables_GameObject_Instance>();
            streamer.address = new AssetReferenceGameObject("0f3a-cube");
            streamer.parentTrans = holder.transform;
            Set(streamer, "loadAndUnloadOnEnableAndDisable", true);
            holder.SetActive(true);
            // Enabling starts the load, but no instance exists until a frame has run.
            Assert.Null(streamer.instance);
            Host.Step();

            GameObject first = streamer.instance;
            Assert.NotNull(first);
            // result holds the loaded prefab itself, while instance is a new copy of it.
            Assert.Same(prefab, streamer.result);
            // The copy is placed under parentTrans.
            Assert.Same(holder.transform, first.transform.parent);
            Assert.NotNull(first.GetComponent<BoxCollider>());

            holder.SetActive(false);
            Host.Step();
            // Disabling destroys the copy, which Unity then reports as equal to null, and clears
            // result.
            Assert.True(first == null);
            Assert.Null(streamer.result);
            holder.SetActive(true);
            // Enabling again gives an instance within the call, with no step.
            Assert.NotNull(streamer.instance);
            // It is a new copy, not the one destroyed before.
            Assert.NotSame(first, streamer.instance);

            GameObject second = streamer.instance;
            UnityEngine.Object.Destroy(holder);
            Host.Step();
            // Destroying the holder also destroys the copy parented under it.
            Assert.True(second == null);
            Assert.Empty(Host.Exceptions);
        }
    }
}
