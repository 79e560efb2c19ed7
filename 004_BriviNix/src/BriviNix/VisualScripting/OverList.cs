using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Video;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// A list variable: elements of one kind, each kept as an OverListData.
    /// </summary>
    [Serializable]
    public class OverList
    {
        /// <summary>The kind of the elements.</summary>
        public OverVariableType Type;

        [OverListDataList] public List<OverListData> Elements = new List<OverListData>();

        /// <summary>An empty List&lt;T&gt; of the given element type.</summary>
        public static IList GetList(Type elementType)
        {
            return (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
        }

        /// <summary>The engine type of the list's elements.</summary>
        public static Type ResolveType(OverList list)
        {
            return ResolveType(list.Type);
        }

        internal static Type ResolveType(OverVariableType type)
        {
            switch (type)
            {
                case OverVariableType.Vector2: return typeof(Vector2);
                case OverVariableType.Vector3: return typeof(Vector3);
                case OverVariableType.Quaternion: return typeof(Quaternion);
                case OverVariableType.Transform: return typeof(Transform);
                case OverVariableType.RectTransform: return typeof(RectTransform);
                case OverVariableType.Rigidbody: return typeof(Rigidbody);
                case OverVariableType.Collider: return typeof(Collider);
                case OverVariableType.CharacterController: return typeof(CharacterController);
                case OverVariableType.Object: return typeof(GameObject);
                case OverVariableType.Renderer: return typeof(Renderer);
                case OverVariableType.LineRenderer: return typeof(LineRenderer);
                case OverVariableType.Material: return typeof(Material);
                case OverVariableType.ParticleSystem: return typeof(ParticleSystem);
                case OverVariableType.AudioSource: return typeof(AudioSource);
                case OverVariableType.AudioClip: return typeof(AudioClip);
                case OverVariableType.Video: return typeof(VideoPlayer);
                case OverVariableType.ImageStreamer: return typeof(ImageStreamer);
                case OverVariableType.Animator: return typeof(Animator);
                case OverVariableType.Light: return typeof(Light);
                case OverVariableType.NavMeshAgent: return typeof(NavMeshAgent);
                case OverVariableType.Text: return typeof(Text);
                case OverVariableType.TextTMP: return typeof(TextMeshProUGUI);
                case OverVariableType.TextTMP_3D: return typeof(TextMeshPro);
                case OverVariableType.Image: return typeof(Image);
                case OverVariableType.RawImage: return typeof(RawImage);
                case OverVariableType.Color: return typeof(Color);
                case OverVariableType.List: return typeof(OverList);
                case OverVariableType.JSON: return typeof(JSONNode);
                default: return typeof(object);
            }
        }
    }

    /// <summary>
    /// One element of an OverList, tagged with its kind.
    /// </summary>
    [Serializable]
    public class OverListData
    {
        public OverVariableType type;

        protected object value;

        /// <summary>
        /// Keeps the value when it is of the element's kind; anything else is kept as null.
        /// </summary>
        public void SetValue(object newValue)
        {
            value = OverList.ResolveType(type).IsInstanceOfType(newValue) ? newValue : null;
        }

        /// <summary>The value when asked for the element's own kind, otherwise null.</summary>
        public object GetValue(OverVariableType askedType)
        {
            return askedType == type ? value : null;
        }
    }
}
