/*
 * Opens a link in the TMP text when the text is clicked. The click position is hit-tested against
 * the text's link regions, and the hit link's ID is passed to Application.OpenURL. A miss returns
 * -1 and does nothing.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMP_Text))]
public class SelderexOpenHyperlinkBehaviour : MonoBehaviour, IPointerClickHandler
{
    private TMP_Text m_textMeshPro;

    void Start()
    {
        m_textMeshPro = GetComponent<TMP_Text>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_textMeshPro, eventData.position, null);
        if (linkIndex != -1)
        {
            TMP_LinkInfo linkInfo = m_textMeshPro.textInfo.linkInfo[linkIndex];
            Application.OpenURL(linkInfo.GetLinkID());
        }
    }
}
