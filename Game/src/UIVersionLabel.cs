/*
 * Copies VersionInfo.VersionString into the UILabel on the same object once, at Start.
 */
using UnityEngine;

public class UIVersionLabel : MonoBehaviour
{
    public UIVersionLabel()
    {
    }

    // Use this for initialization

    private void Start()
    {
        UILabel label = GetComponent<UILabel>();

        label.text = VersionInfo.VersionString;
    }
}
