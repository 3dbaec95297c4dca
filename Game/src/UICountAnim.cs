/*
 * Setting Text to a new value shows it on the label. When both the old label text and the new text
 * are different integers, the label counts from one to the other over m_animTime seconds.
 */
using System.Collections;
using UnityEngine;

public class UICountAnim : MonoBehaviour {

    [SerializeField]
    private UILabel m_label;
    private string m_text;

    [SerializeField]
    private float m_animTime = 0.2f;

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    /// <value>The text.</value>
    public string Text {
        get {
            return m_text;
        }
        set {
            if (m_text != value) {
                m_text = value;
                TryAnimate();
            }
        }
    }

    private void Start() {
        // Replaces the serialized label with the UILabel on this object.
        m_label = GetComponent<UILabel>();
    }

    private void TryAnimate() {
        // Coroutines cannot run on an inactive object, so the text is set directly.
        if (!gameObject.activeInHierarchy) {
            m_label.text = m_text;
            return;
        }
        // A running CountAnim is stopped first, so only the new text writes the label.
        StopAllCoroutines();
        int actVal, newVal;
        if (int.TryParse(m_label.text, out actVal) && int.TryParse(m_text, out newVal) && actVal != newVal) {
            StartCoroutine(CountAnim(actVal, newVal, m_animTime));
        } else {
            m_label.text = m_text;
        }
    }

    private IEnumerator CountAnim(int start, int target, float time) {
        float totalTime = time;
        int difScore = target - start;
        while (time > 0) {
            // Example: going from 10 to 20 over 0.2 s, progress is 0.5 after 0.1 s and the label
            // shows 15. The loop ends by writing the exact target.
            float progress = 1.0f - time / totalTime;
            int dispalyScore = start + (int)(difScore * progress);
            m_label.text = dispalyScore.ToString();
            yield return null;
            time -= Time.deltaTime;
        }
        m_label.text = target.ToString();
    }
}
