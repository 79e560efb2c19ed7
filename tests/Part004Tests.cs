using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BlueGraph;
using BriviNix.VisualScripting;
using Example;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Part 004: the visual-scripting set-variable nodes, joined into a graph through their BlueGraph ports.
    /// </summary>
    [Collection("Engine")]
    public class Part004Tests
    {
        /// <summary>
        /// Per-script nodes look their store up by the script GUID in the flow data, so runs meant
        /// to reach this script must use this value.
        /// </summary>
        const string ScriptGuid = "script-1";

        /// <summary>
        /// Builds a fresh scene with one script and its manager, and hands both back.
        /// </summary>
        static OverScriptManager NewScene(out OverScript script)
        {
            // Tests in the Engine collection run one at a time on the same Host, so each one
            // starts from a reset.
            Host.Reset();
            OverScript built = null;
            OverScriptManager manager = null;
            // a scene holding the script before the manager: the script registers itself when it wakes
            Host.Build(() =>
            {
                built = new GameObject("Script").AddComponent<OverScript>().Set("scriptGUID", ScriptGuid);
                manager = new GameObject("OverScriptManager").AddComponent<OverScriptManager>();
            });
            script = built;
            return manager;
        }

        /// <summary>
        /// Set nodes find their variable by guid in the store's list; the variable is returned so
        /// the test can read the field that was written.
        /// </summary>
        static OverVariableData AddVariable(OverData store, string guid)
        {
            var variable = new OverVariableData { guid = guid };
            store.variables.Add(variable);
            return variable;
        }

        /// <summary>
        /// Joins the exec ports: Execute on from hands back to, without running it.
        /// </summary>
        static void Flow(OverSetVariable from, OverSetVariable to)
        {
            from.GetPort(OverSetVariable.ExecOutPort).Connect(to.GetPort(OverSetVariable.ExecInPort));
        }

        /// <summary>
        /// What the node gives to whatever is connected to its Value port.
        /// </summary>
        static object Answer(Node node)
        {
            return node.OnRequestValue(node.GetPort("Value"));
        }

        static OverExecutionFlowData RunOf(string scriptGuid)
        {
            return new OverExecutionFlowData { scritpGUID = scriptGuid };
        }

        [Fact]
        public void SetVariableWritesGlobalAndScriptVariablesAndGoesOn()
        {
            var manager = NewScene(out var script);
            var global = AddVariable(manager.Data, "position");
            var local = AddVariable(script.Data, "position");

            // first node: global, inspector value; second: per-script, fed by the first one's Value port
            var first = new OverSetVariableVector3 { isGlobal = true, guid = "position", newVariable = new Vector3(1, 2, 3) };
            var second = new OverSetVariableVector3 { isGlobal = false, guid = "position", newVariable = new Vector3(9, 9, 9) };
            Flow(first, second);
            // The second node now writes what the first one wrote, not its own (9, 9, 9).
            second.GetPort("Vector 3D").Connect(first.GetPort("Value"));
            // Before any run the Value port gives the default.
            Assert.Equal(Vector3.zero, Answer(first));

            var next = first.Execute(RunOf(ScriptGuid));

            Assert.Same(second, next);
            Assert.Equal(new Vector3(1, 2, 3), global.vector3Value);
            // The per-script variable waits for the second node to run.
            Assert.Equal(Vector3.zero, local.vector3Value);

            // The last node of a chain hands back null.
            Assert.Null(next.Execute(RunOf(ScriptGuid)));
            Assert.Equal(new Vector3(1, 2, 3), local.vector3Value);
            Assert.Equal(new Vector3(1, 2, 3), Answer(second));
        }

        [Fact]
        public void ScriptRunsItsChainUnderItsGuidUntilItLeaves()
        {
            var manager = NewScene(out var script);
            var global = AddVariable(manager.Data, "color");
            var local = AddVariable(script.Data, "color");
            var first = new OverSetVariableColor { isGlobal = false, guid = "color", newVariable = Color.red };
            var second = new OverSetVariableColor { isGlobal = true, guid = "color", newVariable = Color.blue };
            Flow(first, second);

            // The flow data goes in empty; per-script nodes still reach this script's variable, so
            // the run is made under its GUID.
            script.Execute(first, new OverExecutionFlowData());

            Assert.Equal(Color.red, local.color);
            Assert.Equal(Color.blue, global.color);

            // a destroyed script is no longer in the manager: its per-script node throws
            UnityEngine.Object.Destroy(script.gameObject);
            // A destroyed object leaves at the end of the frame, so one step is needed before the
            // lookup fails.
            Host.Step();
            Assert.Throws<KeyNotFoundException>(() => script.Execute(first, new OverExecutionFlowData()));
        }

        [Fact]
        public void EachKindWritesOnlyItsOwnField()
        {
            var manager = NewScene(out _);
            // Every concrete set node is found by reflection, so a new kind is picked up here
            // without being listed.
            var kinds = typeof(OverSetVariable).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(OverSetVariable)) && !t.IsAbstract)
                .Select(t => (OverSetVariable)Activator.CreateInstance(t))
                .Where(n => n.Type != OverVariableType.List && n.Type != OverVariableType.JSON)
                .ToList();
            // The concrete kinds other than List and JSON, which are checked on their own further
            // down; adding or removing a kind changes this count.
            Assert.Equal(26, kinds.Count);

            var fields = typeof(OverVariableData).GetFields();
            foreach (var node in kinds)
            {
                // Apart from exec-in, each kind has exactly one input, whose type is that of the
                // field it should write.
                var input = node.Ports.Values.Single(p => p.Direction == PortDirection.Input && p.Name != OverSetVariable.ExecInPort);
                var value = ValueOf(input.Type);
                // Set by reflection because each kind declares its own typed newVariable field.
                node.GetType().GetField("newVariable").SetValue(node, value);
                node.isGlobal = true;
                // One variable per kind, named after it, so no kind sees another's write.
                node.guid = node.GetType().Name;
                var variable = AddVariable(manager.Data, node.guid);
                // Sharing the list keeps that reference field equal, so it does not show up as
                // written.
                var untouched = new OverVariableData { guid = node.guid, list = variable.list };

                node.Execute(RunOf(ScriptGuid));

                // Fields that differ from a variable that was never run.
                var written = fields.Where(f => !Equals(f.GetValue(variable), f.GetValue(untouched))).ToList();
                Assert.True(written.Count == 1 && written[0].FieldType == input.Type, node.GetType().Name);
                Assert.Equal(value, written[0].GetValue(variable));
                Assert.Equal(value, Answer(node));
            }
        }

        /// <summary>
        /// Values unlike the field defaults, so a write shows up; any other type is treated as a
        /// component.
        /// </summary>
        static object ValueOf(Type type)
        {
            if (type == typeof(Vector2)) return new Vector2(1, 2);
            if (type == typeof(Vector3)) return new Vector3(1, 2, 3);
            if (type == typeof(Quaternion)) return Quaternion.Euler(10, 20, 30);
            if (type == typeof(Color)) return new Color(0.1f, 0.2f, 0.3f, 1f);
            if (type == typeof(GameObject)) return new GameObject("value");
            if (type == typeof(Material)) return new Material((Shader)null);
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(Transform)) return new GameObject("value").transform;
            return new GameObject("value").AddComponent(type);
        }

        [Fact]
        public void ListKindsRebuildKeepAndStoreText()
        {
            var manager = NewScene(out var script);

            // List: rebuilt into elements of the variable's kind; the Value port gives a new typed list
            var listVariable = AddVariable(manager.Data, "transforms");
            // One Transform element already there; the input below has three entries, one of them
            // null.
            listVariable.list.Type = OverVariableType.Transform;
            listVariable.list.Elements.Add(new OverListData { type = OverVariableType.Transform });
            var a = new GameObject("a").transform;
            var b = new GameObject("b").transform;
            var input = new ArrayList { a, null, b };
            var listNode = new OverSetVariableOverDataList { isGlobal = true, guid = "transforms", newVariable = input };

            listNode.Execute(RunOf(ScriptGuid));

            // The old single element is replaced, not added to.
            Assert.Equal(3, listVariable.list.Elements.Count);
            Assert.All(listVariable.list.Elements, e => Assert.Equal(OverVariableType.Transform, e.type));
            Assert.Same(b, listVariable.list.Elements[2].GetValue(OverVariableType.Transform));
            var output = Assert.IsType<List<Transform>>(Answer(listNode));
            // The null entry is left out of the typed list.
            Assert.Equal(new[] { a, b }, output);

            // OverList: a per-script variable keeps the very list that arrives on the "List" port
            var shared = new OverList { Type = OverVariableType.Vector2 };
            var globalList = AddVariable(manager.Data, "shared");
            var localList = AddVariable(script.Data, "shared");
            var first = new OverSetVariableOverList { isGlobal = true, guid = "shared", newVariable = shared };
            var second = new OverSetVariableOverList { isGlobal = false, guid = "shared" };
            Flow(first, second);
            second.GetPort("List").Connect(first.GetPort("Value"));

            // Execute hands back the second node, which then runs too.
            first.Execute(RunOf(ScriptGuid)).Execute(RunOf(ScriptGuid));

            // The same instance lands in both stores; no copy is made.
            Assert.Same(shared, globalList.list);
            Assert.Same(shared, localList.list);
            Assert.Same(shared, Answer(second));

            // JSON: the variable keeps the text, the Value port the node itself
            var jsonVariable = AddVariable(manager.Data, "json");
            var node = JSON.Parse("{\"name\":\"door\",\"open\":true,\"size\":[1,2]}");
            var jsonNode = new OverSetVariableJSON { isGlobal = true, guid = "json", newVariable = node };

            jsonNode.Execute(RunOf(ScriptGuid));

            Assert.Equal(node.ToString(), jsonVariable.json);
            // The stored text parses back with the array intact.
            Assert.Equal(2, JSON.Parse(jsonVariable.json)["size"].Count);
            Assert.Same(node, Answer(jsonNode));
        }

        [Fact]
        public void UnknownVariableIsSkippedAndUnknownScriptThrows()
        {
            var manager = NewScene(out _);
            var color = AddVariable(manager.Data, "color");
            var node = new OverSetVariableColor { isGlobal = true, guid = "color", newVariable = Color.red };
            var after = new OverSetVariableColor { isGlobal = true, guid = "color" };
            Flow(node, after);
            node.Execute(RunOf(ScriptGuid));

            // a guid no variable has: nothing written, the Value port keeps the last value, the flow goes on
            node.guid = "no-such-variable";
            node.newVariable = Color.blue;
            Assert.Same(after, node.Execute(RunOf(ScriptGuid)));
            Assert.Equal(Color.red, color.color);
            Assert.Equal(Color.red, Answer(node));

            // a per-script node run under a script GUID the manager does not know
            node.isGlobal = false;
            // Global nodes never look a script up; a per-script one does, and fails on a GUID the
            // manager does not have.
            Assert.Throws<KeyNotFoundException>(() => node.Execute(RunOf("no-such-script")));
        }
    }
}
