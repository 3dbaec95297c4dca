using UnityEngine;

/// <summary>
/// Shows the per-player round results of a multiplayer session.
/// </summary>
public class SessionResultDisplay : MonoBehaviour {

    /// <summary>
    /// The player displays.
    /// </summary>
    [SerializeField]
    private PlayerResultDisplay[] m_playerDisplays;

    /// <summary>
    /// The round label.
    /// </summary>
    [SerializeField]
    private GameObject[] m_roundLabel;

	/// <summary>
	/// Shows the result.
	/// </summary>
	/// <param name="result">Result.</param>
	public void ShowResult(TieMatchResult result) {
        // Every display receives the whole result; round labels show only up to the number of
        // rounds played.
        if (result.PlayerMode == PlayerMode.Multiplayer) {
			gameObject.SetActive (true);
			
			int idx = 0;
			foreach (PlayerResultDisplay display in m_playerDisplays) {
				display.ShowResult(result);
				idx++;
			}
			
			for (int i = 0; i < m_roundLabel.Length; i++) {
				m_roundLabel [i].SetActive (result.Rounds > i);
			}
		} else {
			gameObject.SetActive (false);
		}
	}
}
