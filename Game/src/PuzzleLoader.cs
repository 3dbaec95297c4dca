/*
 * Reads a puzzle definition from an XML text resource and turns it into a TieRoundSet. LoadPuzzle
 * pairs a fresh round set with a VirtualHexField through TieRoundSetConstructor, then LoadFile
 * streams the XML. Goals and options go to the constructor, positioned tiles are fixed on the
 * field at once, and unpositioned tiles are collected. The collection is topped up to 19 with
 * distinct random tiles and shuffled. It is then either laid onto free cells, with solved lines
 * broken up afterwards, or handed to the feed. SaveField finally copies the occupied cells back
 * into the round set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Xml;

public class PuzzleLoader
{
    /// <summary>
    /// One tile as read from a puzzle file: a type, three face values and whether it sits at a
    /// fixed position given in the file.
    /// </summary>
    protected class Tile
    {
        private TieTileType m_type;
        private int m_i;
        private int m_j;
        private int m_k;
        private bool m_isFixed;

        /// <summary>
        /// Accepts "joker" or "blocker" in any case; any other text is read digit by digit into i,
        /// j and k, so "962" gives i=9, j=6, k=2. Missing digits stay 0, and an empty ident gives a
        /// Tile with 0,0,0.
        /// </summary>
        public Tile(string ident)
        {
            switch (ident.ToLower())
            {
                case "joker":
                    m_type = TieTileType.Joker;
                    break;
                case "blocker":
                    m_type = TieTileType.Blocker;
                    break;
                default:
                    m_type = TieTileType.Tile;
                    break;
            }

            if (m_type == TieTileType.Tile)
            {
                // Each position must be a single digit, or the constructor throws; "9x2" fails on
                // the second character.
                if (ident.Length > 0 && !int.TryParse(ident.Substring(0, 1), out  m_i))
                {
                    throw new Exception("Tile ident wrong:" + ident);
                }
                if (ident.Length > 1 && !int.TryParse(ident.Substring(1, 1), out  m_j))
                {
                    throw new Exception("Tile ident wrong:" + ident);
                }
                if (ident.Length > 2 && !int.TryParse(ident.Substring(2, 1), out  m_k))
                {
                    throw new Exception("Tile ident wrong:" + ident);
                }
            }
        }

        public Tile(TieTileType type, int i, int j, int k, bool isFixed)
        {
            m_type = type;
            m_i = i;
            m_j = j;
            m_k = k;
            m_isFixed = isFixed;
        }

        /// <summary>
        /// Always marks the copy as not fixed, so tiles rebuilt from a round set compare equal to
        /// the matching s_fillTiles entries in GenerateRandom.
        /// </summary>
        public Tile(TieTile tile)
        {
            m_type = tile.Type;
            m_i = tile.I;
            m_j = tile.J;
            m_k = tile.K;
            m_isFixed = false;
        }

        #region properties

        public TieTileType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public int I
        {
            get { return m_i; }
        }

        public int J
        {
            get { return m_j; }
        }

        public int K
        {
            get { return m_k; }
        }

        public bool IsFixed
        {
            get { return m_isFixed; }
            set { m_isFixed = value; }
        }

        #endregion properties

        #region overrides

        public override string ToString()
        {
            if (m_type == TieTileType.Tile)
            {
                return string.Format("Tile:{{i={0}, j={1}, k={2}}}", m_i, m_j, m_k);
            }
            else
            {
                return "Tile:" + m_type;
            }
        }

        /// <summary>
        /// A plain tile is valid only with i in {1,5,9}, j in {2,6,7} and k in {3,4,8}; joker and
        /// blocker are always valid. For "962", k=2 fails the check.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (m_type == TieTileType.Tile)
                {
                    if (m_i != 1 && m_i != 5 && m_i != 9)
                    {
                        return false;
                    }
                    if (m_j != 6 && m_j != 7 && m_j != 2)
                    {
                        return false;
                    }
                    if (m_k != 8 && m_k != 3 && m_k != 4)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Tiles match when type and IsFixed match, plus i, j and k for plain tiles; two jokers are
        /// equal regardless of their digits. List.Remove in GenerateRandom relies on this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Tile)
            {
                Tile t = (Tile)obj;

                if (m_type == t.m_type && m_isFixed == t.m_isFixed)
                {
                    if (m_type == TieTileType.Tile)
                    {
                        return (m_i == t.m_i && m_j == t.m_j && m_k == t.m_k);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // For anything other than a Tile this falls back to reference equality.
                return base.Equals(obj);
            }
        }

        #endregion overrides
    }

    /// <summary>
    /// Base builder whose members do nothing and report no tiles; TestPuzzle uses it so a file can
    /// be parsed without storing anything.
    /// </summary>
    private class Constructor
    {
        public virtual int TileCount
        {
            get { return 0; }
        }

        public virtual void SetMode(TakeItEasyMode mode)
        {
        }

        public virtual void SetOptions(float timeLimit, int scoreMulti, TieDropMode dropMode, string helpString)
        {
        }

        public virtual void AddTile(Tile tile, int q, int r)
        {
        }
        public virtual void AddTile(Tile tile)
        {
        }

        public virtual void AddGoal(PuzzleGoal goal)
        {
        }

        public virtual IEnumerable<Tile> UsedTiles()
        {
            yield break;
        }

    }

    /// <summary>
    /// Builder that writes tiles, goals and options into a TieRoundSet and mirrors positioned tiles
    /// onto the virtual field.
    /// </summary>
    private class TieRoundSetConstructor : Constructor
    {
        private TieRoundSet m_set;
        private VirtualHexField m_field;

        public TieRoundSetConstructor(TieRoundSet set, VirtualHexField field)
        {
            m_set = set;
            m_field = field;
        }

        #region properties


        public TieRoundSet Set
        {
            get { return m_set; }
        }

        /// <summary>
        /// Counts both fixed and feed tiles, which LoadFile subtracts from 19 to size the random
        /// fill.
        /// </summary>
        public override int TileCount
        {
            get
            {
                return m_set.Feed.Count + m_set.Field.Count;
            }
        }

        #endregion properties

        #region Constructor

        public override void SetMode(TakeItEasyMode mode)
        {
            m_set.Mode = mode;
        }

        public override void SetOptions(float timeLimit, int scoreMulti, TieDropMode dropMode, string helpString)
        {
            m_set.TimeLimit = timeLimit;
            m_set.ScoreMulti = scoreMulti;
            m_set.DropMode = dropMode;
            m_set.HelpString = helpString;
        }

        /// <summary>
        /// Writes the tile into the round set and onto the field, so PlaceTiles, ShuffleSolved and
        /// SaveField see the cell as occupied.
        /// </summary>
        public override void AddTile(Tile tile, int q, int r)
        {
            TiePositiondTile posTile = new TiePositiondTile(new TieTile(tile.Type, tile.I, tile.J, tile.K), q, r, tile.IsFixed);
            m_set.Field.Add(posTile);
            m_field.SetCell(posTile);
        }
        
        /// <summary>
        /// Unpositioned tiles go to the feed, keeping their digits but not their fixed flag.
        /// </summary>
        public override void AddTile(Tile tile)
        {
            m_set.Feed.Add(new TieTile(tile.Type, tile.I, tile.J, tile.K));
        }

        public override void AddGoal(PuzzleGoal goal)
        {
            m_set.Goal.Add(goal);
        }
        
        /// <summary>
        /// Yields field tiles first, then feed tiles, as non-fixed copies for exclusion in
        /// GenerateRandom.
        /// </summary>
        public override IEnumerable<Tile> UsedTiles()
        {
            foreach (TiePositiondTile posTile in m_set.Field)
            {
                yield return new Tile(posTile.Tile);
            }
            foreach (TieTile tile in m_set.Feed)
            {
                yield return new Tile(tile);
            }
        }

        #endregion Constructor
    }

    /// <summary>
    /// All 27 combinations of the valid values, each exactly once; random fill tiles are drawn from
    /// this pool.
    /// </summary>
    static readonly Tile[] s_fillTiles = new Tile[] { 
        new Tile(TieTileType.Tile, 1, 2, 3, false),
        new Tile(TieTileType.Tile, 1, 2, 4, false),
        new Tile(TieTileType.Tile, 1, 2, 8, false),
        new Tile(TieTileType.Tile, 1, 6, 3, false),
        new Tile(TieTileType.Tile, 1, 6, 4, false),
        new Tile(TieTileType.Tile, 1, 6, 8, false),
        new Tile(TieTileType.Tile, 1, 7, 3, false),
        new Tile(TieTileType.Tile, 1, 7, 4, false),
        new Tile(TieTileType.Tile, 1, 7, 8, false),
        new Tile(TieTileType.Tile, 5, 2, 3, false),
        new Tile(TieTileType.Tile, 5, 2, 4, false),
        new Tile(TieTileType.Tile, 5, 2, 8, false),
        new Tile(TieTileType.Tile, 5, 6, 3, false),
        new Tile(TieTileType.Tile, 5, 6, 4, false),
        new Tile(TieTileType.Tile, 5, 6, 8, false),
        new Tile(TieTileType.Tile, 5, 7, 3, false),
        new Tile(TieTileType.Tile, 5, 7, 4, false),
        new Tile(TieTileType.Tile, 5, 7, 8, false),
        new Tile(TieTileType.Tile, 9, 2, 3, false),
        new Tile(TieTileType.Tile, 9, 2, 4, false),
        new Tile(TieTileType.Tile, 9, 2, 8, false),
        new Tile(TieTileType.Tile, 9, 6, 3, false),
        new Tile(TieTileType.Tile, 9, 6, 4, false),
        new Tile(TieTileType.Tile, 9, 6, 8, false),
        new Tile(TieTileType.Tile, 9, 7, 3, false),
        new Tile(TieTileType.Tile, 9, 7, 4, false),
        new Tile(TieTileType.Tile, 9, 7, 8, false)
    };

    /// <summary>
    /// Public entry point: the ident is a Resources path to the puzzle XML.
    /// </summary>
    public TieRoundSet LoadPuzzle(string ident)
    {
        var roundSet = new TieRoundSet();
        var field = new VirtualHexField();
        var constructor = new TieRoundSetConstructor(roundSet, field);
        LoadFile(ident, constructor, field);
        // SaveField clears the round set's field list and rebuilds it from the occupied cells, so
        // the result reflects any swaps made by ShuffleSolved.
        return field.SaveField(roundSet);

    }

    /// <summary>
    /// field may be null, as TestPuzzle passes; PlaceTiles and ShuffleSolved then do nothing.
    /// </summary>
    private void LoadFile(string fileName, Constructor constructor, IHexField field)
    {
        // Defaults used when the file omits the matching attribute or element.
        bool place = true;
        float timeLimit = 0;
        int scoreMulti = 1;
        string helpString = string.Empty;
        TieDropMode dropMode = TieDropMode.Normal;

        Debug.Log("Load Puzzle:" + fileName);

        // Loads the puzzle as a TextAsset by resource name; a missing resource only logs an error.
        TextAsset asset = Resources.Load(fileName) as TextAsset;

        string assetText = string.Empty;
        if (asset != null)
        {
            assetText = asset.text;
        }
        else
        {
            DebugUtil.LogError("Puzzle file path error:" + fileName);
        }

        Resources.UnloadAsset(asset);
        
        List<Tile> randomTiles = new List<Tile>();

        // With no text the XML pass is skipped, but all 19 tiles are still generated at random
        // below.
        if (!string.IsNullOrEmpty(assetText))
        {
            StringReader sr = new StringReader(asset.text);
            XmlReader xr = XmlReader.Create(sr);

            // Switches on every node name; the goals, help and tiles branches consume their own
            // content up to the closing tag, so the outer loop never sees those end tags.
            while (xr.Read())
            {
                switch (xr.Name.ToLower())
                {
                    case "puzzle":
                        // scoreMulti is read only if the element has at least one attribute, and
                        // the name lookup is case-sensitive.
                        if (xr.MoveToFirstAttribute())
                        {
                            if (xr.MoveToAttribute("scoreMulti"))
                            {
                                scoreMulti = int.Parse(xr.Value);
                            }
                        }
                        break;
                    case "goals":
                        if (xr.MoveToFirstAttribute())
                        {
                            if (xr.MoveToAttribute("timeLimit"))
                            {
                                timeLimit = float.Parse(xr.Value);
                            }
                        }
                        ReadGoals(xr, constructor);
                        break;
                    case "help":
                        // Keeps the last text node before </help> as the help string.
                        while (xr.Read())
                        {
                            if (xr.NodeType == XmlNodeType.Text)
                            {
                                helpString = xr.Value;
                            }
                            else if (xr.Name.ToLower() == "help" && xr.NodeType == XmlNodeType.EndElement)
                            {
                                break;
                            }
                        }
                        break;
                    case "tiles":
                        // place takes "true" or "false"; dropmode switches to Neighbour only for
                        // "neighbour" in any case, and any other value leaves Normal.
                        for (int i = 0; i < xr.AttributeCount; ++i)
                        {
                            xr.MoveToAttribute(i);
                            string ident = xr.Name.ToLower();

                            if (ident == "place")
                            {
                                place = bool.Parse(xr.Value);
                            }
                            else if (ident == "dropmode" && xr.Value.ToLower() == "neighbour")
                            {
                                dropMode = TieDropMode.Neighbour;
                            }
                        }

                        // ReadTiles passes tiles with q and r straight to the constructor and
                        // returns only the unpositioned ones.
                        randomTiles = ReadTiles(xr, constructor);
                        break;
                }
            }
            xr.Close();
            sr.Close();
        }

        // Matches the 19 cells listed in TieConstants.TieFieldConfig.
        int maxTileCount = 19;

        // With a single argument Mathf.Max returns it unchanged, so the count can be negative.
        // Example: 5 fixed and 3 loose tiles give 19 - 5 - 3 = 11 random tiles.
        int fillCount = Mathf.Max(maxTileCount - constructor.TileCount - randomTiles.Count);

        // Excluding the tiles already used keeps the random fill from repeating a combination from
        // the file.
        randomTiles.AddRange(GenerateRandom(fillCount, constructor.UsedTiles().Concat(randomTiles)));
        // Shuffles so placement order and feed order do not follow file order.
        GameHelper.Shuffle(randomTiles, new System.Random(UnityEngine.Random.Range(int.MaxValue, int.MinValue)));

        // With place set, tiles are laid on the board and solved lines are broken up; otherwise
        // they become the player's feed.
        if (place)
        {
            PlaceTiles(randomTiles, constructor, field);

            ShuffleSolved(field);
        }
        else
        {
            foreach (Tile tile in randomTiles)
            {
                constructor.AddTile(tile);
            }
        }
        
        if (constructor != null)
        {
            // Options are applied last, after all tiles and goals.
            constructor.SetOptions(timeLimit, scoreMulti, dropMode, helpString);
        }
    }

    /// <summary>
    /// Reads goal elements until &lt;/goals&gt; and adds one goal per complete element. Missing
    /// required attributes skip that goal; malformed numbers or axis names throw from Parse.
    /// </summary>
    private void ReadGoals(XmlReader xr, Constructor constructor)
    {
        bool hasAxial = false;
        bool hasCount = false;
        bool hasLineId = false;
        bool hasValue = false;
        
        int score = 0;
        int count = 0;
        int lineId = 0;
        int value = 0;
        HexAxial axial = HexAxial.I;

        while (xr.Read())
        {
            switch (xr.Name.ToLower())
            {
                case "scoregoal":
                    score = 0;
                    // The score must be the first attribute of the element.
                    if (xr.MoveToFirstAttribute() && xr.Name.ToLower() == "score" && int.TryParse(xr.Value, out score))
                    {
                        if (constructor != null)
                        {
                            constructor.AddGoal(new ScoreGoal(score));
                        }
                    }
                    else
                    {
                        DebugUtil.Log("Missign attribute 'score' in tag <scoregoal>");
                    }
                    break;
                case "solveaxialcountgoal":
                    if (xr.MoveToFirstAttribute())
                    {
                        // The flags are reset per element, while the values themselves carry over,
                        // so only attributes found on this element count.
                        hasAxial = false;
                        hasCount = false;
                        do
                        {
                            switch (xr.Name.ToLower())
                            {
                                case "axial":
                                    // Axis names are upper-cased before parsing, so "j" becomes
                                    // HexAxial.J.
                                    axial = (HexAxial)Enum.Parse(typeof(HexAxial), xr.Value.ToUpper());
                                    hasAxial = true;
                                    break;
                                case "count":
                                    count = int.Parse(xr.Value);
                                    hasCount = true;
                                    break;
                            }

                        } while (xr.MoveToNextAttribute());

                        if (hasAxial && hasCount && constructor != null)
                        {
                            constructor.AddGoal(new SolveAxialCountGoal(axial, count));
                        }
                    }

                    break;
                case "solvelinegoal":
                    if (xr.MoveToFirstAttribute())
                    {
                        hasAxial = false;
                        hasLineId = false;

                        do
                        {
                            switch (xr.Name.ToLower())
                            {
                                case "axial":
                                    axial = (HexAxial)Enum.Parse(typeof(HexAxial), xr.Value.ToUpper());
                                    hasAxial = true;
                                    break;
                                case "lineid":
                                    lineId = int.Parse(xr.Value);
                                    hasLineId = true;
                                    break;
                            }

                        } while (xr.MoveToNextAttribute());

                        if (hasAxial && hasLineId && constructor != null)
                        {
                            constructor.AddGoal(new SolveLineGoal(axial, lineId));
                        }
                    }
                    break;
                case "solvevaluecountgoal":
                    if (xr.MoveToFirstAttribute())
                    {
                        hasCount = false;
                        hasValue = false;

                        do
                        {
                            switch (xr.Name.ToLower())
                            {
                                case "count":
                                    count = int.Parse(xr.Value);
                                    hasCount = true;
                                    break;
                                case "value":
                                    value = int.Parse(xr.Value);
                                    hasValue = true;
                                    break;
                            }

                        } while (xr.MoveToNextAttribute());

                        if (hasCount && hasValue && constructor != null)
                        {
                            constructor.AddGoal(new SolveValueCountGoal(value, count));
                        }
                    }
                    break;
                case "timegoal":
                    if (xr.MoveToFirstAttribute())
                    {
                        hasValue = false;
                        // The time value is parsed as a whole number.
                        if (xr.MoveToAttribute("time") && xr.MoveToAttribute("time"))
                        {
                            hasValue = true;
                            value = int.Parse(xr.Value);
                        }
                        if (hasValue && constructor != null)
                        {
                            constructor.AddGoal(new TimeGoal(value));
                        }
                    }
                    break;

                case "bonusgoal":
                    // Checking for a start element stops the matching end tag from adding a second
                    // bonus goal.
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        BonusGoal goal = new BonusGoal();
                        constructor.AddGoal(goal);
                    }
                    break;

                // Returns on </goals>; a nested start tag is only logged.
                case "goals":
                    if (xr.NodeType == XmlNodeType.EndElement)
                    {
                        return;
                    }
                    DebugUtil.LogError("Unexpectedt <goals> Tag inside of <goals></goals> of type:" + xr.NodeType);
                    break;

            }
        }
    }

    /// <summary>
    /// Reads tile elements until &lt;/tiles&gt;. Tiles with both q and r become fixed at that
    /// position; the rest are returned for random placement or the feed.
    /// </summary>
    private List<Tile> ReadTiles(XmlReader xr, Constructor constructor)
    {
        List<Tile> tiles = new List<Tile>();

        while (xr.Read())
        {
            string name = xr.Name.ToLower();

            if (name == "tile" && xr.NodeType == XmlNodeType.Element)
            {
                int q = 0;
                int r = 0;
                bool hasQ = false;
                bool hasR = false;
                Tile tile = null;

                // Both q and r must be present for a fixed placement; either one alone leaves the
                // tile unpositioned.
                if (xr.MoveToFirstAttribute())
                {
                    do
                    {
                        switch (xr.Name.ToLower())
                        {
                            case "q":
                                q = int.Parse(xr.Value);
                                hasQ = true;
                                break;
                            case "r":
                                r = int.Parse(xr.Value);
                                hasR = true;
                                break;
                        }
                    } while (xr.MoveToNextAttribute());
                }

                // Reads to </tile>, building the tile from the text node inside it.
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Text)
                    {
                        tile = new Tile(xr.Value);
                        // Invalid tiles are only logged and still used.
                        if (!tile.IsValid)
                        {
                            Debug.LogError("Invalid Tile:" + tile.ToString());
                        }
                    }
                    else if (xr.Name.ToLower() == "tile" && xr.NodeType == XmlNodeType.EndElement)
                    {
                        break;
                    }
                }

                if (tile != null)
                {
                    if (hasQ && hasR)
                    {
                        tile.IsFixed = true;
                        constructor.AddTile(tile, q, r);
                    }
                    else
                    {
                        tiles.Add(tile);
                    }
                }
            }
            else if (name == "tiles")
            {
                // Returns on </tiles>; a nested start tag is only logged.
                if (xr.NodeType == XmlNodeType.EndElement)
                {
                    return tiles;
                }
                else
                {
                    DebugUtil.LogError("Unexpectedt <tiles> Tag inside of <tiles></tiles> of type:" + xr.NodeType);
                }
            }
        }

        return tiles;
    }

    /// <summary>
    /// Walks a 5x5 grid of coordinates in row order, putting each tile on the next cell that exists
    /// and is not bound. The index carries over between tiles, so no cell is visited twice.
    /// </summary>
    private void PlaceTiles(List<Tile> randomTiles, Constructor constructor, IHexField field)
    {
        if (field == null)
        {
            return;
        }

        int index = 0;
        foreach (Tile tile in randomTiles)
        {
            int q;
            int r = 0;
            IHexCell cell = null;

            do
            {
                // Index 7 maps to q=2, r=1; r reaching 5 ends the scan.
                q = index % 5;
                r = index / 5;

                cell = field.GetCell(q, r);
                ++index;

                if (cell != null && !cell.IsBound)
                {
                    break;
                }
            } while (r < 5);

            // Placement stops if the last cell examined was null, leaving the remaining tiles
            // unplaced.
            if (cell == null)
            {
                break;
            }

            constructor.AddTile(tile, q, r);
        }
    }

    /// <summary>
    /// Takes the 27-tile pool, removes tiles already in use, shuffles the rest and keeps the first
    /// count. Example: 8 excluded leave 19, and count 11 keeps 11.
    /// </summary>
    private List<Tile> GenerateRandom(int count, IEnumerable<Tile> exclude)
    {
        if (count <= 0)
        {
            return new List<Tile>();
        }

        System.Random rand = new System.Random(UnityEngine.Random.Range(int.MinValue, int.MaxValue));

        List<Tile> validTiles = new List<Tile>(s_fillTiles);

        // Remove drops only the first equal entry, matched through Tile.Equals.
        foreach (Tile tile in exclude)
        {
            validTiles.Remove(tile);
        }

        GameHelper.Shuffle(validTiles, rand);

        // count must not exceed the pool left after exclusion for RemoveRange to succeed.
        validTiles.RemoveRange(count, validTiles.Count - count);

        return validTiles;
    }

    /// <summary>
    /// Breaks up lines that the placement happened to solve, for at most 20 rounds while the
    /// analyser still reports scored lines.
    /// </summary>
    private void ShuffleSolved(IHexField field)
    {
        if (field == null)
        {
            return;
        }

        Stack<SolvedLine> solvedLines = new Stack<SolvedLine>();
        FieldAnalyser analyser = new FieldAnalyser(field, 1, false);
        analyser.Analyse();

        for (int tryCount = 0; analyser.ScoredLineCount > 0 && tryCount < 20; ++tryCount)
        {
            solvedLines.Clear();

            // Checks 3 axes with 5 lines each and pushes every solved line with its value.
            for (int axial = 0; axial < 3; ++axial)
            {
                for (int lineId = 0; lineId < 5; ++lineId)
                {
                    HexAxial ax = (HexAxial)axial;
                    int value = -1;
                    if (analyser.GetSolvedLine(ax, lineId, out value))
                    {
                        SolvedLine sl = new SolvedLine();
                        sl.Value = value;
                        sl.Axial = ax;
                        sl.LineId = lineId;

                        solvedLines.Push(sl);
                    }
                }
            }

            // Pops lines in pairs. Two solved lines with different values swap a random free cell
            // between them; otherwise the cell is swapped onto another line of the same axis.
            while (solvedLines.Count > 0)
            {
                SolvedLine sl = solvedLines.Pop();

                IHexCell source = GetCellOnLine(field, sl.Axial, sl.LineId);

                IHexCell dest = null;

                // When the next line shares the value, it stays on the stack to be handled in a
                // later pass.
                if (solvedLines.Count > 0 && solvedLines.Peek().Value != sl.Value)
                {
                    SolvedLine other = solvedLines.Pop();
                    dest = GetCellOnLine(field, other.Axial, other.LineId);
                }
                else
                {
                    dest = GetCellOffLine(field, sl.Axial, sl.LineId);
                }

                if (source != null && dest != null)
                {
                    field.SwitchCell(source, dest);
                }
            }

            // Re-analyses after the swaps, since a swap can solve a different line.
            analyser.Analyse();
        }
    }

    /// <summary>
    /// Picks a random tile from the non-fixed, occupied cells of one line; with no such cell,
    /// indexing the empty list throws.
    /// </summary>
    private IHexTile GetTileOnLine(IHexField field, HexAxial axial, int lineId)
    {
        List<IHexTile> ts = new List<IHexTile>();

        foreach (IHexCell c in field.WalkAxial(axial, lineId))
        {
            if (!c.IsFixed && c.Tile != null)
            {
                ts.Add(c.Tile);
            }

        }

        return ts[UnityEngine.Random.Range(0, ts.Count)];
    }
    /// <summary>
    /// Chooses a random line id other than lineId among 0 to 4 on the same axis.
    /// </summary>
    private IHexTile GetTileOffLine(IHexField field, HexAxial axial, int lineId)
    {
        int index = UnityEngine.Random.Range(0, 4);
        if (index >= lineId)
        {
            index++;
        }

        return GetTileOnLine(field, axial, index);
    }

    /// <summary>
    /// Returns a random non-fixed, occupied cell on the line, or null if there is none, so fixed
    /// tiles are never moved.
    /// </summary>
    private IHexCell GetCellOnLine(IHexField field, HexAxial axial, int lineId)
    {
        List<IHexCell> cells = new List<IHexCell>();

        foreach (IHexCell c in field.WalkAxial(axial, lineId))
        {
            if (!c.IsFixed && c.Tile != null)
            {
                cells.Add(c);
            }

        }

        if (cells.Count == 0)
        {
            return null;
        }

        return cells[UnityEngine.Random.Range(0, cells.Count)];
    }

    private IHexCell GetCellOffLine(IHexField field, HexAxial axial, int lineId)
    {
        // Range(0, 4) gives 0 to 3, and values at or above lineId shift up one. For lineId 2: 0→0,
        // 1→1, 2→3, 3→4.
        int index = UnityEngine.Random.Range(0, 4);
        if (index >= lineId)
        {
            index++;
        }

        return GetCellOnLine(field, axial, index);
    }

    /// <summary>
    /// Value, axis and line id of one solved line found in ShuffleSolved.
    /// </summary>
    private class SolvedLine
    {
        public SolvedLine()
        {

        }

        public int Value { get; set; }

        public HexAxial Axial { get; set; }

        public int LineId { get; set; }
    }

    /// <summary>
    /// Parses a puzzle without a field or round set, so only parse errors and tile-validity logs
    /// result.
    /// </summary>
    public void TestPuzzle(string ident)
    {
        LoadFile(ident, new Constructor(), null);
    }
}
