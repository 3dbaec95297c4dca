/*
 * Drives touch drag and drop of UIDragItem objects between UIDropSlot targets. Each frame, Update
 * either looks for a new press through HandleTouches, which picks the nearest draggable item (or
 * an item from a registered feed slot) and calls StartDrag, or moves the current item through
 * HandleDrag. HandleDrag snaps the item to the first slot whose Hover accepts it, or else moves it
 * under the finger inside the drag area. When the touch ends, EndDrag drops on the last hovered
 * slot or reports failure. All hit tests go through ProbeCompRay, and dragging touch ids sit in a
 * static list shared by every instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is responsible for handling all Drag logic.
/// 
/// It is possibly dragging a UIDragItem from a UIDropSlot to another UIDropSlot (or none at all)
/// </summary>
public class UIDragSystem : MonoBehaviour
{
    /// <summary>
    /// Radius of the sphere cast in ProbeCompRay; larger values catch items near the finger as well
    /// as under it.
    /// </summary>
    [SerializeField]
    private float m_probeSize = 1f;

    /// <summary>
    /// Added to the target z of the dragged item, both when it snaps to a slot and when it follows
    /// the finger.
    /// </summary>
    [SerializeField]
    private float m_zOffset;

    /// <summary>
    /// Offset in inches: Start multiplies it by Screen.dpi to get m_screenOffset in pixels.
    /// </summary>
    [SerializeField]
    private Vector2 m_touchOffset;

    /// <summary>
    /// When set, probes whose ray misses this collider find nothing and the item stops following
    /// the finger outside it; when null, the whole screen counts.
    /// </summary>
    [SerializeField]
    private BoxCollider m_dragArea;

    [SerializeField]
    private Transform m_unboundTileContainer;

    /// <summary>
    /// Whether DragScreenOffset applies. It is off when a drag starts on an accepting slot, turns
    /// on once the item is dragged from empty space or moves to a different slot, and is reset by
    /// EndDrag.
    /// </summary>
    private bool m_useOffset;
    private Vector2 m_screenOffset;
    private Vector2 m_worldOffset;

    public bool DragEnabled { get; set; }

    public Transform UnboundTileContainer
    {
        get { return m_unboundTileContainer; }
        set { m_unboundTileContainer = value; }
    }

    public bool IsDraging
    {
        get { return m_item != null; }
    }

    // Temp information on dragging
    private UIDragItem m_item;

    /// <summary>
    /// Slot the item last snapped to; EndDrag drops there, and null makes the drop fail.
    /// </summary>
    private UIDropSlot m_lastSlot;

    /// <summary>
    /// Static, so a touch dragging in any UIDragSystem is skipped by all of them.
    /// </summary>
    private static List<int> s_usedTouchIds = new List<int>();

    /// <summary>
    /// Slots registered through RegisterFeed, searched in registration order when a press hits no
    /// draggable item.
    /// </summary>
    private List<UIDropSlot> m_feeds = new List<UIDropSlot>();

    private Transform m_trans;

    /// <summary>
    /// -10 means no drag touch; HandleTouches only tries ids from -3 up, so this value never
    /// matches a real one.
    /// </summary>
    private int m_dragTouchId = -10;

    // Offset where dragging will place the item from touch position (this allows to show targeting item without being hidden by finger
    private Vector2 DragScreenOffset
    {
        get
        {
            if( m_useOffset )
            {
                // Scales, then rotates, the pixel offset by this object's transform; e.g. offset
                // (0, 160) with scale 0.5 gives (0, 80) before rotation.
                Vector2 scale = m_trans.localScale;
                var off = m_screenOffset;
                off.x *= scale.x;
                off.y *= scale.y;

                off = (Vector2)( m_trans.rotation * off );

                return off;
            }
            else
            {
                return Vector2.zero;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        DragEnabled = true;
        m_trans = transform;
        var dpi = Screen.dpi;
        // Screen.dpi is 0 when unknown, and the offset then stays zero; e.g. touch offset (0, 0.5)
        // at 320 dpi gives (0, 160) pixels.
        if( dpi > 0 ) {
            m_screenOffset.x = m_touchOffset.x * dpi;
            m_screenOffset.y = m_touchOffset.y * dpi;
            Debug.Log( "Screen offset: " + m_screenOffset / dpi );
        }
    }

    public void RegisterFeed( UIDropSlot slot )
    {
        m_feeds.Add( slot );
    }

    private UIDragItem GetItemFromFeed()
    {
        // Returns the first child item of the earliest registered feed that has one, or null.
        foreach( var slot in m_feeds ) {
            var item = slot.GetItem();
            if( item != null ) return item;
        }

        return null;
    }

    void Update()
    {
        // Process further only when we aren't dragging any thing currently
        if( m_item == null ) {
            // HandleTouches may start a drag, so the next block can already run in the same frame.
            HandleTouches();
        }

        if( m_item != null ) {
            // Dragging with touch handling
            Vector2 dragOffset = DragScreenOffset;
            var touch = UICamera.GetTouch( m_dragTouchId );
            var cam = touch.pressedCam;

            // Higlight code follows
            if( touch.pressStarted ) {
                // Hover snaps the item to the first accepting slot, and a change of slot turns the
                // screen offset on. HandleDrag then repeats this probe and also sends the hover
                // messages.
                var comps = ProbeCompScreen<UIDropSlot>( touch.pos, cam, dragOffset );
                foreach( var slot in comps ) {
                    if( slot.Hover( m_item, m_zOffset ) ) {
                        if( m_lastSlot != slot ) {
                            m_useOffset = true;
                            m_lastSlot = slot;
                        }
                        break;
                    }

                }
            }
            // end of Higlight code

            // Drag movement 
            HandleDrag();

        }
    }


    /// <summary>
    /// Does nothing when DragEnabled is false. Otherwise it claims the touch id so HandleTouches
    /// skips it, marks the item as dragging and notifies this object and the item.
    /// </summary>
    private void StartDrag( int touchId, UIDragItem item, bool useOffset, UIDropSlot slot )
    {
        if( DragEnabled ) {
            // Register this touch id as dragging touch
            m_useOffset = useOffset;
            m_lastSlot = slot;
            s_usedTouchIds.Add( touchId );
            m_dragTouchId = touchId;
            m_item = item;
            m_item.IsDraging = true;
            SendMessage( "OnDropStart", SendMessageOptions.DontRequireReceiver );
            m_item.SendMessage( "OnDropStart", SendMessageOptions.DontRequireReceiver );
        }
    }

    private void HandleTouches()
    {
        // Drag target selection
        Vector2 dragOffset = DragScreenOffset;
        // Ids from -3 to touchCount-1 are tried in order. The first free id whose press hits a
        // draggable item, or starts a feed drag, wins, and later ids are not examined that frame.
        for( int i = -3; i < UICamera.touchCount; i++ ) {

            // Avoid used touch be reused
            if( s_usedTouchIds.Contains( i ) ) continue;

            var touch = UICamera.GetTouch( i );
            if( touch.pressStarted == false ) continue;

            var cam = touch.pressedCam;
            // Items come nearest first, so the front draggable item is taken.
            var comps = ProbeCompScreen<UIDragItem>( touch.pos, cam, dragOffset );
            foreach( var item in comps ) {
                if( item.AllowDrag ) {
                    UIDropSlot droppable = null;
                    var slots = ProbeCompScreen<UIDropSlot>( touch.pos, cam, dragOffset );
                    foreach( var slot in slots ) {
                        if( slot.AllowDrop ) {
                            droppable = slot;
                            break;
                        }
                    }

                    // A press on an accepting slot starts without the offset, so the item is not
                    // shifted from the finger until it hovers another slot; on empty space the
                    // offset applies at once.
                    StartDrag( i, item, droppable == null, droppable );
                    return; // Nothing further to do
                }
            }

            // With no draggable item under the press, an item is taken from a feed slot, but only
            // when the press is over a slot that accepts drops; that slot becomes the last slot.
            if( IsDraging == false ) {
                // Try to grab an item from feed
                var feedItem = GetItemFromFeed();
                if( feedItem != null ) {
                    var feedSlots = ProbeCompScreen<UIDropSlot>( touch.pos, cam, dragOffset );
                    foreach( var slot in feedSlots ) {
                        if( slot.AllowDrop ) {
                            StartDrag( i, feedItem, false, slot );
                            return;
                        }
                    }
                }
            }
        }
    }

    private void HandleDrag()
    {
        var touch = UICamera.GetTouch( m_dragTouchId );
        var cam = touch.pressedCam;
        Vector2 dragOffset = DragScreenOffset;
        // While the touch stays pressed, the item tracks slots or the finger; once it is released,
        // the drag ends.
        if( touch.pressStarted ) {
            // Found comp ,Drag in process!!
            bool found = false;
            var comps = ProbeCompScreen<UIDropSlot>( touch.pos, cam, dragOffset );
            foreach( var slot in comps ) {
                // Only the first slot whose Hover accepts gets the item; Hover itself sets the
                // target position.
                if( slot.Hover( m_item, m_zOffset ) ) {
                    found = true;
                    if( m_lastSlot != slot ) {
                        m_useOffset = true;
                        m_lastSlot = slot;
                    }
                    SendMessage( "OnHoverSlot", slot, SendMessageOptions.DontRequireReceiver );
                    slot.SendMessage( "OnHoverSlot", m_item, SendMessageOptions.DontRequireReceiver );
                    m_item.SendMessage( "OnHoverSlot", slot, SendMessageOptions.DontRequireReceiver );
                    break;
                }
            }

            // Comp not found, Drag on not-acceptable target
            if( found == false ) {
                // Clearing the slot here means a release over empty space fails, even if the item
                // snapped to a slot earlier in the drag.
                m_lastSlot = null;
                // The area check uses the raw touch position while the world point adds the
                // offset; outside the area the item keeps its last target.
                if( IsValidScreenPos( touch.pos, cam ) ) {
                    // touch.pos is a Vector2, so the screen z passed here is 0 before m_zOffset is
                    // added to the world point.
                    var worldPoint = cam.ScreenToWorldPoint( touch.pos + dragOffset );
                    worldPoint.z += m_zOffset;

                    m_item.SetTargetPos( worldPoint );

                    SendMessage( "OnHoverInvalid", SendMessageOptions.DontRequireReceiver );
                    m_item.SendMessage( "OnHoverInvalid", SendMessageOptions.DontRequireReceiver );
                }
            }
        } else {
            // Drag process finished, lets do cleanup!!
            EndDrag();
        }
    }

    /// <summary>
    /// Drops on m_lastSlot if set: the item's AllowDrag takes the slot's AllowPickUp, so a slot
    /// that forbids pickup keeps the item from being dragged again. Messages go out before m_item
    /// is cleared, and the touch id is freed for HandleTouches.
    /// </summary>
    private void EndDrag()
    {
        m_useOffset = false;
        m_item.IsDraging = false;
        if( m_lastSlot != null ) {
            // Allow or not to drag drop borrowed item
            m_item.AllowDrag = m_lastSlot.AllowPickUp;
            SendMessage( "OnDropItem", SendMessageOptions.DontRequireReceiver );
            m_lastSlot.SendMessage( "OnDropItem", m_item, SendMessageOptions.DontRequireReceiver );
            m_item.SendMessage( "OnDropItem", m_lastSlot.gameObject, SendMessageOptions.DontRequireReceiver );
        } else {
            // Failed to move
            SendMessage( "OnDropItemFailed", SendMessageOptions.DontRequireReceiver );
            m_item.SendMessage( "OnDropItemFailed", SendMessageOptions.DontRequireReceiver );
        }

        s_usedTouchIds.Remove( m_dragTouchId );
        m_dragTouchId = -10;
        m_item = null;
    }

    /// <summary>
    /// Ends the drag while keeping the last slot, so the item drops where it was hovering.
    /// </summary>
    public void ForceEndDrag()
    {
        if( m_item != null ) EndDrag();
    }

    /// <summary>
    /// Clears the last slot first so that EndDrag takes the failure path.
    /// </summary>
    public void CancelDrag()
    {
        if( m_item != null ) {
            m_lastSlot = null;
            EndDrag();
        }
    }

    /// <summary>
    /// Runs on focus gain and loss alike, as OnApplicationPause does for pause and resume,
    /// cancelling any drag in progress.
    /// </summary>
    void OnApplicationFocus( bool focusStatus )
    {
        CancelDrag();
    }

    void OnApplicationPause( bool pause )
    {
        CancelDrag();
    }

    /// <summary>
    /// Probe for component T in all hit game objects,
    /// and returns in order of closeness to screen coord.
    /// Ignores "GUIBlock" collider and smaller on collider everywhere behind this proved collider is ignored
    /// </summary>
    /// <typeparam name="T">The component type</typeparam>
    /// <returns>An iterator</returns>
    public IEnumerable<T> ProbeCompScreen<T>( Vector2 screenCoord, Camera cam ) where T : Component
    {
        return ProbeCompRay<T>( cam.ScreenPointToRay( screenCoord ) );
    }

    /// <summary>
    /// Same probe with the screen point shifted by offset; all drag code passes DragScreenOffset
    /// here.
    /// </summary>
    public IEnumerable<T> ProbeCompScreen<T>( Vector2 screenCoord, Camera cam, Vector2 offset ) where T : Component
    {
        screenCoord += offset;
        return ProbeCompRay<T>( cam.ScreenPointToRay( screenCoord ) );
    }

    /// <summary>
    /// An iterator: nothing, including the drag-area test, runs until the caller enumerates it, and
    /// each enumeration repeats the sphere cast.
    /// </summary>
    public IEnumerable<T> ProbeCompRay<T>( Ray ray ) where T : Component
    {
        List<ProbeComp<T>> comps = new List<ProbeComp<T>>();
        Debug.DrawLine( ray.origin, ray.origin + ray.direction * 1000, Color.green );

        // A ray missing the drag area yields nothing.
        if( m_dragArea != null && !m_dragArea.Raycast( ray, out RaycastHit hitInfo, 10000 ) ) yield break;

        var hits = Physics.SphereCastAll( ray, m_probeSize );

        foreach( var hit in hits ) {
            var colObj = hit.collider.gameObject;

            // A GUIBlock hit adds an entry with no component that acts as a wall after sorting. A
            // tagged object that also has T adds two entries, both of which stop the walk, so its
            // component is never yielded.
            if( colObj.CompareTag( "GUIBlock" ) ) {
                comps.Add( new ProbeComp<T>( null, ray.origin, hit.point, colObj ) );
            }

            var comp = colObj.GetComponent<T>();

            if( comp != null ) {
                comps.Add( new ProbeComp<T>( comp, ray.origin, hit.point, colObj ) );
            }
        }

        // Sorts by hit z ascending, then by x/y distance from the ray origin to the object; e.g.
        // hits at z 2 and z 5 yield the z 2 one first, and at equal z the object nearer the ray
        // comes first.
        comps.Sort( ( left, right ) =>
        {
            var res = left.Depth.CompareTo( right.Depth );
            if( res != 0 ) return res;
            return left.Dist.CompareTo( right.Dist );
        } );

        foreach( var comp in comps ) {
            // Everything sorted after the first GUIBlock entry is hidden.
            if( comp.GameObject.CompareTag( "GUIBlock" ) ) break;
            yield return comp.Comp;
        }
    }

    /// <summary>
    /// True when there is no drag area; otherwise true only when the ray through the point hits it
    /// within 10000 units.
    /// </summary>
    private bool IsValidScreenPos( Vector2 screenCoord, Camera cam )
    {
        if( m_dragArea != null ) {
            Ray r = cam.ScreenPointToRay( screenCoord );
            if( m_dragArea != null ) {
                if( m_dragArea.Raycast( r, out RaycastHit hitInfo, 10000 ) == false ) {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// One hit record for sorting: Depth is the hit point's z, and Dist is the planar distance from
    /// the ray origin to the object's position.
    /// </summary>
    private class ProbeComp<T> where T : Component
    {
        private T m_comp;

        private float m_dist;

        private float m_depth;

        private GameObject m_obj;

        public ProbeComp( T comp, Vector3 basePos, Vector3 hitPos, GameObject obj )
        {
            m_comp = comp;
            var pos = obj.transform.position;
            Vector3 offset = pos - basePos;
            // Zeroing z keeps Dist in the x/y plane, so depth differences do not affect it.
            offset.z = 0;
            m_dist = offset.magnitude;
            m_depth = hitPos.z;

            m_obj = obj;
        }

        public T Comp
        {
            get { return m_comp; }
        }

        public float Dist
        {
            get { return m_dist; }
        }

        public float Depth
        {
            get { return m_depth; }
        }

        public GameObject GameObject
        {
            get { return m_obj; }
        }
    }
}
