// Stand-in for the engine's UnityEngine.UI.InputField (text, onValueChanged on each change,
// onEndEdit when editing ends) and UnityEngine.TouchScreenKeyboard (the on-screen keyboard, whose
// status the device, here the host or a test, sets). InputField and TextMesh Pro's TMP_InputField
// share TextInputField, a stand-in base (no engine name) holding that text and those events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class InputField : TextInputField
    {
    }

    /// <summary>The text and edit events InputField and TMP_InputField have alike.</summary>
    public abstract partial class TextInputField : Selectable
    {
        [Serializable]
        public partial class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        /// <summary>Setting another text sends it to onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>Ends editing (focus lost or Enter): the text goes to onEndEdit.</summary>
        public virtual void DeactivateInputField()
        {
            m_OnEndEdit.Invoke(m_Text);
        }
    }
}

namespace UnityEngine
{
    public sealed partial class TouchScreenKeyboard
    {
        public enum Status { Visible, Done, Canceled, LostFocus }

        public string text { get; set; }

        /// <summary>Set by the device (the host or a test) as the user types, confirms or cancels.</summary>
        public Status status { get; set; }

        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard { text = text, status = Status.Visible };
        }
    }
}
