/*
 * Keeps, for each player of a multiplayer match, per-round scores, winner and solved flags and
 * running totals, and is serialized with protobuf to be sent between peers. Callers record results
 * through SetScore, which forwards to that player's PlayerMatch and raises LastValidRound to the
 * highest round seen; the getters read the same per-player arrays by player index. Totals are
 * updated incrementally, so sending the same round again replaces it instead of counting it twice.
 */
using System;
using System.Linq;

using System.Xml.Serialization;
using UnityEngine;

/*
 * This describes an result of a match played over multiply mulitiple rounds.
 * This message is sent in two variantes:
 * 1.) total match results,the message used as "match end".
 * 2.) intermidiate sumary results at the end of each round.
 * 
 * To enable process overlaps it is not required to receive all intermidiate results, only the last round must be present.
 * 
 */
[ProtoBuf.ProtoContract]
public class TieMatchResult
{
    /// <summary>
    /// Per-player record whose round arrays are sized once by the constructor and indexed from 0.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class PlayerMatch : IEquatable<PlayerMatch>
    {
        /// <summary>
        /// Protobuf tag numbers identify fields on the wire, so changing or reusing one breaks
        /// reading data written with the old numbering.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public int m_playerId;
        [ProtoBuf.ProtoMember(2)]
        public int m_totalScore;
        [ProtoBuf.ProtoMember(3)]
        public int[] m_roundScore;
        [ProtoBuf.ProtoMember(4)]
        public int m_totalWins;
        [ProtoBuf.ProtoMember(5)]
        public bool[] m_isWinner;
        [ProtoBuf.ProtoMember(6)]
        public int m_colorId;
        [ProtoBuf.ProtoMember(7)]
        public bool[] m_solved;

        public PlayerMatch(int id, int rounds, int colorId)
        {
            m_playerId = id;
            m_totalScore = 0;
            m_roundScore = new int[rounds];
            m_isWinner = new bool[rounds];
            m_solved = new bool[rounds];
            m_colorId = colorId;
        }

        // required for Serialization
        public PlayerMatch()
        {}

        public int PlayerId
        {
            get { return m_playerId; }
        }
        public int TotalScore
        {
            get { return m_totalScore; }
        }
        public int TotalWins
        {
            get { return m_totalWins; }
        }
        public int ColorId
        {
            get { return m_colorId; }
        }
        /// <summary>
        /// Replaces the stored score instead of adding to it: old 5 and new 8 change the total by
        /// +3. Wins change only when the winner flag flips, so repeating the same call leaves
        /// m_totalWins unchanged. A round at or past the rounds given to the constructor throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetRoundScore(int round, int score, bool isWinner, bool solved)
        {
            int oldscore = m_roundScore[round];
            m_roundScore[round] = score;
            m_totalScore = m_totalScore - oldscore + score;

            bool oldwinner = m_isWinner[round];
            m_isWinner[round] = isWinner;

            if (!oldwinner && isWinner)
            {
                m_totalWins++;
            }
            else if (oldwinner && !isWinner)
            {
                m_totalWins--;
            }
            m_solved[round] = solved;
        }
        public int GetScore(int round)
        {
            return m_roundScore[round];
        }
        public bool GetIsWinner(int round)
        {
            return m_isWinner[round];
        }
        public bool GetSolved(int round)
        {
            return m_solved[round];
        }
        public override bool Equals(object obj)
        {
            if (obj is PlayerMatch)
            {
                return Equals((PlayerMatch)obj);
            }
            return false;
        }
        /// <summary>
        /// Only id, total score and round scores are compared; winner and solved flags, wins and
        /// color are ignored. rhs must not be null.
        /// </summary>
        public bool Equals(PlayerMatch rhs)
        {
            return m_playerId == rhs.m_playerId &&
                m_totalScore == rhs.m_totalScore &&
                ArrayUtil.ElementWiseEqual(m_roundScore, rhs.m_roundScore);
        }
    }

    /// <summary>
    /// These two fields are serialized through the Rounds and LastValidRound properties (tags 1 and
    /// 2), not directly.
    /// </summary>
    int m_lastValidRound;
    int m_rounds;
    [ProtoBuf.ProtoMember(3)]
    public PlayerMatch[] m_players;
    [ProtoBuf.ProtoMember(4)]
    public string Metadata;
    [ProtoBuf.ProtoMember(5)]
    public PlayerMode PlayerMode;

    public TieMatchResult()
    {
    }
    /// <summary>
    /// colorIds needs at least playerCount entries; each player's id equals its array index, which
    /// every by-id getter relies on.
    /// </summary>
    public TieMatchResult(int playerCount, int rounds, int[] colorIds, string meta, PlayerMode playerMode)
    {
        m_players = new PlayerMatch[playerCount];
        m_rounds = rounds;
        for (int i = 0; i < playerCount; i++)
        {
            m_players[i] = new PlayerMatch(i, rounds, colorIds[i]);
        }

        Metadata = meta;
        PlayerMode = playerMode;
    }

    [ProtoBuf.ProtoMember(1)]
    public int Rounds
    {
        set { m_rounds = value; }
        get { return m_rounds; }
    }
    public int PlayerCount
    {
        get { return m_players.Length; }
    }
    [ProtoBuf.ProtoMember(2)]
    public int LastValidRound
    {
        set { m_lastValidRound = value; }
        get { return m_lastValidRound; }
    }
    public void SetScore(int playerId, int round, int score, bool isWinner, bool solved)
    {
        // Ids at or above the player count are ignored silently, while a negative id throws.
        // LastValidRound only grows: setting round 2 and then round 1 leaves it at 2.
        if (playerId < m_players.Length)
        {
            m_lastValidRound = Mathf.Max(m_lastValidRound, round);
            m_players[playerId].SetRoundScore(round, score, isWinner, solved);
        }
    }
    public int GetColorId(int playerId)
    {
        return m_players[playerId].ColorId;
    }
    public int GetTotalScore(int playerId)
    {
        return m_players[playerId].TotalScore;
    }
    /// <summary>
    /// The maximum starts at 0 and the test is &gt;=, so anyone tied with the leader counts as
    /// total winner: with wins 2, 2, 1 the first two are winners, and when nobody has won a round
    /// every player is.
    /// </summary>
    public int GetTotalWins(int playerId, out bool isTotalWinner)
    {
        int maxTotalWins = 0;
        for (int i = 0; i < m_players.Length; i++)
        {
            int playerTotalWins = m_players[i].TotalWins;
            if (playerTotalWins > maxTotalWins)
            {
                maxTotalWins = playerTotalWins;
            }
        }
        int totalPlayerWins = m_players[playerId].TotalWins;
        isTotalWinner = totalPlayerWins >= maxTotalWins;
        return totalPlayerWins;
    }
    public int GetRoundScore(int playerId, int round)
    {
        return m_players[playerId].GetScore(round);
    }
    public bool GetIsRoundWinner(int playerId, int round)
    {
        return m_players[playerId].GetIsWinner(round);
    }
    /// <summary>
    /// True only if this player won the round and at least one other player also won it; a player
    /// who did not win always gets false.
    /// </summary>
    public bool GetIsRoundTie(int playerId, int round)
    {
        bool playerIsWinner = m_players[playerId].GetIsWinner(round);
        if (playerIsWinner)
        {
            for (int i = 0; i < m_players.Length; i++)
            {
                if ((playerId != i) && (m_players[i].GetIsWinner(round)))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /*
     * Get winner of currentRound.
     * If round is a tie, there is no clear winner! Use GetIsRoundTie to check!
     * 
     */
    public int GetWinnerId(int round)
    {
        // Returns the lowest player index flagged as winner, or -1 when no player won the round.
        for (int i = 0; i < m_players.Length; i++)
        {
            if (m_players[i].GetIsWinner(round))
            {
                return i;
            }
        }
        return -1;
    }
    public bool GetSolved(int playerId, int round)
    {
        return m_players[playerId].GetSolved(round);
    }
    public override bool Equals(object obj)
    {
        // Metadata and PlayerMode take no part in equality.
        if (obj is TieMatchResult)
        {
            TieMatchResult rhs = (TieMatchResult)obj;
            return (m_lastValidRound == rhs.m_lastValidRound) &&
                (m_rounds == rhs.m_rounds) &&
                ArrayUtil.ElementWiseEqual(m_players, rhs.m_players);
        }
        return false;
    }
}
