/*
 * Keeps each player's round scores and a running total for a session, with the same incremental
 * bookkeeping as the match result but without winners, colors or serialization. Players are
 * addressed by their array index.
 */
using System.Linq;

public class TieSessionResult
{
    class PlayerSession
    {
        int m_playerId;
        int m_totalScore;
        int[] m_roundScore;

        public PlayerSession(int id, int rounds)
        {
            m_totalScore = 0;
            m_roundScore = new int[rounds];
        }
        public int TotalScore
        {
            get { return m_totalScore; }
        }
        /// <summary>
        /// Replaces the round's score and adjusts the total by the difference: old 4, new 7 adds 3.
        /// </summary>
        public void SetRoundScore(int round, int score)
        {
            int oldscore = m_roundScore[round];
            m_roundScore[round] = score;
            m_totalScore = m_totalScore - oldscore + score;
        }
        public int GetScore(int round)
        {
            return m_roundScore[round];
        }
    }

    int m_lastValidRound;
    int m_rounds;
    PlayerSession[] m_players;

    /// <summary>
    /// playerCount and rounds fix the array sizes, so round indices run from 0 to rounds - 1.
    /// </summary>
    public TieSessionResult(int playerCount, int rounds)
    {
        m_players = new PlayerSession[playerCount];
        m_rounds = rounds;
        for (int i = 0; i < playerCount; i++)
        {
            m_players[i] = new PlayerSession(i, rounds); 
        }
    }
    public int Rounds
    {
        get { return m_rounds; }
    }
    public int PlayerCount
    {
        get { return m_players.Length; }
    }
    public int LastValidRound
    {
        get { return m_lastValidRound; }
    }
    public void SetScore(int playerId, int round, int score)
    {
        // Ids at or beyond the player count are ignored; LastValidRound keeps the highest round
        // ever set, even when later calls use earlier rounds.
        if (playerId < m_players.Length)
        {
            m_lastValidRound = UnityEngine.Mathf.Max(m_lastValidRound, round);
            m_players[playerId].SetRoundScore(round, score);
        }
    }
    public int GetTotalScore(int playerId)
    {
        return m_players[playerId].TotalScore;
    }
    public int GetRoundScore(int playerId, int round)
    {
        return m_players[playerId].GetScore(round);
    }
}
