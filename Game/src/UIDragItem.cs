/*
 * While IsDraging is set, Update eases the transform toward the position given by SetTargetPos,
 * starting from where the transform was at Start.
 */
using UnityEngine;

public class UIDragItem : MonoBehaviour {

    public Transform m_trans;
    private Vector3 m_pos;
    [SerializeField]
    private bool m_allowDrag;

    public Transform Trans {
        get {
            return m_trans;
        }
    }

    public bool AllowDrag {
        get {
            return m_allowDrag;
        }
        set {
            m_allowDrag = value;
        }
    }

    public bool IsDraging { get; set; }

    private void Start() {
        m_trans = transform;
        m_pos = m_trans.position;
    }

    public void SetTargetPos(Vector3 pos) {
        m_pos = pos;
    }

    private void Update() {
        if (IsDraging) {
            // Each frame covers a quarter of the remaining distance: from 0 toward 100 it reads
            // 25, then 43.75, so the speed depends on frame rate.
            m_trans.position = Vector3.Lerp(m_trans.position, m_pos, 0.25f);
        }
    }
}
