/*
 * Places player markers along a vertical track according to their progress, with one active marker
 * per player.
 */
using UnityEngine;

public class ProgressDisplay : MonoBehaviour {
	
	[SerializeField] private Transform[] m_players;
	
	[SerializeField] private float m_minPos;
	[SerializeField] private float m_maxPos;
	
	public void SetPlayerCount(int playerCount, int[] colorIds)
	{
		// colorIds is indexed for every marker, active or not, so it needs at least
		// m_players.Length entries; sprite names are 1-based, so color id 0 gives "player1_icon".
		for(int i=0;i<m_players.Length;i++)
		{
			m_players[i].gameObject.SetActive(i < playerCount);
			
			// so initial pos does not get overwritten, because SetPlayerCount may get called multible times
			SetPlayerProgress(i, 0);
			
			UISprite sprite = m_players[i].GetComponent<UISprite>();
			if(sprite != null)
			{
				sprite.spriteName = string.Format("player{0}_icon", colorIds[i]+1);
			}
		}

		// Three or more players turn the whole display 90 degrees about z; fewer set it back to 0.
		if(playerCount >= 3)
		{
			transform.localEulerAngles = new Vector3(0, 0, 90);
		}
		else
		{
			transform.localEulerAngles = new Vector3(0, 0, 00);
		}
	}
	
	public void SetPlayerProgress(int player, float progress)
	{
		// With m_minPos 0 and m_maxPos 200, a progress of 0.25 puts the marker at y 50, and 1.4
		// clamps to 200.
		progress = Mathf.Clamp(progress, 0, 1);
		Vector3 pos = m_players[player].localPosition;
		pos.y = Mathf.Lerp(m_minPos, m_maxPos, progress);
		m_players[player].localPosition = pos;
	}
}
