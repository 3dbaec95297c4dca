// Stand-in for the Unity engine (namespace UnityEngine): the engine members the game's scripts
// call, doing the work a device would do without drawing anything. Objects live in a hierarchy,
// components get their messages (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy) by
// reflection, coroutines and Invoke run on simulated game time, Instantiate copies whole trees,
// the orthographic camera maps screen points to the world and sphere casts find box colliders.
// The static class Engine (not a Unity type) is the host's side: it runs frames and reaches in.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // ---------------------------------------------------------------- host side

    /// <summary>The host's handle on the engine: frames, posted work, resources, the scene.</summary>
    public static class Engine
    {
        /// <summary>Game seconds per frame (before Time.timeScale).</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>Raised at the start of each frame, before Start and Update.</summary>
        public static event Action OnFrame;

        /// <summary>The texts GUILayout recorded in the last OnGUI pass.</summary>
        public static readonly List<string> GuiLines = new List<string>();

        /// <summary>The GUILayout.Button text to press in the next OnGUI pass (cleared when pressed).</summary>
        public static string GuiPress;

        private static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        private static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<Invocation> s_invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
        private static bool s_endOfFrame;
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<GameObject> s_prefabs = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Component> s_tracked = new List<Component>(); // cameras and colliders

        private class Invocation
        {
            public MonoBehaviour Target;
            public string Method;
            public float Due;
        }

        /// <summary>Runs a on the main thread at the start of the next frame (callable from any thread).</summary>
        public static void Post(Action a) => s_posted.Enqueue( a );

        /// <summary>What Resources.Load(name) returns when no text asset has that name. A
        /// GameObject becomes a prefab (see MakePrefab).</summary>
        public static void RegisterResource(string name, Object o)
        {
            s_resources[name] = o;
            var go = o as GameObject;
            if( go != null ) MakePrefab( go );
        }

        /// <summary>Takes go out of the scene and makes it an asset, as a prefab is: no messages
        /// reach it or anything later parented under it; Instantiate makes live copies.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            if( go.transform.parent != null ) go.transform.parent = null;
            go.m_asset = true;
            s_roots.Remove( go );
            if( !s_prefabs.Contains( go ) ) s_prefabs.Add( go );
            Refresh( go );
            return go;
        }

        /// <summary>The objects and components of type in the trees of roots (inactive ones only
        /// when includeInactive).</summary>
        internal static Object[] FindAll(IEnumerable<GameObject> roots, Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach( var root in roots.ToArray() ) {
                if( root != null ) Collect( root, type, includeInactive, found );
            }
            return found.ToArray();
        }

        private static void Collect(GameObject go, Type type, bool includeInactive, List<Object> found)
        {
            if( !includeInactive && !go.activeInHierarchy ) return;
            if( type.IsInstanceOfType( go ) ) found.Add( go );
            found.AddRange( go.m_components.Where( c => !c.m_destroyed && type.IsInstanceOfType( c ) ) );
            foreach( var t in go.transform.m_children ) Collect( t.gameObject, type, includeInactive, found );
        }

        internal static Object LoadResource(string name)
        {
            Object o;
            return s_resources.TryGetValue( name, out o ) && o != null ? o : null;
        }

        /// <summary>The scene's root objects (inactive ones too), in creation order.</summary>
        public static IEnumerable<GameObject> Roots => s_roots.Where( g => g != null ).ToArray();

        /// <summary>The scene object at a path of names such as "Menus/MainMenu/Classic"
        /// (inactive objects too), or null. "Name#N" is the N-th (from 0) sibling of that name.</summary>
        public static GameObject Find(string path)
        {
            var names = path.Trim( '/' ).Split( '/' );
            GameObject found = null;
            foreach( var name in names ) {
                var candidates = found == null
                    ? Roots
                    : found.transform.m_children.Select( t => t.gameObject );
                var part = name.Split( '#' );
                found = candidates.Where( g => g.name == part[0] ).ElementAtOrDefault( part.Length > 1 ? int.Parse( part[1] ) : 0 );
                if( found == null ) return null;
            }
            return found;
        }

        /// <summary>SendMessage(message, arg) to every active object (no receiver needed).</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach( var root in Roots ) {
                root.BroadcastMessage( message, arg, SendMessageOptions.DontRequireReceiver );
            }
        }

        /// <summary>Whether a moment of game time has come (with a little slack for the rounding
        /// of summed frame steps, so 0.2 s are 6 frames of 1/30 s).</summary>
        internal static bool Due(float moment) => Time.time + 1e-4f >= moment;

        /// <summary>Runs one frame: time advances, posted actions and OnFrame, OnApplicationPause(false)
        /// and Start for new components, Update, coroutines and Invokes, LateUpdate, the OnGUI pass,
        /// end-of-frame coroutines, then the destroys that are due.</summary>
        public static void RunFrame()
        {
            Time.Advance( FrameStep );
            Action posted;
            while( s_posted.TryDequeue( out posted ) ) Guard( posted );
            if( OnFrame != null ) {
                foreach( Action handler in OnFrame.GetInvocationList() ) Guard( handler );
            }

            foreach( var mb in s_behaviours.ToArray() ) {
                if( mb.m_onEnabled && !mb.m_started && !mb.m_destroyed ) {
                    mb.m_started = true;
                    // As on Android, a behaviour hears the application resume as it starts, after Awake
                    Send( mb, "OnApplicationPause", false, true );
                    Call( mb, "Start" );
                }
            }
            CallStarted( "Update" );

            RunCoroutines();
            foreach( var inv in s_invokes.ToArray() ) {
                if( !Due( inv.Due ) ) continue;
                s_invokes.Remove( inv );
                if( inv.Target != null ) Send( inv.Target, inv.Method, null, false );
            }

            CallStarted( "LateUpdate" );

            GuiLines.Clear();
            CallStarted( "OnGUI" );

            s_endOfFrame = true;
            RunCoroutines();
            s_endOfFrame = false;

            foreach( var d in s_destroys.ToArray() ) {
                if( !Due( d.Value ) ) continue;
                s_destroys.Remove( d );
                Kill( d.Key );
            }
            s_behaviours.RemoveAll( mb => mb.m_destroyed );
            s_tracked.RemoveAll( c => c.m_destroyed );
        }

        private static void Guard(Action a)
        {
            try {
                a();
            } catch( Exception e ) {
                Debug.LogException( e );
            }
        }

        private static void CallStarted(string message)
        {
            foreach( var mb in s_behaviours.ToArray() ) {
                if( mb.m_onEnabled && mb.m_started && !mb.m_destroyed ) Call( mb, message );
            }
        }

        // ------------------------------------------------------------ messages

        /// <summary>Methods named name declared by t and its bases up to MonoBehaviour, most
        /// derived first; private ones too.</summary>
        private static MethodInfo[] Methods(Type t, string name)
        {
            MethodInfo[] found;
            if( s_methods.TryGetValue( (t, name), out found ) ) return found;
            var list = new List<MethodInfo>();
            for( var type = t; type != null && type != typeof( MonoBehaviour ); type = type.BaseType ) {
                list.AddRange( type.GetMethods( BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ).Where( m => m.Name == name ) );
            }
            found = list.ToArray();
            s_methods[(t, name)] = found;
            return found;
        }

        /// <summary>An engine message without an argument.</summary>
        internal static void Call(MonoBehaviour mb, string message)
        {
            foreach( var m in Methods( mb.GetType(), message ) ) {
                if( m.GetParameters().Length == 0 ) {
                    Invoke( mb, m, null );
                    return;
                }
            }
        }

        /// <summary>Delivers a message as SendMessage does: the method with a parameter that takes
        /// arg, else the one without parameters. False when mb has no method of that name.</summary>
        internal static bool Send(MonoBehaviour mb, string message, object arg, bool hasArg)
        {
            var methods = Methods( mb.GetType(), message );
            if( methods.Length == 0 ) return false;
            foreach( var m in methods ) {
                var ps = m.GetParameters();
                if( hasArg && ps.Length == 1 && (arg == null
                        ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType( arg )) ) {
                    Invoke( mb, m, new[] { arg } );
                    return true;
                }
            }
            foreach( var m in methods ) {
                if( m.GetParameters().Length == 0 ) {
                    Invoke( mb, m, null );
                    return true;
                }
            }
            var p = methods[0].GetParameters();
            if( p.Length == 1 && arg == null ) {
                var type = p[0].ParameterType;
                Invoke( mb, methods[0], new[] { type.IsValueType ? Activator.CreateInstance( type ) : null } );
            } else {
                Debug.LogError( "Failed to call function " + message + " of class " + mb.GetType().Name
                    + " with argument " + (arg == null ? "none" : arg.GetType().Name) );
            }
            return true;
        }

        private static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try {
                var routine = m.Invoke( mb, args ) as IEnumerator;
                if( routine != null ) mb.StartCoroutine( routine );
            } catch( TargetInvocationException e ) {
                Debug.LogException( e.InnerException );
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
            => s_invokes.Add( new Invocation { Target = mb, Method = method, Due = Time.time + delay } );

        // ------------------------------------------------------------ life cycle

        /// <summary>Brings every behaviour of go's tree to its state (awake, enabled or not).</summary>
        internal static void Refresh(GameObject go)
        {
            foreach( var c in go.m_components.ToArray() ) {
                var mb = c as MonoBehaviour;
                if( mb != null ) mb.Sync();
            }
            foreach( var t in go.transform.m_children.ToArray() ) Refresh( t.gameObject );
        }

        internal static void Destroy(Object o, float delay)
        {
            if( o != null ) s_destroys.Add( new KeyValuePair<Object, float>( o, Time.time + delay ) );
        }

        internal static void Kill(Object o)
        {
            if( ReferenceEquals( o, null ) || o.m_destroyed ) return;
            var go = o as GameObject;
            var comp = o as Component;
            if( go != null ) {
                KillTree( go );
                var parent = go.transform.m_parent;
                if( parent != null ) parent.m_children.Remove( go.transform );
                s_roots.Remove( go );
            } else if( comp is Transform ) {
                Debug.LogError( "Destroying the transform component is not permitted: destroy the GameObject." );
            } else if( comp != null ) {
                KillComponent( comp );
                if( comp.m_gameObject != null ) comp.m_gameObject.m_components.Remove( comp );
            } else {
                o.m_destroyed = true;
            }
        }

        private static void KillTree(GameObject go)
        {
            foreach( var c in go.m_components.ToArray() ) KillComponent( c );
            foreach( var t in go.transform.m_children.ToArray() ) KillTree( t.gameObject );
            go.m_destroyed = true;
        }

        private static void KillComponent(Component c)
        {
            var mb = c as MonoBehaviour;
            if( mb != null ) {
                mb.StopAllCoroutines();
                if( mb.m_onEnabled ) {
                    mb.m_onEnabled = false;
                    Call( mb, "OnDisable" );
                }
                if( mb.m_awake ) Call( mb, "OnDestroy" );
            }
            c.m_destroyed = true;
        }

        // ------------------------------------------------------------ coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if( owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy ) {
                Debug.LogError( "Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!" );
                return null;
            }
            var c = new Coroutine { m_routine = routine, m_owner = owner, m_name = name };
            owner.m_coroutines.Add( c );
            s_coroutines.Add( c );
            Step( c );
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.m_done = true;
            s_coroutines.Remove( c );
            c.m_owner.m_coroutines.Remove( c );
        }

        /// <summary>Runs c up to its next yield and notes what it waits for.</summary>
        private static void Step(Coroutine c)
        {
            bool more;
            try {
                more = c.m_routine.MoveNext();
            } catch( Exception e ) {
                Debug.LogException( e );
                more = false;
            }
            if( c.m_done ) return; // stopped while it ran
            if( !more ) {
                Stop( c );
                foreach( var waiter in c.m_waiters ) {
                    if( !waiter.m_done ) Step( waiter );
                }
                return;
            }
            object y = c.m_routine.Current;
            if( y is Coroutine && ((Coroutine)y).m_done ) {
                Step( c ); // a nested coroutine that already ended: go on at once
                return;
            }
            c.m_frame = Time.frameCount;
            c.m_until = 0f;
            c.m_wait = Coroutine.Wait.Frame;
            if( y is WaitForSeconds ) {
                c.m_wait = Coroutine.Wait.Time;
                c.m_until = Time.time + ((WaitForSeconds)y).m_seconds;
            } else if( y is WaitForEndOfFrame ) {
                c.m_wait = Coroutine.Wait.EndOfFrame;
                if( s_endOfFrame ) c.m_frame++;
            } else if( y is Coroutine ) {
                c.m_wait = Coroutine.Wait.Nested;
                ((Coroutine)y).m_waiters.Add( c );
            }
        }

        private static void RunCoroutines()
        {
            foreach( var c in s_coroutines.ToArray() ) {
                if( c.m_done ) continue;
                bool ready;
                switch( c.m_wait ) {
                case Coroutine.Wait.EndOfFrame:
                    ready = s_endOfFrame && Time.frameCount >= c.m_frame;
                    break;
                case Coroutine.Wait.Time:
                    ready = !s_endOfFrame && Time.frameCount > c.m_frame && Due( c.m_until );
                    break;
                case Coroutine.Wait.Frame:
                    ready = !s_endOfFrame && Time.frameCount > c.m_frame;
                    break;
                default:
                    ready = false;
                    break;
                }
                if( ready ) Step( c );
            }
        }

        // ------------------------------------------------------------ Instantiate

        internal static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if( original == null ) throw new ArgumentException( "The Object you want to instantiate is null." );
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            var memo = new Dictionary<object, object>( new RefComparer() );
            if( sourceGo == null ) {
                var copy = (Object)FormatterServices.GetUninitializedObject( original.GetType() );
                copy.m_name = original.m_name;
                map[original] = copy;
                CopyFields( original, copy, map, memo );
                return copy;
            }

            var root = CopyTree( sourceGo, null, map );
            root.m_name = sourceGo.name + "(Clone)";
            foreach( var pair in map.ToArray() ) {
                if( pair.Key is Component && !(pair.Key is Transform) ) CopyFields( pair.Key, pair.Value, map, memo );
            }
            var t = root.transform;
            t.m_localPosition = position ?? sourceGo.transform.position;
            t.m_localRotation = position.HasValue ? rotation : sourceGo.transform.rotation;
            t.m_localScale = sourceGo.transform.localScale;
            root.m_asset = false;
            s_roots.Add( root );
            Refresh( root );
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject( source.m_name, true );
            go.m_activeSelf = source.m_activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            var t = go.transform;
            var st = source.transform;
            map[st] = t;
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            t.m_localScale = st.m_localScale;
            if( parent != null ) {
                go.m_asset = false;
                t.m_parent = parent;
                parent.m_children.Add( t );
            }
            foreach( var c in source.m_components ) {
                if( c is Transform ) continue;
                var copy = (Component)Activator.CreateInstance( c.GetType(), true );
                go.Attach( copy );
                map[c] = copy;
            }
            foreach( var child in st.m_children ) CopyTree( child.gameObject, t, map );
            return go;
        }

        private static readonly object Skip = new object();
        private static readonly HashSet<Type> s_baseTypes = new HashSet<Type> {
            typeof( Object ), typeof( Component ), typeof( Behaviour ), typeof( MonoBehaviour ), typeof( Transform )
        };

        /// <summary>Copies the fields Unity would serialize: for the game's types the public and
        /// [SerializeField] ones; for the stand-in types (whose real counterparts serialize their
        /// state) all of them. References into the copied tree point at the copies.</summary>
        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, Dictionary<object, object> memo)
        {
            for( var type = source.GetType(); type != null && !s_baseTypes.Contains( type ); type = type.BaseType ) {
                bool engineSide = type.Assembly == typeof( Object ).Assembly;
                foreach( var f in type.GetFields( BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    if( f.IsNotSerialized ) continue;
                    if( !engineSide && (f.IsInitOnly || !f.IsPublic && !f.IsDefined( typeof( SerializeField ), false )) ) continue;
                    object v = CopyValue( f.GetValue( source ), map, memo );
                    if( v != Skip ) f.SetValue( target, v );
                }
            }
            var behaviour = source as Behaviour;
            if( behaviour != null ) ((Behaviour)target).m_enabled = behaviour.m_enabled;
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, Dictionary<object, object> memo)
        {
            if( v == null || v is string ) return v;
            var o = v as Object;
            if( !ReferenceEquals( o, null ) ) {
                Object mapped;
                return map.TryGetValue( o, out mapped ) ? mapped : o;
            }
            var type = v.GetType();
            if( type.IsValueType ) return v;
            var d = v as Delegate;
            if( d != null ) return Rebind( d, map );
            object copy;
            if( memo.TryGetValue( v, out copy ) ) return copy;
            var array = v as Array;
            if( array != null ) {
                var a = Array.CreateInstance( type.GetElementType(), array.Length );
                memo[v] = a;
                for( int i = 0; i < a.Length; i++ ) {
                    var e = CopyValue( array.GetValue( i ), map, memo );
                    if( e != Skip ) a.SetValue( e, i );
                }
                return a;
            }
            if( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) ) {
                var list = (IList)Activator.CreateInstance( type );
                memo[v] = list;
                foreach( var item in (IList)v ) {
                    var e = CopyValue( item, map, memo );
                    list.Add( e == Skip ? null : e );
                }
                return list;
            }
            bool plain = type.Assembly == typeof( Object ).Assembly
                || type.IsSerializable && !(type.Namespace ?? "").StartsWith( "System" );
            if( !plain ) return Skip; // dictionaries, queues, ...: the copy keeps its own
            copy = type.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null ) != null
                ? Activator.CreateInstance( type, true )
                : FormatterServices.GetUninitializedObject( type );
            memo[v] = copy;
            CopyFields( v, copy, map, memo );
            return copy;
        }

        private static Delegate Rebind(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach( var part in d.GetInvocationList() ) {
                var target = part.Target as Object;
                Object mapped;
                var p = !ReferenceEquals( target, null ) && map.TryGetValue( target, out mapped )
                    ? Delegate.CreateDelegate( part.GetType(), mapped, part.Method )
                    : part;
                result = Delegate.Combine( result, p );
            }
            return result;
        }

        private class RefComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals( a, b );
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode( o );
        }
    }

    // ---------------------------------------------------------------- objects

    [AttributeUsage( AttributeTargets.Field )]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage( AttributeTargets.Class, AllowMultiple = true )]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type RequiredType;
        public RequireComponent(Type requiredComponent) => RequiredType = requiredComponent;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] internal string m_name = "";

        public virtual string name { get => m_name; set => m_name = value; }

        private static bool IsNull(Object o) => ReferenceEquals( o, null ) || o.m_destroyed;

        /// <summary>A destroyed object equals null; a never attached (new-ed) one does not.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull( a ), bNull = IsNull( b );
            return aNull || bNull ? aNull && bNull : ReferenceEquals( a, b );
        }

        public static bool operator !=(Object a, Object b)
            => !(a == b);

        public static implicit operator bool(Object o) => !IsNull( o );
        public override bool Equals(object other) => other == null ? IsNull( this ) : ReferenceEquals( this, other );
        public override int GetHashCode() => RuntimeHelpers.GetHashCode( this );
        public override string ToString() => m_destroyed ? "null" : name + " (" + GetType().FullName + ")";
        public static Object Instantiate(Object original) => Engine.Clone( original, null, Quaternion.identity );
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone( original, position, rotation );

        /// <summary>Destroys obj at the end of the frame (a GameObject with its whole tree).</summary>
        public static void Destroy(Object obj) => Engine.Destroy( obj, 0f );

        /// <summary>Destroys obj t seconds of game time from now.</summary>
        public static void Destroy(Object obj, float t) => Engine.Destroy( obj, t );
        public static void DestroyImmediate(Object obj) => Engine.Kill( obj );

        /// <summary>The active scene objects (GameObjects or components) of that type.</summary>
        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll( Engine.s_roots, type, false );

        // No scene is ever unloaded, so every object already survives.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;
        [NonSerialized] internal bool m_asset;
        private readonly Transform m_transform;
        public GameObject() : this( "New Game Object" ) { }
        public GameObject(string name) : this( name, false ) => Engine.s_roots.Add( this );

        internal GameObject(string name, bool asset)
        {
            m_name = name;
            m_asset = asset;
            m_transform = new Transform();
            Attach( m_transform );
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;

        /// <summary>
        /// Any int is kept here, whereas Unity refuses, with an error, a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws for a tag not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public bool activeSelf => m_activeSelf;

        /// <summary>Active itself and all its parents, and part of the scene (not a prefab).</summary>
        public bool activeInHierarchy
        {
            get
            {
                if( !m_activeSelf || m_destroyed ) return false;
                var parent = m_transform.m_parent;
                return parent == null ? !m_asset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if( m_activeSelf == value ) return;
            m_activeSelf = value;
            Engine.Refresh( this );
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add( c );
            if( c is Camera || c is Collider ) Engine.s_tracked.Add( c );
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent( typeof( T ) );
        }

        public Component AddComponent(Type type)
        {
            foreach( RequireComponent require in type.GetCustomAttributes( typeof( RequireComponent ), true ) ) {
                if( !m_components.Any( c => require.RequiredType.IsInstanceOfType( c ) ) ) AddComponent( require.RequiredType );
            }
            var component = (Component)Activator.CreateInstance( type, true );
            Attach( component );
            var mb = component as MonoBehaviour;
            if( mb != null ) mb.Sync();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach( var c in m_components ) {
                if( c is T && !c.m_destroyed ) return (T)(object)c;
            }
            return default( T );
        }

        /// <summary>The first T on this object or below it, active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if( !activeInHierarchy ) return default( T );
            var own = GetComponent<T>();
            if( own != null ) return own;
            foreach( var child in m_transform.m_children ) {
                var found = child.gameObject.GetComponentInChildren<T>();
                if( found != null ) return found;
            }
            return default( T );
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect( result, includeInactive );
            return result.ToArray();
        }

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if( !includeInactive && !activeInHierarchy ) return;
            foreach( var c in m_components ) {
                if( c is T && !c.m_destroyed ) result.Add( (T)(object)c );
            }
            foreach( var child in m_transform.m_children ) child.gameObject.Collect( result, includeInactive );
        }

        /// <summary>The first T on this object or above it, active objects only.</summary>
        public T GetComponentInParent<T>()
        {
            for( var t = m_transform; t != null; t = t.m_parent ) {
                if( !t.gameObject.activeInHierarchy ) continue;
                var found = t.gameObject.GetComponent<T>();
                if( found != null ) return found;
            }
            return default( T );
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Check( Deliver( methodName, value, true ), methodName, options );

        public void SendMessage(string methodName, SendMessageOptions options) => Check( Deliver( methodName, null, false ), methodName, options );

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for( var t = m_transform; t != null; t = t.m_parent ) received |= t.gameObject.Deliver( methodName, value, true );
            Check( received, methodName, options );
        }

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Check( Broadcast( methodName, value ), methodName, options );

        public void BroadcastMessage(string methodName, SendMessageOptions options) => Check( Broadcast( methodName, null ), methodName, options );

        private bool Broadcast(string methodName, object value)
        {
            bool received = Deliver( methodName, value, true );
            foreach( var child in m_transform.m_children.ToArray() ) received |= child.gameObject.Broadcast( methodName, value );
            return received;
        }

        /// <summary>Calls the method on every MonoBehaviour here (disabled ones too); inactive
        /// objects get no messages.</summary>
        private bool Deliver(string methodName, object value, bool hasArg)
        {
            if( !activeInHierarchy ) return false;
            bool received = false;
            foreach( var c in m_components.ToArray() ) {
                var mb = c as MonoBehaviour;
                if( mb != null && !mb.m_destroyed ) received |= Engine.Send( mb, methodName, value, hasArg );
            }
            return received;
        }

        private void Check(bool received, string methodName, SendMessageOptions options)
        {
            if( !received && options == SendMessageOptions.RequireReceiver ) {
                Debug.LogError( "SendMessage " + methodName + " has no receiver!" );
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public override string name
        {
            get { return m_gameObject != null ? m_gameObject.name : m_name; }
            set
            {
                if( m_gameObject != null ) m_gameObject.name = value;
                else m_name = value;
            }
        }

        // The Unity 4 shortcuts.
        public Renderer renderer => GetComponent<Renderer>();
        public Camera camera => GetComponent<Camera>();
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => m_gameObject.GetComponentsInChildren<T>( includeInactive );

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_gameObject.SendMessage( methodName, value, options );

        public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage( methodName, options );

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_gameObject.SendMessageUpwards( methodName, value, options );

        public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_gameObject.BroadcastMessage( methodName, value, options );

        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_gameObject.BroadcastMessage( methodName, options );
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if( m_enabled == value ) return;
                m_enabled = value;
                var mb = this as MonoBehaviour;
                if( mb != null ) mb.Sync();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awake;
        [NonSerialized] internal bool m_onEnabled;
        [NonSerialized] internal bool m_started;
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        /// <summary>Awake the first time the object is active, OnEnable/OnDisable as the
        /// behaviour's enabled-and-active state changes; deactivation stops the coroutines.</summary>
        internal void Sync()
        {
            if( m_destroyed || m_gameObject == null ) return;
            if( !m_awake && m_gameObject.activeInHierarchy ) {
                m_awake = true;
                Engine.s_behaviours.Add( this );
                Engine.Call( this, "Awake" );
            }
            bool want = m_awake && m_enabled && !m_destroyed && m_gameObject.activeInHierarchy;
            if( want != m_onEnabled ) {
                m_onEnabled = want;
                Engine.Call( this, want ? "OnEnable" : "OnDisable" );
            }
            if( !m_gameObject.activeInHierarchy ) StopAllCoroutines();
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine( this, routine, null );

        /// <summary>Starts the coroutine method of that name; StopCoroutine(name) can stop it.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var method = GetType().GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )
                .FirstOrDefault( m => m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1) )
                ?? GetType().GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic )
                .FirstOrDefault( m => m.Name == methodName && m.GetParameters().Length <= 1 );
            if( method == null || !typeof( IEnumerator ).IsAssignableFrom( method.ReturnType ) ) {
                Debug.LogError( "Coroutine '" + methodName + "' couldn't be started!" );
                return null;
            }
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            return Engine.StartCoroutine( this, (IEnumerator)method.Invoke( this, args ), methodName );
        }

        /// <summary>Stops the coroutines started with StartCoroutine(methodName) only.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach( var c in m_coroutines.ToArray() ) {
                if( c.m_name == methodName ) Engine.Stop( c );
            }
        }

        public void StopAllCoroutines()
        {
            foreach( var c in m_coroutines.ToArray() ) Engine.Stop( c );
        }

        /// <summary>Calls the method time seconds of game time from now.</summary>
        public void Invoke(string methodName, float time) => Engine.AddInvoke( this, methodName, time );
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Time, EndOfFrame, Nested }

        internal IEnumerator m_routine;
        internal MonoBehaviour m_owner;
        internal string m_name;
        internal bool m_done;
        internal Wait m_wait;
        internal int m_frame;
        internal float m_until;
        internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) => m_seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();
        [NonSerialized] internal Vector3 m_localPosition;
        [NonSerialized] internal Quaternion m_localRotation = Quaternion.identity;
        [NonSerialized] internal Vector3 m_localScale = Vector3.one;

        /// <summary>Setting the parent keeps the world position, rotation and scale, as in Unity.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if( m_parent == value ) return;
                for( var t = value; t != null; t = t.m_parent ) {
                    if( t == this ) throw new InvalidOperationException( "A transform cannot be its own ancestor." );
                }
                var pos = position;
                var rot = rotation;
                var scale = lossyScale;
                if( m_parent != null ) m_parent.m_children.Remove( this );
                else Engine.s_roots.Remove( gameObject );
                m_parent = value;
                if( value != null ) value.m_children.Add( this );
                else if( !gameObject.m_asset ) Engine.s_roots.Add( gameObject );
                position = pos;
                rotation = rot;
                var ps = value == null ? Vector3.one : value.lossyScale;
                m_localScale = new Vector3( Div( scale.x, ps.x ), Div( scale.y, ps.y ), Div( scale.z, ps.z ) );
                Engine.Refresh( gameObject );
            }
        }

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];

        /// <summary>The descendant at a path of child names ("Alert", "Buttons/Ok"), or null.</summary>
        public Transform Find(string name)
        {
            var t = this;
            foreach( var part in name.Split( '/' ) ) {
                t = t.m_children.FirstOrDefault( c => c.gameObject.name == part );
                if( t == null ) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }

        public Vector3 localEulerAngles

        {

            get => m_localRotation.eulerAngles;

            set => m_localRotation = Quaternion.Euler( value.x, value.y, value.z );

        }

        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        /// <summary>The world scale (rotations are not taken into account).</summary>
        public Vector3 lossyScale => m_parent == null ? m_localScale : Mul( m_parent.lossyScale, m_localScale );

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.ToWorld( m_localPosition ); }
            set
            {
                if( m_parent == null ) {
                    m_localPosition = value;
                } else {
                    var local = Quaternion.Inverse( m_parent.rotation ) * (value - m_parent.position);
                    var s = m_parent.lossyScale;
                    m_localPosition = new Vector3( Div( local.x, s.x ), Div( local.y, s.y ), Div( local.z, s.z ) );
                }
            }
        }

        public Quaternion rotation

        {

            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;

            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse( m_parent.rotation ) * value;

        }

        internal Vector3 ToWorld(Vector3 local) => position + rotation * Mul( lossyScale, local );
        private static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3( a.x * b.x, a.y * b.y, a.z * b.z );
        private static float Div(float a, float b) => b == 0f ? a : a / b;
    }

    // ---------------------------------------------------------------- time, random, math

    public static class Time
    {
        private static float s_deltaTime;
        private static double s_time, s_realtime;

        public static float time { get; private set; }
        public static float deltaTime => s_deltaTime;
        /// <summary>
        /// This is the raw frame step, whereas Unity smooths deltaTime over recent frames.
        /// </summary>
        public static float smoothDeltaTime => s_deltaTime;
        /// <summary>
        /// fixedTime follows time here, whereas Unity's advances in steps of fixedDeltaTime.
        /// </summary>
        public static float fixedTime => time;
        /// <summary>
        /// This is a fixed 0.02 with no setter, whereas Unity's fixedDeltaTime can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This sums the simulated frame steps without timeScale, whereas Unity reads the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time;

        internal static void Advance(float step)
        {
            frameCount++;
            s_deltaTime = step * timeScale;
            s_time += (double)step * timeScale;
            s_realtime += step;
            time = (float)s_time;
            realtimeSinceStartup = (float)s_realtime;
        }
    }

    public static class Random
    {
        // Seeded from the clock, or from the setting TIE_SEED so that a run can be repeated
        private static readonly System.Random s_random = Environment.GetEnvironmentVariable( "TIE_SEED" ) == null
            ? new System.Random() : new System.Random( int.Parse( Environment.GetEnvironmentVariable( "TIE_SEED" ) ) );

        /// <summary>An int in [min, max); with max below min one in [max, min); min when equal.</summary>
        public static int Range(int min, int max)
        {
            if( min == max ) return min;
            long lo = Math.Min( min, max ), hi = Math.Max( min, max );
            return (int)(lo + (long)(s_random.NextDouble() * (hi - lo)));
        }

        /// <summary>
        /// Since NextDouble stays below 1, max is never returned here, whereas Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);
        public static float RandomRange(float min, float max) => Range( min, max );
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp( value, 0f, 1f );
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01( t );
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;
        public static int Max(params int[] values) => values.Length == 0 ? 0 : values.Max();
        public static float Pow(float f, float p) => (float)Math.Pow( f, p );
        public static float Sqrt(float f) => (float)Math.Sqrt( f );
        public static int CeilToInt(float f) => (int)Math.Ceiling( f );
        public static int FloorToInt(float f) => (int)Math.Floor( f );
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new Vector2( 0f, 0f );
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2( a.x + b.x, a.y + b.y );
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2( a.x - b.x, a.y - b.y );
        public static Vector2 operator *(Vector2 a, float d) => new Vector2( a.x * d, a.y * d );
        public static Vector2 operator /(Vector2 a, float d) => new Vector2( a.x / d, a.y / d );
        public static implicit operator Vector3(Vector2 v) => new Vector3( v.x, v.y, 0f );
        public static implicit operator Vector2(Vector3 v) => new Vector2( v.x, v.y );
        public override string ToString() => string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y );
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public Vector3(float x, float y) : this( x, y, 0f ) { }
        public static Vector3 zero => new Vector3( 0f, 0f, 0f );
        public static Vector3 one => new Vector3( 1f, 1f, 1f );
        public float magnitude => (float)Math.Sqrt( x * x + y * y + z * z );

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01( t );
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3( a.x - b.x, a.y - b.y, a.z - b.z );
        public static Vector3 operator -(Vector3 a) => new Vector3( -a.x, -a.y, -a.z );
        public static Vector3 operator *(Vector3 a, float d) => new Vector3( a.x * d, a.y * d, a.z * d );
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3( a.x / d, a.y / d, a.z / d );
        public override string ToString() => string.Format( CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z );
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color( 1f, 1f, 1f );
        public static Color black => new Color( 0f, 0f, 0f );
        public static Color red => new Color( 1f, 0f, 0f );
        public static Color green => new Color( 0f, 1f, 0f );

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01( t );
            return new Color( a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t );
        }

        public override string ToString() => string.Format( CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion( 0f, 0f, 0f, 1f );

        /// <summary>Rotation by z degrees about z, then x about x, then y about y (Unity's order).</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis( 0f, 1f, 0f, y ) * Axis( 1f, 0f, 0f, x ) * Axis( 0f, 0f, 1f, z );

        private static Quaternion Axis(float ax, float ay, float az, float degrees)
        {
            double half = degrees * Math.PI / 360.0;
            float s = (float)Math.Sin( half );
            return new Quaternion( ax * s, ay * s, az * s, (float)Math.Cos( half ) );
        }

        /// <summary>The angles Euler would take to build this rotation, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2 * (y * z - w * x);
                double ex, ey, ez;
                if( Math.Abs( m12 ) < 0.99999 ) {
                    ex = Math.Asin( -m12 );
                    ey = Math.Atan2( 2 * (x * z + w * y), 1 - 2 * (x * x + y * y) );
                    ez = Math.Atan2( 2 * (x * y + w * z), 1 - 2 * (x * x + z * z) );
                } else {
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2( -2 * (x * z - w * y), 1 - 2 * (y * y + z * z) );
                    ez = 0;
                }
                return new Vector3( Degrees( ex ), Degrees( ey ), Degrees( ez ) );
            }
        }

        private static float Degrees(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            if( d < 0 ) d += 360.0;
            if( d > 359.9995 ) d = 0; // rounding noise just below a full turn
            return (float)Math.Round( d, 3 );
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion( -q.x, -q.y, -q.z, q.w );

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(q x v) + 2 q x (q x v)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + q.y * tz - q.z * ty,
                v.y + q.w * ty + q.z * tx - q.x * tz,
                v.z + q.w * tz + q.x * ty - q.y * tx );
        }
    }

    /// <summary>Holds a translation, rotation and scale (GUI.matrix; nothing is drawn).</summary>
    public struct Matrix4x4
    {
        public Vector3 translation;
        public Quaternion rotation;
        public Vector3 scale;
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { translation = pos, rotation = q, scale = s };
    }

    public struct Rect
    {
        public float x, y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Linear between its keys (ordered by time); without keys the line 0 to 1.</summary>
    public class AnimationCurve
    {
        /// <summary>
        /// Keys carry no tangents here, whereas Unity interpolates between keys along them, so
        /// results match only where Unity's curve is linear.
        /// </summary>
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            if( keys == null || keys.Length == 0 ) return Mathf.Clamp01( time );
            if( time <= keys[0].time ) return keys[0].value;
            for( int i = 1; i < keys.Length; i++ ) {
                var a = keys[i - 1];
                var b = keys[i];
                if( time <= b.time ) {
                    return b.time <= a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }
            return keys[keys.Length - 1].value;
        }
    }

    // ---------------------------------------------------------------- platform

    public enum RuntimePlatform { Android, IPhonePlayer }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch,
        English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic,
        Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed answers: this stub always reports a non-editor Android player in
        /// English, whereas Unity reports the real platform and language.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
    }

    /// <summary>The device screen; settable so tests can try other sizes.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
    }

    /// <summary>Writes each message as one line to standard error, prefixed by its level.</summary>
    public static class Debug
    {
        /// <summary>
        /// This is always true here, whereas Unity's is false in release players.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write( "Log", message );
        public static void LogWarning(object message) => Write( "Warning", message );
        public static void LogError(object message) => Write( "Error", message );
        public static void LogException(Exception exception) => Write( "Exception", exception );

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        private static void Write(string level, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine( level + ": " + text.Replace( "\r\n", "\n" ).Replace( '\r', '\n' ).Replace( "\n", " | " ) );
        }
    }

    /// <summary>Kept in the file TIE_PREFS names (default PlayerPrefs.txt), read on first use and
    /// written by Save: one key a line, "key TAB type TAB value" with \\, \t, \n and \r escaped.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, KeyValuePair<char, string>> s_values;

        private static string FileName
        {
            get
            {
                var file = Environment.GetEnvironmentVariable( "TIE_PREFS" );
                return string.IsNullOrEmpty( file ) ? "PlayerPrefs.txt" : file;
            }
        }

        private static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if( s_values != null ) return s_values;
                s_values = new Dictionary<string, KeyValuePair<char, string>>();
                if( File.Exists( FileName ) ) {
                    foreach( var line in File.ReadAllLines( FileName, Encoding.UTF8 ) ) {
                        var parts = line.Split( '\t' );
                        if( parts.Length == 3 && parts[1].Length == 1 ) {
                            s_values[Unescape( parts[0] )] = new KeyValuePair<char, string>( parts[1][0], Unescape( parts[2] ) );
                        }
                    }
                }
                return s_values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey( key );

        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return int.TryParse( Get( key, 'i' ), NumberStyles.Integer, CultureInfo.InvariantCulture, out v ) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float v;
            return float.TryParse( Get( key, 'f' ), NumberStyles.Float, CultureInfo.InvariantCulture, out v ) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
            => Get( key, 's' ) ?? defaultValue;

        public static void SetInt(string key, int value) => Set( key, 'i', value.ToString( CultureInfo.InvariantCulture ) );
        public static void SetFloat(string key, float value) => Set( key, 'f', value.ToString( "R", CultureInfo.InvariantCulture ) );
        public static void SetString(string key, string value) => Set( key, 's', value ?? "" );

        /// <summary>
        /// Prefs reach the file only through Save here, whereas Unity also writes them when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach( var pair in Values ) {
                sb.Append( Escape( pair.Key ) ).Append( '\t' ).Append( pair.Value.Key ).Append( '\t' )
                    .Append( Escape( pair.Value.Value ) ).Append( '\n' );
            }
            File.WriteAllText( FileName, sb.ToString(), new UTF8Encoding( false ) );
        }

        /// <summary>The stored value when it has that type (Unity returns the default otherwise).</summary>
        private static string Get(string key, char type)
        {
            KeyValuePair<char, string> v;
            return Values.TryGetValue( key, out v ) && v.Key == type ? v.Value : null;
        }

        private static void Set(string key, char type, string value) => Values[key] = new KeyValuePair<char, string>( type, value );
        private static string Escape(string s) => s.Replace( "\\", "\\\\" ).Replace( "\t", "\\t" ).Replace( "\n", "\\n" ).Replace( "\r", "\\r" );

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for( int i = 0; i < s.Length; i++ ) {
                if( s[i] != '\\' || i + 1 == s.Length ) {
                    sb.Append( s[i] );
                    continue;
                }
                char c = s[++i];
                sb.Append( c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c );
            }
            return sb.ToString();
        }
    }

    public static class Resources
    {
        private static readonly string[] s_extensions = { ".xml", ".txt", ".json", ".csv" };

        /// <summary>A TextAsset from TIE_RESOURCES/path.{xml,txt,json,csv} (default: the Resources
        /// folder beside UnityEngine.dll), else the object registered under path, else null.</summary>
        public static Object Load(string path)
        {
            var folder = Environment.GetEnvironmentVariable( "TIE_RESOURCES" );
            if( string.IsNullOrEmpty( folder ) ) {
                folder = Path.Combine( Path.GetDirectoryName( typeof( Resources ).Assembly.Location ), "Resources" );
            }
            foreach( var ext in s_extensions ) {
                var file = Path.Combine( folder, path + ext );
                if( File.Exists( file ) ) return new TextAsset( File.ReadAllText( file ) ) { name = Path.GetFileName( path ) };
            }
            return Engine.LoadResource( path );
        }

        /// <summary>Every object of that type: scene ones (inactive too), then prefabs.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type) => Engine.FindAll( Engine.s_roots.Concat( Engine.s_prefabs ), type, true );

        // Nothing is held beyond the references the game keeps.
        public static void UnloadAsset(Object assetToUnload) { }
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        private readonly string m_text;
        public TextAsset(string text) => m_text = text;
        public string text => m_text;
    }

    // ---------------------------------------------------------------- camera and physics

    /// <summary>An orthographic camera looking along +z (its rotation is not used): the screen
    /// centre shows its position, the screen height spans 2 * orthographicSize world units.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Setting this to false still gives an orthographic mapping here, whereas Unity then
        /// projects in perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 1f;
        public Rect rect = new Rect( 0f, 0f, 1f, 1f );
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                return Engine.s_tracked.OfType<Camera>().FirstOrDefault(
                    c => !c.m_destroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.CompareTag( "MainCamera" ) );
            }
        }

        public float pixelWidth => (float)Math.Round( (targetTexture != null ? targetTexture.width : Screen.width) * rect.width );
        public float pixelHeight => (float)Math.Round( (targetTexture != null ? targetTexture.height : Screen.height) * rect.height );

        // Nothing is drawn.
        public void Render() { }
        private float UnitsPerPixel => 2f * orthographicSize / pixelHeight;

        private Vector2 Centre
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Vector2( rect.x * w + pixelWidth / 2f, rect.y * h + pixelHeight / 2f );
            }
        }

        /// <summary>The world point at a screen point; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            var c = Centre;
            return new Vector3( p.x + (position.x - c.x) * UnitsPerPixel, p.y + (position.y - c.y) * UnitsPerPixel, p.z + position.z );
        }

        /// <summary>The screen point of a world point; z is its distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            var c = Centre;
            return new Vector3( c.x + (position.x - p.x) / UnitsPerPixel, c.y + (position.y - p.y) / UnitsPerPixel, position.z - p.z );
        }

        /// <summary>A ray along +z through the screen point, starting 1000 units behind the camera
        /// so that colliders a little in front of or behind the camera plane are all in reach.</summary>
        public Ray ScreenPointToRay(Vector3 position)
            => new Ray( ScreenToWorldPoint( new Vector3( position.x, position.y, -1000f ) ), new Vector3( 0f, 0f, 1f ) );
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction / direction.magnitude;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal bool Live => !m_destroyed && enabled && gameObject.activeInHierarchy;
        /// <summary>
        /// A collider other than BoxCollider is a single point at its position here, whereas Unity
        /// uses the collider's real shape.
        /// </summary>
        internal virtual void WorldBox(out Vector3 min, out Vector3 max) => min = max = transform.position;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 min, max;
            WorldBox( out min, out max );
            float enter;
            if( !Live || !Physics.Slab( ray, min, max, out enter ) || enter > maxDistance ) return false;
            hitInfo = new RaycastHit { collider = this, point = ray.origin + ray.direction * enter, distance = enter };
            return true;
        }
    }

    /// <summary>A box around center with size, both in local space; rotations are ignored.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void WorldBox(out Vector3 min, out Vector3 max)
        {
            var t = transform;
            var c = t.ToWorld( center );
            var s = t.lossyScale;
            var half = new Vector3( Math.Abs( size.x * s.x ), Math.Abs( size.y * s.y ), Math.Abs( size.z * s.z ) ) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public static class Physics
    {
        /// <summary>Every active, enabled box collider the ray passes within radius of; point is
        /// where the ray meets the box (clamped onto it), so its z tells the front face.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius)
        {
            var hits = new List<RaycastHit>();
            var r = new Vector3( radius, radius, radius );
            foreach( var c in Engine.s_tracked.OfType<Collider>().ToArray() ) {
                if( !c.Live ) continue;
                Vector3 min, max;
                c.WorldBox( out min, out max );
                float enter, exit;
                if( !Slab( ray, min - r, max + r, out enter, out exit ) ) continue;
                var mid = ray.origin + ray.direction * ((enter + exit) / 2f);
                if( (mid - Clamp( mid, min, max )).magnitude > radius ) continue; // beyond a corner
                var point = Clamp( ray.origin + ray.direction * enter, min, max );
                hits.Add( new RaycastHit { collider = c, point = point, distance = enter } );
            }
            return hits.ToArray();
        }

        private static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max)
            => new Vector3( Mathf.Clamp( p.x, min.x, max.x ), Mathf.Clamp( p.y, min.y, max.y ), Mathf.Clamp( p.z, min.z, max.z ) );

        internal static bool Slab(Ray ray, Vector3 min, Vector3 max, out float enter)
        {
            float exit;
            return Slab( ray, min, max, out enter, out exit );
        }

        /// <summary>Where the ray (from its origin on) enters and leaves the box, if it does.</summary>
        internal static bool Slab(Ray ray, Vector3 min, Vector3 max, out float enter, out float exit)
        {
            enter = 0f;
            exit = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for( int i = 0; i < 3; i++ ) {
                if( Math.Abs( d[i] ) < 1e-9f ) {
                    if( o[i] < lo[i] || o[i] > hi[i] ) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max( enter, Math.Min( t1, t2 ) );
                exit = Math.Min( exit, Math.Max( t1, t2 ) );
            }
            return enter <= exit;
        }
    }

    // ---------------------------------------------------------------- sound, animation, network

    public class AudioClip : Object
    {
        /// <summary>Seconds of game time a play lasts.</summary>
        public float length { get; set; }

        public AudioClip(string name, float length = 1f)
        {
            m_name = name;
            this.length = length;
        }
    }

    /// <summary>Plays silently: playing from Play until the clip's length has passed in game
    /// time (for ever when looping), as a device would report it. Play and a Stop of a playing
    /// source are logged.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        private float m_volume = 1f;
        private bool m_playing;
        private bool m_paused;
        private float m_start;
        private float m_pausedAt;

        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01( value ); }

        private float Elapsed => m_paused ? m_pausedAt : Time.time - m_start;
        public bool isPlaying => m_playing && !m_paused && clip != null && (loop || Elapsed < clip.length);

        /// <summary>The playing position in seconds.</summary>
        public float time
        {
            get
            {
                if( !m_playing || clip == null || !loop && Elapsed >= clip.length ) return 0f;
                return loop && clip.length > 0f ? Elapsed % clip.length : Elapsed;
            }
        }

        public void Play()
        {
            Debug.Log( "AudioSource: play " + (clip != null ? clip.name : "no clip") + (loop ? " (loop)" : "") + (mute ? " (muted)" : "") );
            m_playing = true;
            m_paused = false;
            m_start = Time.time;
        }

        public void Stop()
        {
            if( isPlaying ) Debug.Log( "AudioSource: stop " + clip.name );
            m_playing = false;
            m_paused = false;
        }

        public void Pause()
        {
            if( !m_playing || m_paused ) return;
            m_pausedAt = Elapsed;
            m_paused = true;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public float length { get; internal set; }

        public bool IsName(string name) => m_name != null && (m_name == name || m_name.EndsWith( "." + name ));
    }

    /// <summary>Records the state played and the triggers set; nothing animates.</summary>
    public class Animator : Behaviour
    {
        /// <summary>The state last played (Play).</summary>
        public string State;
        /// <summary>The trigger last set (SetTrigger).</summary>
        public string Trigger;
        /// <summary>What GetCurrentAnimatorStateInfo reports as the state's length.</summary>
        public float StateLength = 1f;
        public void Play(string stateName) => State = stateName;
        public void SetTrigger(string name) => Trigger = name;
        /// <summary>
        /// length is StateLength for every state here, whereas Unity reports the playing state's
        /// own length.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = State, length = StateLength };
        /// <summary>
        /// This advances nothing here, whereas Unity's steps the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    /// <summary>Checks reachability of the game's server stand-in: a TCP connect to TIE_RELAY
    /// (default 127.0.0.1:47800) in the background, whatever address is given.</summary>
    public sealed class Ping
    {
        private readonly Task<int> m_probe;

        /// <summary>
        /// The address is ignored here: this times a TCP connect to the relay, whereas Unity sends
        /// an ICMP echo to the address.
        /// </summary>
        public Ping(string address)
        {
            var relay = Environment.GetEnvironmentVariable( "TIE_RELAY" );
            if( string.IsNullOrEmpty( relay ) ) relay = "127.0.0.1:47800";
            m_probe = Task.Run( () => Probe( relay ) );
        }

        private static int Probe(string relay)
        {
            try {
                int colon = relay.LastIndexOf( ':' );
                var watch = Stopwatch.StartNew();
                using( var client = new TcpClient() ) {
                    if( !client.ConnectAsync( relay.Substring( 0, colon ), int.Parse( relay.Substring( colon + 1 ) ) ).Wait( 2000 ) ) return -1;
                    return Math.Max( 1, (int)watch.ElapsedMilliseconds );
                }
            } catch( Exception ) {
                return -1;
            }
        }

        /// <summary>Finished (waits up to 0.1 s real time for a probe still running).</summary>
        public bool isDone => m_probe.IsCompleted || m_probe.Wait( 100 );

        /// <summary>Milliseconds the connect took; -1 while running or when it failed.</summary>
        public int time => m_probe.IsCompleted ? m_probe.Result : -1;
        public void DestroyPing() { }
    }

    // ---------------------------------------------------------------- rendering holders

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public enum RenderTextureFormat { Default, RGB565 }

    public enum FilterMode { Point, Bilinear }

    public enum ScaleMode { ScaleToFit }

    public class RenderTexture : Texture
    {
        public bool useMipMap;
        public FilterMode filterMode = FilterMode.Bilinear;

        /// <summary>
        /// depth and format are ignored here, whereas Unity creates the texture with them.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public void Release() { }
    }

    public class Shader : Object { }
    public class Font : Object { }

    public class Material : Object
    {
        public int renderQueue;
        public Texture mainTexture;

        public Material(Material source)
        {
            if( ReferenceEquals( source, null ) ) return;
            m_name = source.m_name;
            renderQueue = source.renderQueue;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>
        /// The getter hands back the shared material itself, whereas Unity's material getter makes
        /// a per-renderer copy on first use.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class ParticleSystem : Component { }

    // ---------------------------------------------------------------- immediate mode GUI

    /// <summary>Drawing is a no-op; GUILayout records the texts into Engine.GuiLines.</summary>
    public static class GUI
    {
        public static Matrix4x4 matrix { get; set; }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// This is a no-op here, whereas Unity rotates GUI.matrix around the pivot.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }

        public static void Label(string text, GUIStyle style = null) => Engine.GuiLines.Add( text );

        /// <summary>True once when the host asked to press the button with this text.</summary>
        public static bool Button(string text)
        {
            Engine.GuiLines.Add( text );
            if( Engine.GuiPress == null || Engine.GuiPress != text ) return false;
            Engine.GuiPress = null;
            return true;
        }
    }

    public enum FontStyle { Normal, Bold }

    public enum KeyCode { None }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }

    public class GUIStyle
    {
        public FontStyle fontStyle;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) => this.text = text;
    }
}
