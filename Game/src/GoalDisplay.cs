/*
 * Shows one puzzle goal's progress text and icon; setting Goal refreshes it at once, and
 * UpdateProgress can be called again whenever progress changes.
 */
using UnityEngine;

public class GoalDisplay : MonoBehaviour
{
	[SerializeField] private UICountAnim m_labProgress;
	[SerializeField] private UILabel m_labIcon;
	[SerializeField] private UILabel m_labIconTop;
	[SerializeField] private UISprite m_icon;
	[SerializeField] private UISprite m_background;
	

	private PuzzleGoal m_goal;

	public PuzzleGoal Goal
	{
		get
		{
			return m_goal;
		}
		set
		{
			m_goal = value;
			UpdateProgress();
		}
	}


	public void UpdateProgress()
	{
		System.Type type = m_goal != null ? m_goal.GetType() : null;
		if (m_goal != null)
		{
			
			m_labProgress.Text = m_goal.ProgressText;
			
			string icon = m_goal.IconText;

			if(icon.StartsWith("{Sprite:"))
			{
				m_icon.enabled = true;
				m_labIcon.enabled = false;
				// Icon text shaped like "{Sprite:star}" picks a sprite: with length 13,
				// Substring(8, 4) drops the 8-character prefix and the last character, giving
				// "star".
				string spriteName = icon.Substring(8, icon.Length - 9);
				m_icon.spriteName = spriteName;
                m_icon.MakePixelPerfect();
			}
			else
			{
				m_icon.enabled = false;
				m_labIcon.enabled = true;
				m_labIcon.text = icon;
			}

		}

		// Only an exact type match gets this styling, and a null goal leaves type null, so no
		// styling runs.
		if(type == typeof(SolveValueCountGoal))
		{
			SolveValueCountGoal valueCounter = (SolveValueCountGoal)m_goal;
			m_background.color = HexTile.GetBarColor(valueCounter.Value);			
		}

		if(type == typeof(ScoreGoal))
		{
			m_labIconTop.text = "Score";
		}
	}

}
