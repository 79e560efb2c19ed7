/*
 * TouchListener that invokes a UI Button's onClick on a single click, and only while
 * InputManager.main is a FakeInputManager. Press, long press and double click do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorlaRo.Common
{
    public class FakeInputTouchUIButton : TouchListener
    {
        public Button button;

        private void OnValidate()
        {
            // Fills in the Button from the same GameObject when none is assigned.
            if (button == null)
                button = GetComponent<Button>();
        }

        protected override void DoubleClick(RaycastHit raycastHit)
        {

        }


        protected override void LongPress(RaycastHit raycastHit)
        {

        }

        protected override void OneClick(RaycastHit raycastHit)
        {
            ClickButton();
        }

        protected override void Press(RaycastHit raycastHit)
        {

        }

        private void ClickButton()
        {
            // The as cast yields null for any other InputManager type, so clicks go through only
            // when input comes from FakeInputManager.
            if (InputManager.main as FakeInputManager != null)
            {
                button.onClick.Invoke();
            }
        }
    }
}
