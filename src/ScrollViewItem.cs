using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of a TouchScrollRect list. A disabled entry can't be clicked or dragged out and its
/// Image is greyed.
/// </summary>
public class ScrollViewItem : MonoBehaviour
{
    private bool m_enabled = true;

    public bool isEnabled()
    {
        return m_enabled;
    }

    public void setEnabled(bool enabled)
    {
        m_enabled = enabled;
        Image image = GetComponent<Image>();
        if (image)
        {
            image.color = enabled ? Color.white : Color.gray;
        }
    }
}
