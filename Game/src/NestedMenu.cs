/*
 * Builds a tree of menus from the scene hierarchy and shows or hides its nodes. On Start, each
 * menu registers with its nearest NestedMenu ancestor, or with NestedMenuManager.Root if it has
 * none. Children are grouped by GameObject name, so one name may stand for several menus. Show
 * hides the other branches on every level up to the root through HideOthers, waits for those
 * hides, then sends MenuShow and MenuShowDone. Hide sends MenuHide, animates when the show
 * animation is current, and deactivates the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class NestedMenu : MonoBehaviour {

    [SerializeField]
    private bool m_alwaysActive;
    [SerializeField]
    private string m_soundEvent;
    [SerializeField]
    private bool m_isBackJump = true;
    [SerializeField]
    private Animator m_anim;

    /// <summary>
    /// A list per name because several children may share one; destroyed entries are pruned on
    /// registration and skipped on lookup.
    /// </summary>
    protected Dictionary<string, List<NestedMenu>> m_subMenu = new Dictionary<string, List<NestedMenu>>();
    protected NestedMenu m_parentMenu;

    /// <summary>
    /// True from Show until Hide: Show animates only when it was false, Hide only when it was true.
    /// </summary>
    private bool m_state;

    public string MenuName {
        get {
            return gameObject.name;
        }
    }

    /// <summary>
    /// For a root "Main" with child "Options", Path.Combine joins them with the platform separator,
    /// and GetMenu splits on both '/' and '\\'.
    /// </summary>
    public string GlobalPath {
        get {
            if (m_parentMenu == null) {
                return MenuName;
            }
            return Path.Combine(m_parentMenu.GlobalPath, MenuName);
        }
    }

    public bool IsBackJump {
        get {
            return m_isBackJump;
        }
    }

    private void Start() {
        NestedMenu menu = gameObject.GetComponentInParrent<NestedMenu>(false);
        if (menu != null) {
            menu.RegisterChild(this);
            m_parentMenu = menu;
        } else {
            NestedMenuManager.Root.RegisterRootMenu(this);
        }
    }

    private void RegisterChild(NestedMenu menu) {
        List<NestedMenu> list = null;
        if (!m_subMenu.TryGetValue(menu.name, out list)) {
            list = new List<NestedMenu>();
            m_subMenu.Add(menu.MenuName, list);
        }
        // Unity reports destroyed components as equal to null, so children destroyed since the
        // last registration are dropped before the new one is added.
        list.RemoveAll(delegate (NestedMenu item) {
            return item == null;
        });
        list.Add(menu);
    }

    /// <summary>
    /// Walks the path from this node, excluding its own name: "Options/Audio" finds this node's
    /// child Options, then that child's Audio. Each step takes the first live entry of the name,
    /// and a missing name fails with menu set to null.
    /// </summary>
    public bool GetMenu(string path, out NestedMenu menu) {
        string[] parts = path.Split(new char[] { '/', '\\' });
        NestedMenu actMenu = this;
        for (int i = 0; i < parts.Length; i++) {
            List<NestedMenu> subMenu = null;
            if (!actMenu.m_subMenu.TryGetValue(parts[i], out subMenu)) {
                menu = null;
                return false;
            } else {
                foreach (NestedMenu subMenuIt in subMenu) {
                    if (subMenuIt != null) {
                        actMenu = subMenuIt;
                        break;
                    }
                }
            }
        }
        menu = actMenu;
        return true;
    }

    /// <summary>
    /// Each segment is looked up among this node's own children, not inside the previous segment's
    /// menu, so "A/B" yields this node's live children named A, then those named B.
    /// </summary>
    public IEnumerable<NestedMenu> GetMenus(string path) {
        string[] parts = path.Split(new char[] { '/', '\\' });
        for (int i = 0; i < parts.Length; i++) {
            List<NestedMenu> menuList = null;
            if (m_subMenu.TryGetValue(parts[i], out menuList)) {
                foreach (NestedMenu entry in menuList) {
                    if (entry != null) {
                        yield return entry;
                    }
                }
            }
        }
    }

    public IEnumerator Show(CoroutineState state, bool first, bool animate) {
        state.RunState = CoroutineRunState.Running;
        bool hasAnim = m_anim != null && animate && !m_state;
        m_state = true;
        SyncCoroutine syncHideOthers = new SyncCoroutine();
        // With HideChilds false, this menu's own children stay visible. The call climbs the parent
        // chain, hiding every other branch and the other root menus, and each hide is tracked by
        // syncHideOthers.
        HideOthers(syncHideOthers, MenuName, false, animate);
        if (hasAnim) {
            // When animated, PlayShowAnim runs as WaitForAll's callback once the sibling hides are done;
            // it starts the open animation and cuts off any sibling still visible.
            yield return StartCoroutine(syncHideOthers.WaitForAll(PlayShowAnim));
        } else {
            yield return StartCoroutine(syncHideOthers.WaitForAll());
        }
        // SendMessageUpwards reaches this object and its ancestors, and BroadcastMessage reaches
        // this object and its descendants, so handlers on this object receive MenuShow twice.
        SendMessageUpwards("MenuShow", GlobalPath, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("MenuShow", GlobalPath, SendMessageOptions.DontRequireReceiver);
        if (first && !string.IsNullOrEmpty(m_soundEvent)) {
            SoundManager.PlaySoundEvent(m_soundEvent);
            yield return null;
        }

        if (hasAnim) {
            yield return new WaitForSeconds(m_anim.GetCurrentAnimatorStateInfo(0).length);
        }

        SendMessageUpwards("MenuShowDone", GlobalPath, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("MenuShowDone", GlobalPath, SendMessageOptions.DontRequireReceiver);

        state.RunState = CoroutineRunState.Stoped;
    }

    private void PlayShowAnim() {
        m_anim.Play(GetShowAnimName());
        // Hide reports Stopped 0.1 s before it deactivates, so a sibling can still be active after
        // the wait. This shortcut pass deactivates any such sibling at once.
        HideOthers(null, MenuName, false, false, true);
    }

    public void HideOthers(SyncCoroutine sync, string ignoreName, bool HideChilds, bool animate, bool shortcut = false, Action callback = null) {
        // Activating this object lets StartCoroutine run on it; as the call climbs, every ancestor
        // of the shown menu is activated too.
        gameObject.SetActive(true);
        if (HideChilds) {
            foreach (KeyValuePair<string, List<NestedMenu>> entry in m_subMenu) {
                if (entry.Key != ignoreName) {
                    foreach (NestedMenu subMenuIt in entry.Value) {
                        if (subMenuIt == null) {
                            continue;
                        }
                        if (sync != null) {
                            StatefullCoroutine co = sync.Create();
                            co.Start(this, subMenuIt.Hide(co.State, animate, callback));
                        } else if (shortcut) {
                            subMenuIt.gameObject.SetActive(false);
                        } else {
                            StartCoroutine(subMenuIt.Hide(null, animate, callback));
                        }
                    }
                }
            }
        }
        if (m_parentMenu != null) {
            // The parent gets this menu's name to skip but neither shortcut nor callback. With
            // animate false, its Hide coroutines deactivate their menus during StartCoroutine's
            // first step.
            m_parentMenu.HideOthers(sync, MenuName, true, animate);
        } else {
            foreach (NestedMenu subMenuIt in NestedMenuManager.Root.GetRootMenus()) {
                if (subMenuIt != this) {
                    if (sync != null) {
                        StatefullCoroutine co = sync.Create();
                        co.Start(this, subMenuIt.Hide(co.State, animate, callback));
                    } else if (shortcut) {
                        subMenuIt.gameObject.SetActive(false);
                    } else {
                        StartCoroutine(subMenuIt.Hide(null, animate, callback));
                    }
                }
            }
        }
    }

    private string GetShowAnimName() {
        if (MenuName == "MainMenu" && Services.Theme.CurrentTheme.name == "Classic") {
            return "MainMenu_Show_Classic";
        }
        return MenuName + "_Show";
    }

    private string GetHideAnimName() {
        if (MenuName == "MainMenu" && Services.Theme.CurrentTheme.name == "Classic") {
            return "MainMenu_Hide_Classic";
        }
        return MenuName + "_Hide";
    }

    public IEnumerator Hide(CoroutineState state, bool animate, Action callback) {
        if (state != null) {
            state.RunState = CoroutineRunState.Running;
        }
        // Both the themed and the plain show state names are checked. A menu hidden before its
        // show animation is current deactivates at once.
        bool hasAnim = m_anim != null && animate && m_state && (m_anim.GetCurrentAnimatorStateInfo(0).IsName(GetShowAnimName()) || m_anim.GetCurrentAnimatorStateInfo(0).IsName(MenuName + "_Show"));
        m_state = false;
        SendMessageUpwards("MenuHide", GlobalPath, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("MenuHide", GlobalPath, SendMessageOptions.DontRequireReceiver);
        if (!m_alwaysActive) {
            if (hasAnim) {
                m_anim.Play(GetHideAnimName());
                // Stepping the animator makes the length read after the next frame belong to the
                // hide state.
                m_anim.Update(0.01f);
                yield return null;
                // Example: a 0.5 s hide clip runs the callback and reports Stopped after about 0.4
                // s, then deactivates 0.1 s later.
                yield return new WaitForSeconds(m_anim.GetCurrentAnimatorStateInfo(0).length - 0.1f);
                if (callback != null) {
                    callback();
                }
            } else {
                gameObject.SetActive(false);
            }
        }
        if (state != null) {
            state.RunState = CoroutineRunState.Stoped;
        }
        if (hasAnim && !m_alwaysActive) {
            yield return new WaitForSeconds(0.1f);
            gameObject.SetActive(false);
        }
    }
}
