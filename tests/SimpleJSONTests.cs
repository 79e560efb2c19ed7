/*
 * Exercises the SimpleJSON parser and node types with xUnit facts: typed reads from escaped,
 * nested text, round-trips through ToString, missing keys, building and enumerating containers,
 * and the exceptions raised on bad input.
 */
using System;
using SimpleJSON;
using Xunit;

namespace Tests
{
    public class SimpleJSONTests
    {
        [Fact]
        public void ParsesNestedTextAndWritesItBack()
        {
            // The input mixes escaped quotes and a newline inside a string, an exponent number, an
            // array holding an object, and a null.
            string text = "{\"user\":{\"id\":42,\"name\":\"Ann \\\"A\\\"\\n\",\"ok\":true,\"score\":-1.5e2,\"tags\":[\"a\",{\"b\":null}],\"big\":9007199254740993}}";
            JSONNode root = JSON.Parse(text);

            JSONNode user = root["user"];
            Assert.Equal(42, user["id"].AsInt);
            Assert.Equal("Ann \"A\"\n", user["name"].Value);
            Assert.True(user["ok"].AsBool);
            // -1.5e2 is -1.5 × 100, so AsFloat must give -150.
            Assert.Equal(-150f, user["score"].AsFloat);
            Assert.Equal(2, user["tags"].AsArray.Count);
            Assert.Equal("a", (string)user["tags"][0]);
            Assert.True(user["tags"][1]["b"].IsNull);
            Assert.True(user.HasKey("tags"));

            // Parsing the compact output again must reproduce it exactly, and the ToString(2) form
            // must parse back to that same compact text.
            JSONNode again = JSON.Parse(root.ToString());
            Assert.Equal(root.ToString(), again.ToString());
            Assert.Equal("Ann \"A\"\n", again["user"]["name"].Value);
            Assert.Equal(root.ToString(), JSON.Parse(root.ToString(2)).ToString());
        }

        [Fact]
        public void MissingKeyReadsEmptyAndComparesToNull()
        {
            JSONNode root = JSON.Parse("{\"a\":1}");
            JSONNode missing = root["nothing"];

            // The missing key compares equal to null, yet Value and AsInt are read from it below
            // without throwing, so it is a node object rather than a null reference.
            Assert.True(missing == null);
            Assert.False(root["a"] == null);
            Assert.Equal("", missing.Value);
            Assert.Equal(0, missing.AsInt);
            Assert.False(missing.AsBool);
            Assert.Empty(missing.AsArray.Children);
            Assert.False(root.HasKey("nothing"));

            // Writing through the missing node attaches it to root under "nothing", as the next
            // assert reads back.
            missing["deep"] = "x";
            Assert.Equal("x", root["nothing"]["deep"].Value);
        }

        [Fact]
        public void BuildsObjectsAndEnumeratesPairsAndValues()
        {
            JSONObject obj = new JSONObject();
            obj.Add("s", "text");
            obj.Add("n", 3);
            JSONArray arr = new JSONArray();
            arr.Add("p");
            arr.Add(true);
            obj.Add("arr", arr);
            Assert.Equal("{\"s\":\"text\",\"n\":3,\"arr\":[\"p\",true]}", obj.ToString());

            int pairs = 0;
            foreach (System.Collections.Generic.KeyValuePair<string, JSONNode> pair in obj)
                pairs += pair.Key.Length;
            // Keys "s", "n" and "arr" give 1 + 1 + 3 = 5.
            Assert.Equal(5, pairs);

            string values = "";
            foreach (JSONNode value in arr)
                values += value.Value;
            // The bool element's Value reads as "true", so the two values join to "ptrue".
            Assert.Equal("ptrue", values);

            obj.Remove("s");
            Assert.Equal(2, obj.Count);
        }

        [Fact]
        public void MalformedTextThrows()
        {
            // An unclosed array or string raises FormatException, while casting a parsed object to
            // JSONArray raises InvalidCastException.
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": [1, 2}"));
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": \"open"));
            Assert.Throws<InvalidCastException>(() => (JSONArray)JSON.Parse("{\"a\":1}"));
        }
    }
}
