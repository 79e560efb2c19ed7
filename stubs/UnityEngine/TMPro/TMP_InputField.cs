// Stand-in for TextMesh Pro's TMP_InputField: text (onValueChanged on each change), onEndEdit when
// editing ends, and the on-screen keyboard opened on activation, whose status changes are sent to
// onTouchScreenKeyboardStatusChanged (checked each frame, as the engine does).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_InputField : Selectable
    {
        [Serializable]
        public partial class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public partial class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public partial class TouchScreenKeyboardEvent : UnityEvent<TouchScreenKeyboard.Status> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private TouchScreenKeyboardEvent m_OnTouchScreenKeyboardStatusChanged = new TouchScreenKeyboardEvent();

        private TouchScreenKeyboard m_SoftKeyboard;
        private TouchScreenKeyboard.Status m_KeyboardStatus;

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

        public TouchScreenKeyboardEvent onTouchScreenKeyboardStatusChanged
        {
            get { return m_OnTouchScreenKeyboardStatusChanged; }
            set { m_OnTouchScreenKeyboardStatusChanged = value; }
        }

        /// <summary>The keyboard opened by ActivateInputField, until editing ends.</summary>
        public TouchScreenKeyboard touchScreenKeyboard
        {
            get { return m_SoftKeyboard; }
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

        /// <summary>Starts editing: opens the on-screen keyboard with the current text.</summary>
        public void ActivateInputField()
        {
            m_SoftKeyboard = TouchScreenKeyboard.Open(m_Text);
            m_KeyboardStatus = m_SoftKeyboard.status;
        }

        /// <summary>Ends editing (focus lost, Enter or keyboard closed): the text goes to onEndEdit.</summary>
        public void DeactivateInputField()
        {
            m_SoftKeyboard = null;
            m_OnEndEdit.Invoke(m_Text);
        }

        /// <summary>
        /// Takes the keyboard's text, reports a status change, and ends editing once the keyboard
        /// is no longer visible.
        /// </summary>
        protected virtual void LateUpdate()
        {
            if (m_SoftKeyboard == null)
            {
                return;
            }
            text = m_SoftKeyboard.text;
            if (m_SoftKeyboard.status != m_KeyboardStatus)
            {
                m_KeyboardStatus = m_SoftKeyboard.status;
                m_OnTouchScreenKeyboardStatusChanged.Invoke(m_KeyboardStatus);
                if (m_KeyboardStatus != TouchScreenKeyboard.Status.Visible)
                {
                    DeactivateInputField();
                }
            }
        }
    }
}
