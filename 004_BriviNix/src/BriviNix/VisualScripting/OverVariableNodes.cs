/*
 * Set-variable graph nodes for five value kinds: a RawImage, a Color, a plain IList, an OverList
 * and a JSON node. Each Execute reads its input port and picks either the manager's global data or
 * the running script's data. It then writes into the variable registered under the node's guid,
 * caches the result in _value and returns base.Execute(data). The "Value" output port serves that
 * cached _value, so downstream nodes see what the last execution wrote, not the current input.
 */
using System.Collections;
using System.Collections.Generic;
using BlueGraph;
using UnityEngine;
using UnityEngine.UI;

namespace BriviNix.VisualScripting
{
    [Tags("Variable")]
    [Output("Value", Type = typeof(RawImage), Multiple = true)]
    public class OverSetVariableRawImage : OverSetVariable
    {
        [Input("RawImage")] public RawImage newVariable;
        protected RawImage _value;
        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.RawImage;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            // Reads the "RawImage" input port and passes the newVariable field as the value to use
            // when the port supplies none.
            var variableValue = GetInputValue("RawImage", newVariable);
            // When isGlobal is set, the manager's shared Data is used. Otherwise the per-script
            // Data is looked up by the script GUID carried in the flow data.
            var sceneData = isGlobal ?
                OverScriptManager.Main.Data :
                OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            // Only a variable registered under this node's guid is updated. If none is found, the
            // stored data and _value keep their previous values, but base.Execute still runs.
            if (sceneData.TryGetVariable(this.guid, out var variableData))
            {
                variableData.rawImage = variableValue;
                _value = variableData.rawImage;
            }
            return base.Execute(data);
        }


        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name == "Value")
            {
                // Returns the value cached by the last Execute, so a read before any execution
                // yields null.
                return _value;
            }
            return base.OnRequestNodeValue(port);
        }
    }

    [Tags("Variable")]
    [Output("Value", Type = typeof(Color), Multiple = true)]
    public class OverSetVariableColor : OverSetVariable
    {
        [Input("Color")] public Color newVariable;
        protected Color _value;

        public override OverVariableType Type => OverVariableType.Color;

        public override object Value => _value;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            var variableValue = GetInputValue("Color", newVariable);

            var sceneData = isGlobal ?
                OverScriptManager.Main.Data :
                OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (sceneData.TryGetVariable(this.guid, out var variableData))
            {
                // Color is a struct, so the stored variable and _value each hold their own copy.
                // Before the first execution, _value is the default all-zero Color.
                variableData.color = variableValue;
                _value = variableData.color;
            }

            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name == "Value")
            {
                return _value;
            }
            return base.OnRequestNodeValue(port);
        }
    }

    [Tags("Variable")]
    [Output("Value", Type = typeof(IList), Multiple = true)]
    public class OverSetVariableOverDataList : OverSetVariable
    {
        [Input("List")] public IList newVariable;
        protected IList _value;

        public override OverVariableType Type => OverVariableType.List;

        public override object Value => _value;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            var variableValue = GetInputValue("List", newVariable);


            var sceneData = isGlobal ?
                OverScriptManager.Main.Data :
                OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (sceneData.TryGetVariable(this.guid, out var variableData))
            {
                // Replaces the stored elements with a fresh list, so values from an earlier run
                // are dropped rather than appended to.
                variableData.list.Elements = new List<OverListData>();
                foreach (var element in variableValue)
                {
                    // Each element is wrapped in an OverListData tagged with the list's declared
                    // Type before SetValue converts it.
                    var overListData = new OverListData
                    {
                        type = variableData.list.Type
                    };
                    overListData.SetValue(element);
                    variableData.list.Elements.Add(overListData);
                }

                // A second, typed list is built from the stored elements. An element whose
                // GetValue returns null stays in Elements but is left out of _value. For example,
                // with three inputs and one null conversion, Elements holds 3 entries and the
                // output holds 2.
                var newList = OverList.GetList(OverList.ResolveType(variableData.list));

                foreach (var element in variableData.list.Elements)
                {
                    var elem = element.GetValue(variableData.list.Type);
                    if (elem != null)
                        newList.Add(elem);
                }

                _value = newList;
            }

            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name == "Value")
            {
                return _value;
            }
            return base.OnRequestNodeValue(port);
        }

    }

    [Tags("Variable")]
    [Output("Value", Type = typeof(OverList), Multiple = true)]
    public class OverSetVariableOverList : OverSetVariable
    {
        [Input("List")] public OverList newVariable;
        protected OverList _value;

        public override object Value => _value;

        public override OverVariableType Type => OverVariableType.List;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            var variableValue = GetInputValue("List", newVariable);

            var sceneData = isGlobal ?
                OverScriptManager.Main.Data :
                OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (sceneData.TryGetVariable(this.guid, out var variableData))
            {
                // The incoming OverList is assigned as it is, without the per-element rebuilding
                // done by OverSetVariableOverDataList, although both nodes report
                // OverVariableType.List.
                variableData.list = variableValue;
                _value = variableData.list;
            }

            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name == "Value")
            {
                return _value;
            }
            return base.OnRequestNodeValue(port);
        }
    }


    [Tags("Variable")]
    [Output("Value", Type = typeof(SimpleJSON.JSONNode), Multiple = true)]
    public class OverSetVariableJSON : OverSetVariable
    {
        [Input("JSON")] public SimpleJSON.JSONNode newVariable;
        protected SimpleJSON.JSONNode _value;

        public override OverVariableType Type => OverVariableType.JSON;

        public override object Value => _value;

        public override IExecutableOverNode Execute(OverExecutionFlowData data)
        {
            var variableValue = GetInputValue("JSON", newVariable);

            var sceneData = isGlobal ?
                OverScriptManager.Main.Data :
                OverScriptManager.Main.overScriptsReferences[data.scritpGUID].overScript.Data;

            if (sceneData.TryGetVariable(this.guid, out var variableData))
            {

                // The variable keeps the JSON as text produced by ToString, while _value and the
                // output port keep the JSONNode itself.
                variableData.json = variableValue.ToString();
                _value = variableValue;
            }

            return base.Execute(data);
        }

        public override object OnRequestNodeValue(Port port)
        {
            if (port.Name == "Value")
            {
                return _value;
            }
            return base.OnRequestNodeValue(port);
        }
    }
}
