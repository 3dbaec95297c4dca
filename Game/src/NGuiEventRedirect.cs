/*
 * Forwards input callbacks received by this GameObject to m_target through SendMessage, each
 * behind its own inspector flag. A handler whose flag is set resends the same message name with
 * the same argument using m_option. The only value changed is the drag delta, which is scaled by
 * m_dragScale first. Nothing is stored between calls, so each handler stands alone.
 */
using UnityEngine;

public class NGuiEventRedirect : MonoBehaviour {
    [SerializeField]
    private GameObject m_target;

    [SerializeField]
    private bool m_onHover;
    [SerializeField]
    private bool m_onPress;
    [SerializeField]
    private bool m_onClick;
    [SerializeField]
    private bool m_onDoubleClick;
    [SerializeField]
    private bool m_onSelect;
    [SerializeField]
    private bool m_onDrag;
    [SerializeField]
    private float m_dragScale = 1.0f;
    [SerializeField]
    private bool m_onDrop;
    [SerializeField]
    private bool m_onInput;
    [SerializeField]
    private bool m_onTooltip;
    [SerializeField]
    private bool m_onScroll;
    [SerializeField]
    private bool m_onKey;

    /// <summary>
    /// With the default DontRequireReceiver, a target that lacks the method is skipped instead of
    /// logging an error.
    /// </summary>
    [SerializeField]
    private SendMessageOptions m_option = SendMessageOptions.DontRequireReceiver;

    void OnHover(bool isOver) {
        if (m_onHover) {
            m_target.SendMessage("OnHover", isOver, m_option);
        }
    }

    void OnPress(bool isDown) {
        if (m_onPress) {
            m_target.SendMessage("OnPress", isDown, m_option);
        }
    }

    /// <summary>
    /// Click callbacks carry no argument, so only the options are passed.
    /// </summary>
    void OnClick() {
        if (m_onClick) {
            m_target.SendMessage("OnClick", m_option);
        }
    }

    void OnDoubleClick() {
        if (m_onDoubleClick) {
            m_target.SendMessage("OnDoubleClick", m_option);
        }
    }

    void OnSelect(bool selected) {
        if (m_onSelect) {
            m_target.SendMessage("OnSelect", selected, m_option);
        }
    }

    void OnDrag(Vector2 delta) {
        if (m_onDrag) {
            m_target.SendMessage("OnDrag", delta * m_dragScale, m_option);
        }
    }

    void OnDrop(GameObject drag) {
        if (m_onDrop) {
            m_target.SendMessage("OnDrop", drag, m_option);
        }
    }

    void OnInput(string text) {
        if (m_onInput) {
            m_target.SendMessage("OnInput", text, m_option);
        }
    }

    void OnTooltip(bool show) {
        if (m_onTooltip) {
            m_target.SendMessage("OnTooltip", show, m_option);
        }
    }

    void OnScroll(float delta) {
        if (m_onScroll) {
            m_target.SendMessage("OnScroll", delta, m_option);
        }
    }

    void OnKey(KeyCode key) {
        if (m_onKey) {
            m_target.SendMessage("OnKey", key, m_option);
        }
    }
}
