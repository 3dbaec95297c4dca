/*
 * Fills one player's column on a match result screen from a TieMatchResult, or hides the column
 * when the match has no player at this index. Round slots show the score and a winner highlight up
 * to the last valid round and a dash after it. The total shows the player's win count with its own
 * highlight, and every color widget is tinted with the player's theme color.
 */
using UnityEngine;


public class PlayerResultDisplay : MonoBehaviour {
	
	/// <summary>
	/// Zero-based player index; player 0 reads its name from "PLAYER_1".
	/// </summary>
	[SerializeField] private int m_player;
	
	[SerializeField] private UILabel m_name;
	[SerializeField] private UILabel[] m_round;
	/// <summary>
	/// m_boxes must be at least as long as m_round, and m_highlights longer: its last entry is the
	/// total's.
	/// </summary>
	[SerializeField] private UIWidget[] m_boxes;
	[SerializeField] private UISprite[] m_highlights;
	[SerializeField] private UILabel m_total;
	[SerializeField] private UISprite m_bgTotal;
	
	[SerializeField] private UIWidget[] m_playerColor;
	[SerializeField] private WidgetStack m_widgetStack;
	
	
	public void ShowResult(TieMatchResult result)
	{
		if(result.PlayerCount > m_player)
		{
			gameObject.SetActive(true);
			
			m_name.text = Services.Localization.Translate("PLAYER_" + (m_player + 1));
			
			// The loop runs over m_round, not result.Rounds: with 5 labels, 3 rounds and
			// LastValidRound 1, boxes 0 to 2 show, labels 0 and 1 get scores and labels 2 to 4 get
			// "-".
			for(int i=0;i<m_round.Length;i++)
			{
				UILabel rLabel = m_round[i];
				UIWidget rWidget = m_boxes[i];
				
				rWidget.gameObject.SetActive(i < result.Rounds);
				
				if(i <= result.LastValidRound)
				{
					bool winner = result.GetIsRoundWinner(m_player, i);
					
					rLabel.text = result.GetRoundScore(m_player, i).ToString();
					
					m_highlights[i].gameObject.SetActive(winner);
				}
				else
				{
					rLabel.text = "-";
					m_highlights[i].gameObject.SetActive(false);
				}
			}
			
			bool totalWinner = false;
			// GetTotalWins sets totalWinner through out, replacing the initial false.
			m_total.text = result.GetTotalWins(m_player, out totalWinner).ToString();
			m_highlights[m_highlights.Length - 1].gameObject.SetActive(totalWinner);
			
			Color c = Services.Theme.CurrentTheme.PlayerColors[result.GetColorId(m_player)];
			if(m_playerColor != null)
			{
				foreach(UIWidget w in m_playerColor)
				{
					w.color = c;
				}
			}
			
			if(m_widgetStack != null)
			{
				m_widgetStack.StackHorizontal();
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
