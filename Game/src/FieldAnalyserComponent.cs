/*
 * Owns the field analyser and AI analyser for a hex field. It re-analyses the field whenever a
 * cell is bound and plays a score sound based on how many lines were newly scored. Setup replaces
 * both analysers and schedules a first analysis one frame later; Start calls it for one player
 * without achievements.
 */
using System.Collections;
using UnityEngine;

public class FieldAnalyserComponent : MonoBehaviour
{
	private bool		m_started;
	[SerializeField] 
	private HexFieldComponent	m_field;
	private FieldAnalyser m_analyser;
	private FieldAnalyserAI m_aiAnalyser;
	
	[SerializeField]
	private bool m_soundEnabled;
	private int m_analyserLastScoredLineCount = 0;
	public FieldAnalyser Analyser{ get { return m_analyser; } }
	public FieldAnalyserAI AIAnalyser{ get { return m_aiAnalyser; } }
	public int Players{ get; set; }
	
	void Start()
	{		
		Setup( 1, false);
	}
	
	IEnumerator DelayAnalyse()
	{
		yield return null;
		m_analyser.Analyse();
	}
	
	void OnCellBound(HexCell cell)
	{
		if ( m_started )
		{
			m_analyser.Analyse();
			// For example, a last count of 2 and a new count of 5 give diff 3 and the
			// multiple-lines sound; no change or a drop plays nothing.
			int diff = m_analyser.ScoredLineCount-m_analyserLastScoredLineCount;
			if ( m_soundEnabled )
			{				
				if ( diff == 1 )
				{
					SoundManager.PlaySoundEvent("ScoreLine");
				}
				else if ( diff > 1 )
				{
					SoundManager.PlaySoundEvent("ScoreMultibleLines");
				}
			}
			m_analyserLastScoredLineCount = m_analyser.ScoredLineCount;
		}
	}

	public void Setup( int players, bool rewardAchievements )
	{
		Players = players;
		m_analyser = new FieldAnalyser( m_field.Field, players, rewardAchievements );
		m_aiAnalyser = new FieldAnalyserAI(m_field.Field, 2, m_analyser);
		StartCoroutine(DelayAnalyse());
		m_started = true;
	}
	
	public void Reset()
	{
		// Stopping coroutines cancels a first analysis that Setup has scheduled but not yet run.
		StopAllCoroutines();
		if ( m_analyser != null )
		{
			m_analyser.Reset();
		}
	}
	
	public void FillFromSet( TieRoundSet set )
	{
		foreach( var goal in set.Goal )
		{
			m_analyser.AddGoal(goal.Clone());
		}
	}
}
