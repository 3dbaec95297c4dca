/*
 * Keeps the root menus registered by NestedMenu.Start and the active menu path, and switches
 * between paths. EnqueueMenuSwitch queues a request, and SwitchMenuWorker runs requests one at a
 * time through ShowMenu. ShowMenu hides the menus at the active path, may push that path onto the
 * back stack, shows the menus at the new path and records it as active. SetMenu runs ShowMenu
 * synchronously, and Back enqueues the top of the back stack.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NestedMenuManager : MonoBehaviour {

    private class SwitchRequest {
        public string Path {
            get;
            set;
        }

        public bool Animate {
            get;
            set;
        }

        public bool StoreBack {
            get;
            set;
        }

        public bool MakeActive {
            get;
            set;
        }
    }

    private static NestedMenuManager m_instance;
    private string m_activeMenu;
    private Dictionary<string, NestedMenu> m_rootMenus = new Dictionary<string, NestedMenu>();
    private Stack<string> m_back = new Stack<string>();
    private Queue<SwitchRequest> m_switchOps = new Queue<SwitchRequest>();
    private bool m_switchMenuWorkerActive;
    private bool m_blockMenuSwitch;

    public static NestedMenuManager Root {
        get {
            if (m_instance == null) {
                // NestedMenu.Start calls Root, so the first root menu to register can be the one
                // that creates this object.
                m_instance = new GameObject() { name = "NestedMenuManager" }.AddComponent<NestedMenuManager>();
            }
            return m_instance;
        }
    }

    public bool BlockMenuSwitch {
        get {
            return m_blockMenuSwitch;
        }
        set {
            m_blockMenuSwitch = value;
        }
    }

    public bool MenuShwitchActive {
        get {
            return m_switchMenuWorkerActive;
        }
        set {
            m_switchMenuWorkerActive = value;
        }
    }

    public void RegisterRootMenu(NestedMenu menu) {
        // Dictionary.Add throws if two root menus share a name.
        m_rootMenus.Add(menu.MenuName, menu);
    }

    public bool EnqueueMenuSwitch(string path, bool animate, bool storeBack = true, bool makeActive = true) {
        // Requests are refused, returning false, while a worker runs or switching is blocked. The
        // worker sets its flag during StartCoroutine's first step, so unless MenuShwitchActive is
        // cleared from outside, the queue holds only this one request.
        if (m_switchMenuWorkerActive || m_blockMenuSwitch) {
            Debug.Log("m_switchMenuWorkerActive:" + m_switchMenuWorkerActive + ", m_blockMenuSwitch:" + m_blockMenuSwitch);
            return false;
        }
        m_switchOps.Enqueue(new SwitchRequest() { Path = path, Animate = animate, StoreBack = storeBack, MakeActive = makeActive });
        if (!m_switchMenuWorkerActive) {
            StartCoroutine(SwitchMenuWorker());
        }
        return true;
    }

    private IEnumerator SwitchMenuWorker() {
        m_switchMenuWorkerActive = true;
        while (m_switchOps.Count > 0) {
            SwitchRequest op = m_switchOps.Dequeue();
            yield return StartCoroutine(ShowMenu(op.Path, op.Animate, op.StoreBack, op.MakeActive));
        }
        m_switchMenuWorkerActive = false;
    }

    /// <summary>
    /// Drains ShowMenu on the calling frame without animation. Yielded coroutines are stepped past,
    /// not awaited, so the hides and shows started here finish on their own while m_activeMenu is
    /// set at once.
    /// </summary>
    public void SetMenu(string path, bool storeBack = true, bool makeActive = true) {
        IEnumerator ico = ShowMenu(path, false, storeBack, makeActive);
        while (ico.MoveNext());
    }

    private IEnumerator ShowMenu(string path, bool animate, bool storeBack = true, bool makeActive = true) {
        Debug.Log("RootShowMenu:" + path);
        if (m_activeMenu == path) {
            yield break;
        }
        bool isBackJump = false;
        SyncCoroutine sync = new SyncCoroutine();
        // All menus at the old path are hidden together, and the old path counts as a back jump if
        // any of them has IsBackJump. With m_activeMenu still null, nothing is hidden.
        foreach (NestedMenu subMenuIt in GetMenus(m_activeMenu)) {
            StatefullCoroutine co = sync.Create();
            co.Start(this, subMenuIt.Hide(co.State, animate, null));
            isBackJump |= subMenuIt.IsBackJump;
        }
        yield return StartCoroutine(sync.WaitForAll());
        // Back passes storeBack false, so returning to a path does not push the path being left.
        if (isBackJump && storeBack && !string.IsNullOrEmpty(m_activeMenu)) {
            m_back.Push(m_activeMenu);
        }
        bool first = true;
        sync = new SyncCoroutine();
        foreach (NestedMenu subMenuIt in GetMenus(path)) {
            StatefullCoroutine co = sync.Create();
            // Only the first menu gets first set, so a switch plays at most one sound event.
            co.Start(this, subMenuIt.Show(co.State, first, animate));
            first = false;
        }
        yield return StartCoroutine(sync.WaitForAll());
        // With makeActive false, the new menus are shown, but the next switch still hides the old
        // path, not these.
        if (makeActive) {
            m_activeMenu = path;
        }
    }

    private bool GetMenu(string path, out NestedMenu menu) {
        string[] parts = path.Split(new char[] { '/', '\\' });
        if (parts.Length <= 0) {
            menu = null;
            return false;
        }
        if (!m_rootMenus.TryGetValue(parts[0], out menu)) {
            menu = null;
            return false;
        }
        if (parts.Length == 1) {
            return true;
        }
        return menu.GetMenu(string.Join("/", parts, 1, parts.Length - 1), out menu);
    }

    private IEnumerable<NestedMenu> GetMenus(string path) {
        if (!string.IsNullOrEmpty(path)) {
            string[] parts = path.Split(new char[] { '/', '\\' });
            NestedMenu menu = null;
            // A single segment yields the root menu itself. Longer paths yield the root's live
            // children named by each later segment, so "Main/Options" yields Main's children named
            // Options but not Main.
            if (parts.Length > 0 && m_rootMenus.TryGetValue(parts[0], out menu)) {
                if (parts.Length == 1) {
                    yield return menu;
                }
                string subPath = string.Join("/", parts, 1, parts.Length - 1);
                foreach (NestedMenu menuIt in menu.GetMenus(subPath)) {
                    yield return menuIt;
                }
            }
        }
    }

    public IEnumerable<NestedMenu> GetRootMenus() {
        return m_rootMenus.Values;
    }

    public void HideAll() {
        foreach (NestedMenu rootMenu in m_rootMenus.Values) {
            // Each root's Hide runs to its end here; without animation it deactivates the root
            // without yielding. m_activeMenu is left unchanged.
            IEnumerator iHide = rootMenu.Hide(null, false, null);
            while (iHide.MoveNext()) ;
        }
    }

    public IEnumerator HideAll(bool animate) {
        SyncCoroutine sync = new SyncCoroutine();
        foreach (NestedMenu rootMenu in m_rootMenus.Values) {
            StatefullCoroutine co = sync.Create();
            co.Start(this, rootMenu.Hide(co.State, animate, null));
        }
        yield return StartCoroutine(sync.WaitForAll());
    }

    public void Back() {
        Debug.Log("NestedMenu.Back();");
        if (m_back.Count > 0) {
            string path = m_back.Peek();
            // The entry is popped only if the switch was accepted, so a refused Back leaves it for
            // a later call.
            if (EnqueueMenuSwitch(path, true, false, true)) {
                m_back.Pop();
            }
        }
    }
}
