/*
 * On Start, deactivates every root menu at once, then switches synchronously to m_startMenu.
 */
using UnityEngine;

public class NestedMenuShow : MonoBehaviour {

    [SerializeField]
    private string m_startMenu;

    private void Start() {
        NestedMenuManager manager = NestedMenuManager.Root;
        manager.HideAll();
        manager.SetMenu(m_startMenu);
    }
}
