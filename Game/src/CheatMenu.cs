/*
 * Empty component that adds nothing beyond being a MonoBehaviour.
 */
using UnityEngine;

public class CheatMenu: MonoBehaviour
{
}
