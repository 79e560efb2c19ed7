// Stand-in for TextMesh Pro's TMP_InputField: text (onValueChanged on each change), onEndEdit when
// editing ends, and the on-screen keyboard opened on activation, whose status changes are sent to
// onTouchScreenKeyboardStatusChanged (checked each frame, as the engine does).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public partial class TMP_InputField : TextInputField
    {
        [Serializable]
        public partial class TouchScreenKeyboardEvent : UnityEvent<TouchScreenKeyboard.Status> { }

        [SerializeField] private TouchScreenKeyboardEvent m_OnTouchScreenKeyboardStatusChanged = new TouchScreenKeyboardEvent();

        private TouchScreenKeyboard m_SoftKeyboard;
        private TouchScreenKeyboard.Status m_KeyboardStatus;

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

        /// <summary>Starts editing: opens the on-screen keyboard with the current text.</summary>
        public void ActivateInputField()
        {
            m_SoftKeyboard = TouchScreenKeyboard.Open(m_Text);
            m_KeyboardStatus = m_SoftKeyboard.status;
        }

        /// <summary>Ends editing (focus lost, Enter or keyboard closed): the text goes to onEndEdit.</summary>
        public override void DeactivateInputField()
        {
            m_SoftKeyboard = null;
            base.DeactivateInputField();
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
