/*
 * Invokes a Button's onClick listeners directly on the frame a chosen key goes down, bypassing the
 * button's interactable state and pointer handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeClickWithKeyboard : MonoBehaviour
{
    public Button button;
    public KeyCode keyCode;

    private void OnValidate()
    {
        if(button == null)
        {
            button = GetComponent<Button>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(keyCode))
        {
            button.onClick.Invoke();
        }
    }
}
