using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches tracks of a Tracker whenever Check is called.
/// A rule fires once: the first Check that finds its track at or above the threshold calls
/// reached(id), later Checks leave it alone. Until then a Check that finds the progress changed
/// calls progress(id, fraction), the fraction being value / threshold within 0..1.
/// A report calls its callback with (table, value) whenever the track's value changed since the
/// last Check, such as a best score for its leaderboard.
/// Both start from 0, so a track still at 0 reports nothing.
/// </summary>
public class TrackingObserver
{
	class Rule
	{
		public uint m_track;
		public float m_threshold;
		public int m_id;
		public Action<int> m_reached;
		public Action<int, float> m_progress;
		public bool m_fired;
		public float m_lastProgress;
	}

	class Report
	{
		public uint m_track;
		public int m_table;
		public Action<int, float> m_report;
		public float m_lastValue;
	}

	Tracker m_tracker;
	List<Rule> m_rules = new List<Rule>();
	List<Report> m_reports = new List<Report>();

	public TrackingObserver(Tracker tracker)
	{
		m_tracker = tracker;
	}

	/// <summary>
	/// progress may be null: the rule then only reports when it is reached.
	/// </summary>
	public void AddRule(uint track, float threshold, int id, Action<int> reached, Action<int, float> progress)
	{
		Rule rule = new Rule();
		rule.m_track = track;
		rule.m_threshold = threshold;
		rule.m_id = id;
		rule.m_reached = reached;
		rule.m_progress = progress;
		m_rules.Add(rule);
	}

	public void AddReport(uint track, int table, Action<int, float> report)
	{
		Report entry = new Report();
		entry.m_track = track;
		entry.m_table = table;
		entry.m_report = report;
		m_reports.Add(entry);
	}

	public void Check()
	{
		for (int i = 0; i < m_rules.Count; i++)
		{
			Rule rule = m_rules[i];
			if (rule.m_fired)
			{
				continue;
			}

			float progress;
			if (m_tracker.GetTrack(rule.m_track).Match(rule.m_threshold, out progress))
			{
				// Marked before the call, so a Check from inside the callback does not fire it
				// again.
				rule.m_fired = true;
				if (rule.m_reached != null)
				{
					rule.m_reached(rule.m_id);
				}
			}
			else if (progress != rule.m_lastProgress)
			{
				rule.m_lastProgress = progress;
				if (rule.m_progress != null)
				{
					rule.m_progress(rule.m_id, progress);
				}
			}
		}

		for (int i = 0; i < m_reports.Count; i++)
		{
			Report report = m_reports[i];
			float value = m_tracker.GetTrack(report.m_track).Value;
			if (value != report.m_lastValue)
			{
				report.m_lastValue = value;
				if (report.m_report != null)
				{
					report.m_report(report.m_table, value);
				}
			}
		}
	}

	public void ListRules()
	{
		foreach (Rule rule in m_rules)
		{
			Debug.Log("Rule " + m_tracker.GetTrackName(rule.m_track) + " >= " + rule.m_threshold
				+ " id:" + rule.m_id + " fired:" + rule.m_fired + " progress:" + rule.m_lastProgress);
		}
		foreach (Report report in m_reports)
		{
			Debug.Log("Report " + m_tracker.GetTrackName(report.m_track) + " to table " + report.m_table
				+ " last:" + report.m_lastValue);
		}
	}
}
