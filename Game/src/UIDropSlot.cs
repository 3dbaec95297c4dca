using UnityEngine;

/// <summary>
/// This is a Component meant to be attached to UI entities to specify
/// they can be either drop targets or sources of drag.
/// </summary>
public class UIDropSlot : MonoBehaviour
{
    public UIDropSlot()
    {
    }

    [SerializeField]
    private bool m_allowDrop;

    [SerializeField]
    private bool m_allowPickUp;

    [SerializeField]
    private bool m_itemFeed;

    [SerializeField]
    private Transform m_snapTransform;

    //Dragitem 就會吸附在此 Transfrom 上

    private Transform m_trans;

    public bool AllowDrop
    {
        get { return m_allowDrop; }
        set { m_allowDrop = value; }
    }

    public bool AllowPickUp
    {
        get { return m_allowPickUp; }
        set { m_allowPickUp = value; }
    }

    public Transform SnapTransfrom
    {
        get { return m_snapTransform; }
    }

    public Transform Trans
    {
        get { return m_trans; }
    }

    // Use this for initialization

    private void Start()
    {
        m_trans = transform;
        // Without a snap transform, hovering items snap to the slot itself.
        if( m_snapTransform == null )
            m_snapTransform = m_trans;
        if( m_itemFeed ) {
            // Feed slots register with the nearest parent drag system; with none they are never
            // used as feeds.
            var dragSystem = ComponeentUtility.GetComponentInParrent<UIDragSystem>( gameObject, false );
            if( dragSystem != null ) dragSystem.RegisterFeed( this );
        }
    }

    public bool Hover( UIDragItem item, float zOffset )
    {
        if( AllowDrop ) {
            Vector3 pos = m_snapTransform.position;
            pos.z += zOffset;
            item.SetTargetPos( pos );
            return true;
        }

        return false;
    }

    public UIDragItem GetItem()
    {
        // Returns the first item found under this slot, or null when it is empty.
        return GetComponentInChildren<UIDragItem>();
    }
}
