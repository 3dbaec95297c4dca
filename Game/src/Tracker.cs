using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Keeps numbers ("tracks") under numeric ids for the achievements and the savegame. Only the list
/// of tracks is stored, each with its id and value; the mode of a track is not stored and is set
/// again by SetupTrack after loading. A track asked for before it is set up is added then, with the
/// mode Highest.
/// </summary>
[ProtoContract]
public class Tracker
{
	public enum TrackMode
	{
		/// <summary>A new value replaces the stored one only when it is larger.</summary>
		Highest,
		/// <summary>Every value given is added to the stored one.</summary>
		Increment
	}

	/// <summary>
	/// One stored value. Changes made in this run are marked, so Tracker.Version can tell a value
	/// as loaded from one changed since.
	/// </summary>
	[ProtoContract]
	public class Track
	{
		[ProtoMember(1)]
		public int m_ident;

		[ProtoMember(2)]
		public float m_value;

		private TrackMode m_mode;
		private bool m_changed;

		public Track()
		{
		}

		public float Value
		{
			get { return m_value; }
		}

		internal TrackMode Mode
		{
			get { return m_mode; }
			set { m_mode = value; }
		}

		internal bool Changed
		{
			get { return m_changed; }
		}

		public void TrackValue(float value)
		{
			float newValue = m_value;
			if (m_mode == TrackMode.Increment)
			{
				newValue += value;
			}
			else if (value > newValue)
			{
				newValue = value;
			}
			SetValue(newValue);
		}

		/// <summary>
		/// Back to 0, the value of a track never tracked; the only way down for a Highest track.
		/// </summary>
		public void Reset()
		{
			SetValue(0f);
		}

		/// <summary>
		/// True when the value has reached the target. The progress is value / target within 0..1;
		/// a target of 0 or less counts as reached.
		/// </summary>
		public bool Match(float target, out float progress)
		{
			progress = target > 0f ? Mathf.Clamp01(m_value / target) : 1f;
			return m_value >= target;
		}

		private void SetValue(float value)
		{
			if (value != m_value)
			{
				m_value = value;
				m_changed = true;
			}
		}
	}

	[ProtoMember(1)]
	public List<Track> m_storage = new List<Track>();

	private INameSolver m_nameSolver;

	/// <summary>
	/// Gives the tracks names for GetTrack(string) and the listings.
	/// </summary>
	public INameSolver NameSolver
	{
		get { return m_nameSolver; }
		set { m_nameSolver = value; }
	}

	/// <summary>
	/// The state of the tracked data in this run: 0 while it is empty, 1 while it holds the values
	/// loaded from a savegame unchanged, 2 once a value has changed in this run. With 1, a rule that
	/// fires only finds a threshold the savegame had reached before, so AchievementManager shows no
	/// unlock popup for it.
	/// </summary>
	public int Version
	{
		get
		{
			int version = 0;
			foreach (Track track in m_storage)
			{
				if (track.Changed)
				{
					return 2;
				}
				if (track.m_value != 0f)
				{
					version = 1;
				}
			}
			return version;
		}
	}

	/// <summary>
	/// Adds the track when missing and sets its mode; a loaded value is kept.
	/// </summary>
	public void SetupTrack(uint ident, TrackMode mode)
	{
		GetTrack(ident).Mode = mode;
	}

	public void TrackValue(uint ident, float value)
	{
		GetTrack(ident).TrackValue(value);
	}

	public void TrackValue(int ident, float value)
	{
		TrackValue((uint)ident, value);
	}

	/// <summary>
	/// The track with this id, added with the mode Highest when missing.
	/// </summary>
	public Track GetTrack(uint ident)
	{
		foreach (Track track in m_storage)
		{
			if (track.m_ident == (int)ident)
			{
				return track;
			}
		}
		Track added = new Track();
		added.m_ident = (int)ident;
		m_storage.Add(added);
		return added;
	}

	/// <summary>
	/// The track named so by the NameSolver, or null when no solver is set or no id has this name.
	/// </summary>
	public Track GetTrack(string name)
	{
		uint ident;
		if (m_nameSolver != null && m_nameSolver.TryGetIdent(name, out ident))
		{
			return GetTrack(ident);
		}
		return null;
	}

	/// <summary>
	/// Sets every track back to 0; the modes stay.
	/// </summary>
	public void Reset()
	{
		foreach (Track track in m_storage)
		{
			track.Reset();
		}
	}

	public string GetTrackName(uint ident)
	{
		return m_nameSolver != null ? m_nameSolver.GetName(ident) : ident.ToString();
	}

	public void ListTracks()
	{
		Debug.Log("Tracker.Version " + Version + ", " + m_storage.Count + " tracks");
		foreach (Track track in m_storage)
		{
			Debug.Log("Track " + GetTrackName((uint)track.m_ident) + " (" + track.Mode + "): " + track.m_value);
		}
	}
}
