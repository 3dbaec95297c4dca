/*
 * Serializes a fixed set of game classes and enums to and from the protobuf wire format by hand,
 * as a protobuf-net TypeModel. GetKeyImpl turns a Type into an integer key from knownTypes, and
 * Serialize and Deserialize switch on that key to one typed Write or Read pair per class. The
 * writers emit only non-default values and nest child objects as length-delimited sub-items
 * between StartSubItem and EndSubItem. The readers fill an object passed in or create one lazily,
 * registering it with NoteObject, and most repeated fields are appended to what the target already
 * holds. Goal classes share one PuzzleGoal message and are told apart on the wire by the number of
 * a wrapper field inside it.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections.Generic;
/// <summary>
/// The class holds no instance state. knownTypes is static and only read after its initializer, and
/// every Write and Read is static, so the bytes produced or the object built by any call depend
/// only on the object, writer or reader passed in. The three protected overrides at the end are the
/// only members the base TypeModel calls.
/// </summary>
public sealed class TieCompiledSerializer : TypeModel
{
    /// <summary>
    /// Maps each type to the key that Serialize and Deserialize switch on. A type missing here gets
    /// -1 from GetKeyImpl. The five goal subclasses share key 22 with PuzzleGoal. Writing any of
    /// them through the model therefore runs Write(PuzzleGoal), which wraps their fields in that
    /// subclass's tag (100 to 500). Reading key 22 returns whichever subclass the tag names. The
    /// keys here, the switch cases and the wire field numbers must be changed together.
    /// </summary>
    private static readonly Dictionary<Type, int> knownTypes = new Dictionary<Type, int>(32)
    {
        {typeof(ScoreGoal), 22},
        {typeof(SolveAxialCountGoal), 22},
        {typeof(SolveLineGoal), 22},
        {typeof(SolveValueCountGoal), 22},
        {typeof(TimeGoal), 22},
        {typeof(TieContainerState), 5},
        {typeof(TieMatchConfig), 6},
        {typeof(TiePositiondTile), 7},
        {typeof(TieRoundSet), 8},
        {typeof(TieTile), 9},
        {typeof(TieMultiplayerProtocoll.TieMessage), 10},
        {typeof(TieMultiplayerProtocoll.TieMessageString), 11},
        {typeof(TieMultiplayerProtocoll.TieMessageTieMatchConfig), 12},
        {typeof(TieMultiplayerProtocoll.TieMessageTieRoundSet), 13},
        {typeof(TieMultiplayerProtocoll.TieMessageTieContainerState), 14},
        {typeof(TieMultiplayerProtocoll.TieMessageTieMatchResult), 15},
        {typeof(Savegame), 16},
        {typeof(Tracker), 17},
        {typeof(Tracker.Track), 18},
        {typeof(IdStorrage), 19},
        {typeof(Inventory), 20},
        {typeof(Inventory.OwnedItem), 21},
        {typeof(PuzzleGoal), 22},
        {typeof(TakeItEasyMode), 23},
        {typeof(TakeItEasyPlaceMode), 24},
        {typeof(TieDropMode), 25},
        {typeof(TieTileType), 26},
        {typeof(TieMatchResult), 27},
        {typeof(StringStorrage), 28},
        {typeof(HexAxial), 29},
        {typeof(TieMatchResult.PlayerMatch), 30},
        {typeof(PlayerMode), 31},
    };
    /// <summary>
    /// Only non-default values are written. Null strings and lists are left out. An empty list
    /// writes nothing, so it reads back as the list the target already holds, possibly null, not as
    /// an empty list.
    /// </summary>
    private static void Write(TieContainerState obj, ProtoWriter writer)
    {
        // Only the exact class is accepted. An instance of a derived class would lose its extra
        // state here, so it throws instead.
        if (obj.GetType() != typeof(global::TieContainerState))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieContainerState), obj.GetType());

        // PlayerId goes out as field 1 with the length-delimited wire type, which for a string
        // means a length prefix followed by its UTF-8 bytes. Example: PlayerId "ab" writes the
        // header byte 0x0A, since (1 << 3) | 2 is 10, then the length 2, then the two characters.
        // An empty string is not null, so it is still written, as a header and a zero length.
        string val1 = obj.PlayerId;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }
        // Each element of Field becomes its own field 2 entry, so a list of N tiles writes N
        // headers, each followed by one nested tile message. The wire order is the list order, and
        // the reader appends in that same order, so tile positions in the list survive a round
        // trip into an empty target.
        List<TiePositiondTile> val2 = obj.Field;
        if (val2 != null)
        {
            var list = val2;
            foreach (var val in list)
            {
                // The header announces a length-delimited value, and the sub-item that follows
                // supplies that length. The header and the StartSubItem call must therefore stay
                // together and in this order; writing another field between them would make the
                // length prefix cover the wrong bytes.
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                // StartSubItem writes the length prefix for the nested tile. EndSubItem must get
                // this token back before the next field starts, or the lengths no longer match.
                // Passing null instead of the tile leaves it out of the writer's recursion check.
                var token = ProtoWriter.StartSubItem(null, writer);
                // The nested tile is written through the same overload the model uses for a lone
                // TiePositiondTile, so the field numbers inside the sub-item are that class's own
                // numbers, starting again at 1, and do not clash with fields 1 to 3 of the
                // container state.
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        // Feed uses field 3 with the same per-element layout as Field. On read the two lists are
        // told apart only by their field numbers, so changing 2 or 3 here without changing
        // Read(TieContainerState) would load one list's tiles into the other.
        List<TieTile> val3 = obj.Feed;
        if (val3 != null)
        {
            var list = val3;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(null, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }

    /// <summary>
    /// Reads into obj when given one, otherwise creates it on the first field. NoteObject registers
    /// each new instance with the reader before its fields are read. An empty message still returns
    /// a new TieContainerState, never null.
    /// </summary>
    private static TieContainerState Read(TieContainerState obj, ProtoReader reader)
    {
        // num holds only the field number of each header. The wire type of the same header is kept
        // by the reader itself and is what ReadString, SkipField and the sub-item calls rely on to
        // know how many bytes the value takes.
        int num;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop.
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                // Each case creates the target only when none was passed in. An object handed in
                // by the caller is therefore filled in place and returned as the same instance; a
                // read into a given object never swaps it for a new one.
                case 1:
                    if (obj == null)
                    {
                        var newObj = new TieContainerState();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // A field present with an empty string sets PlayerId to empty. Only an absent
                    // field leaves it unchanged.
                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.PlayerId = val1;
                    break;
                // Case 2 reads placed tiles. The do-while consumes the first element under the
                // header already read before testing for more, so it always adds at least one tile
                // when this case runs.
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieContainerState();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // When Field already holds a list, tiles are appended to it in place and the
                    // property is not reassigned. Only a list created here is assigned. A message
                    // without field 2 leaves Field as it was, null included.
                    var val2 = obj.Field;
                    var val3 = val2;
                    if (val2 == null) val2 = new List<TiePositiondTile>();
                    // num2 captures the number of the header that entered this case, 2 here. The
                    // loop continues only through further field 2 headers; a field 3 header ends
                    // it and is then seen by the outer while loop.
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val2;
                        // Each element is read into a fresh tile, because Read(TiePositiondTile)
                        // fills the object it is given and does not create one.
                        var val = new TiePositiondTile();
                        // StartSubItem reads the tile's length prefix and limits the reader to
                        // that many bytes, so the nested Read sees header 0 at the end of the tile
                        // and stops there. EndSubItem restores the outer message's limit so the
                        // container's next header is read from the right place.
                        var token = ProtoReader.StartSubItem(reader);
                        var val5 = Read(val, reader);
                        ProtoReader.EndSubItem(token, reader);
                        // Tiles are added in wire order. Example: an existing Field of 2 tiles and
                        // a run of 3 tiles on the wire leave a list of 5, with the old 2 first and
                        // the 3 new ones after them.
                        list.Add(val5);
                    } while (reader.TryReadFieldHeader(num2));
                    // val4 is null exactly when the existing list was reused. That skips
                    // reassigning the same list.
                    var val4 = val3 == val2 ? null : val2;
                    if (val4 != null)
                        obj.Field = val4;
                }
                    break;
                default:
                    // Field 3 (Feed) is handled in the else branch. Any other number is skipped,
                    // so unknown fields do not fail the read.
                    if (num != 3)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieContainerState();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        // SkipField uses the wire type from the header to consume the value, so an
                        // unknown varint, fixed-width or length-delimited field is passed over
                        // without knowing its meaning and the next header is read from the correct
                        // position.
                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieContainerState();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        // Feed follows the same reuse rule as Field: an existing list is appended
                        // to in place, and a new one is assigned.
                        var val2 = obj.Feed;
                        var val3 = val2;
                        if (val2 == null) val2 = new List<TieTile>();
                        var num2 = reader.FieldNumber;
                        do
                        {
                            var list = val2;
                            var val = new TieTile();
                            var token = ProtoReader.StartSubItem(reader);
                            var val5 = Read(val, reader);
                            ProtoReader.EndSubItem(token, reader);
                            list.Add(val5);
                        } while (reader.TryReadFieldHeader(num2));
                        var val4 = val3 == val2 ? null : val2;
                        if (val4 != null)
                            obj.Feed = val4;
                    }

                    break;
            }

        // Reached with obj still null only when the message had no fields at all.
        if (obj == null)
        {
            var newObj = new TieContainerState();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Zero ints and Mode Normal are omitted. On read, those properties keep whatever a newly created
    /// TieMatchConfig holds, so a round trip returns zero only if that is the starting value.
    /// </summary>
    private static void Write(TieMatchConfig obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMatchConfig))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMatchConfig), obj.GetType());

        var val1 = obj.Mode;
        // Wire numbers for TakeItEasyMode are Normal 0, Puzzle 1, Progress 2, Versus 3. Any other value
        // throws rather than writing an unmapped number.
        if (val1 != TakeItEasyMode.Normal)
        {
            // The header is written only after the default check has passed, so Mode Normal leaves
            // no bytes at all. Example: Mode Progress writes the header byte 0x08, since (1 << 3)
            // | 0 is 8, then the varint 2.
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            var val = val1;
            if (val == TakeItEasyMode.Normal)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == TakeItEasyMode.Puzzle)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == TakeItEasyMode.Progress)
                ProtoWriter.WriteInt32(2, writer);
            else if (val == TakeItEasyMode.Versus)
                ProtoWriter.WriteInt32(3, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        // The counts are signed ints and only exact zero is skipped, so a negative value is
        // written. As an int32 varint a negative number is sign-extended and takes ten bytes,
        // while values from 1 to 127 take one byte after the header.
        int val2 = obj.FieldCount;
        if (val2 != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }

        int val3 = obj.PlayerCount;
        if (val3 != 0)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val3, writer);
        }

        // Fields 2 to 6 each follow the same zero-skipping rule on their own, so setting any
        // single one to zero drops just that field and leaves the others on the wire unchanged.
        int val4 = obj.Rounds;
        if (val4 != 0)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val4, writer);
        }

        int val5 = obj.Option;
        if (val5 != 0)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val5, writer);
        }

        int val6 = obj.TimeLimit;
        if (val6 != 0)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val6, writer);
        }

        // PeerMapping is written unpacked, one header per non-null string, in array order.
        string[] val7 = obj.PeerMapping;
        if (val7 != null)
        {
            var list = val7;
            foreach (var val in list)
            {
                // Null entries are dropped rather than written, so the array reads back shorter
                // with later entries shifted down: {"a", null, "b"} returns as {"a", "b"}.
                if (val == null)
                    continue;
                // Each string carries its own header, so an array of three non-null strings writes
                // three field 7 entries, each header being 0x3A since (7 << 3) | 2 is 58. The
                // reader collects an adjacent run of them into one list before building the array.
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                ProtoWriter.WriteString(val, writer);
            }
        }

        int[] val8 = obj.ColorMapping;
        // A null ColorMapping ends the method. It is the last field, so nothing after it is
        // skipped.
        if (val8 == null) return;
        {
            // ColorMapping is written unpacked as field 8, one varint per element, and unlike the
            // scalar fields an element equal to 0 is still written, so positions in the array
            // survive. Example: {0, 5} writes two entries, headers 0x40 each, and reads back into
            // an empty target as {0, 5}.
            var list = val8;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
                ProtoWriter.WriteInt32(val, writer);
            }
        }
    }

    /// <summary>
    /// Follows the same lazy creation as Read(TieContainerState). Scalar fields overwrite, while
    /// PeerMapping and ColorMapping append.
    /// </summary>
    private static TieMatchConfig Read(TieMatchConfig obj, ProtoReader reader)
    {
        // Each pass reads one header and dispatches on its number. A number outside 1 to 8 reaches
        // the default case and is skipped after the target exists, so extra fields from a newer
        // writer do not stop the read.
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            // val is declared inside the loop, so every header starts with the enum's default
            // value. It is read back only in case 1, after the mapping has either set it or
            // thrown, so the default never reaches Mode.
            TakeItEasyMode val = default(TakeItEasyMode);
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Wire numbers 0 to 3 map back to Normal, Puzzle, Progress and Versus. Any other
                    // number throws and fails the whole read.
                    var num2 = reader.ReadInt32();
                    if (num2 == 0)
                        val = TakeItEasyMode.Normal;
                    else if (num2 == 1)
                        val = TakeItEasyMode.Puzzle;
                    else if (num2 == 2)
                        val = TakeItEasyMode.Progress;
                    else if (num2 == 3)
                        val = TakeItEasyMode.Versus;
                    else reader.ThrowEnumException(typeof(TakeItEasyMode), num2);

                    var val2 = val;
                    obj.Mode = val2;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Scalar ints overwrite. When the same field appears twice, the later value
                    // wins: two field 2 entries of 3 and then 4 leave FieldCount at 4.
                    var val3 = reader.ReadInt32();
                    obj.FieldCount = val3;
                }
                    break;
                case 3:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.PlayerCount = val3;
                }
                    break;
                case 4:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.Rounds = val3;
                }
                    break;
                case 5:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.Option = val3;
                }
                    break;
                case 6:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.TimeLimit = val3;
                }
                    break;
                case 7:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Values already in PeerMapping are kept and the new ones appended. The array
                    // is always replaced, never grown in place. Example: an existing array of 2
                    // plus 3 strings read gives a new array of 5, with the old entries at 0 and 1
                    // and the new ones at 2 to 4.
                    var val4 = obj.PeerMapping;
                    string[] val5;
                    // The new strings are gathered in a list first, because the size of the
                    // combined array is known only after the run of field 7 entries has ended.
                    var list = new List<string>();
                    // TryReadFieldHeader consumes the next header only when it carries this same
                    // field number. A run of adjacent entries is therefore read in one pass. A
                    // later, non-adjacent run re-enters this case and appends again.
                    var num2 = reader.FieldNumber;
                    do
                        list.Add(reader.ReadString());
                    while (reader.TryReadFieldHeader(num2));
                    var array = val4;
                    int num3;
                    if (val4 == null) num3 = 0;
                    else num3 = array.Length;
                    num2 = num3;
                    val5 = new string[num2 + list.Count];
                    if (num2 != 0)
                        val4.CopyTo(val5, 0);
                    list.CopyTo(val5, num2);
                    var val3 = val5;
                    if (val3 != null)
                        obj.PeerMapping = val3;
                }
                    break;
                default:
                    // Field 8 is tested inside the default branch. As in the other readers, any
                    // other unknown number creates the target before skipping, so a message
                    // holding only unknown fields still returns a new TieMatchConfig.
                    if (num != 8)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchConfig();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchConfig();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        var val4 = obj.ColorMapping;
                        int[] val5;
                        var list = new List<int>();
                        // Accepts both encodings of a repeated int: one header per value, as Write
                        // emits, or a single length-delimited packed block of varints.
                        if (reader.WireType != WireType.String)
                        {
                            var fieldNumber = reader.FieldNumber;
                            do
                                list.Add(reader.ReadInt32());
                            while (reader.TryReadFieldHeader(fieldNumber));
                        }
                        else
                        {
                            // In the packed form StartSubItem bounds the reader to the block's
                            // length, and HasSubValue reports whether another varint remains
                            // before that end. Example: a field 8 block of length 2 holding the
                            // varints 4 and 7 yields {4, 7}, then EndSubItem returns to the outer
                            // message.
                            var token = ProtoReader.StartSubItem(reader);
                            while (ProtoReader.HasSubValue(WireType.Variant, reader))
                                list.Add(reader.ReadInt32());
                            ProtoReader.EndSubItem(token, reader);
                        }

                        // As with PeerMapping, old values stay first and the values just read
                        // follow them. Example: {1, 2} held and {3} read gives {1, 2, 3}.
                        int[] array = val4;
                        int num3;
                        if (val4 == null)
                            num3 = 0;
                        else
                            num3 = array.Length;
                        var num2 = num3;
                        val5 = new int[num2 + list.Count];
                        var val3 = val5;
                        if (num2 != 0)
                            val4.CopyTo(val3, 0);
                        list.CopyTo(val3, num2);
                        var val6 = val3;
                        if (val6 != null)
                            obj.ColorMapping = val6;
                    }

                    break;
            }
        }

        if (obj == null)
        {
            var newObj = new TieMatchConfig();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// There is no exact-type check here. Field 1 is written on every call with no default check. Q
    /// and R of 0 and false flags are left out.
    /// </summary>
    private static void Write(TiePositiondTile obj, ProtoWriter writer)
    {
        // A tile whose fields are all at their defaults still produces the field 1 header followed
        // by a zero-length nested message, since the nested Write emits nothing for it. On read
        // such an empty sub-item leaves the tile's fields as they were.
        var val1 = obj.Tile;
        ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
        // The nested tile passes null, so it is not part of the writer's recursion check.
        var token = ProtoWriter.StartSubItem(null, writer);
        Write(val1, writer);
        ProtoWriter.EndSubItem(token, writer);

        // Q and R are written as signed int32 varints. A negative coordinate such as -1 is written
        // at its full ten-byte length, while zero is left out and on read keeps whatever the fresh
        // tile holds.
        int val2 = obj.Q;
        if (val2 != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }

        int val3 = obj.R;
        if (val3 != 0)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val3, writer);
        }

        // Each flag is written only when true, as the varint 1 after a Variant header. False and
        // absent therefore read back the same, as the value the fresh tile starts with.
        var val4 = obj.IsFixed;
        if (val4)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(val4, writer);
        }

        var val5 = obj.AllowDrop;
        if (val5)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(val5, writer);
        }
    }

    /// <summary>
    /// Requires a non-null obj, since every field writes straight into it. Callers in this class
    /// always pass a fresh tile.
    /// </summary>
    private static TiePositiondTile Read(TiePositiondTile obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    // The current Tile is handed to Read so the nested fields merge into it, and
                    // the result is assigned back.
                    var val1 = obj.Tile;
                    var token = ProtoReader.StartSubItem(reader);
                    var val2 = Read(val1, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val = val2;
                    obj.Tile = val;
                }
                    break;
                case 2:
                {
                    // Q and R overwrite what the fresh tile holds. If the same coordinate appears
                    // twice in one tile message, the later value wins.
                    int val3 = reader.ReadInt32();
                    obj.Q = val3;
                }
                    break;
                case 3:
                {
                    int val3 = reader.ReadInt32();
                    obj.R = val3;
                }
                    break;
                case 4:
                {
                    // IsFixed and AllowDrop overwrite the tile's flags when present. Since the
                    // writer omits false, a tile written with both flags false reaches the reader
                    // with neither field, and the flags stay as the fresh tile has them.
                    var val4 = reader.ReadBoolean();
                    obj.IsFixed = val4;
                }
                    break;
                default:
                    // Field 5 (AllowDrop) is read in the else branch. Any other number is skipped.
                    if (num != 5) reader.SkipField();
                    else
                    {
                        var val4 = reader.ReadBoolean();
                        obj.AllowDrop = val4;
                    }

                    break;
            }

        return obj;
    }

    /// <summary>
    /// Enum fields are omitted at their first value: Mode Normal, PlaceMode SoloPlacement, DropMode
    /// Normal. A reader then keeps whatever the fresh TieRoundSet holds for them.
    /// </summary>
    private static void Write(TieRoundSet obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieRoundSet))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieRoundSet), obj.GetType());

        // Mode uses the same encoding and the same default rule as field 1 of TieMatchConfig, so a
        // round set and a match config carrying the same mode have identical bytes for that field.
        var val1 = obj.Mode;
        if (val1 != TakeItEasyMode.Normal)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            var val = val1;
            if (val == TakeItEasyMode.Normal)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == TakeItEasyMode.Puzzle)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == TakeItEasyMode.Progress)
                ProtoWriter.WriteInt32(2, writer);
            else if (val == TakeItEasyMode.Versus)
                ProtoWriter.WriteInt32(3, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        var val2 = obj.PlaceMode;
        // Wire numbers for TakeItEasyPlaceMode are SoloPlacement 0, FixedDrop 1, GapDrop 2. Any
        // other value throws.
        if (val2 != TakeItEasyPlaceMode.SoloPlacement)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            var val = val2;
            if (val == TakeItEasyPlaceMode.SoloPlacement)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == TakeItEasyPlaceMode.FixedDrop)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == TakeItEasyPlaceMode.GapDrop)
                ProtoWriter.WriteInt32(2, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        // The round set's tile lists sit at fields 3 and 4, not at 2 and 3 as in
        // TieContainerState, since fields 1 and 2 here hold the two modes. The element layout is
        // the same nested tile message in both classes.
        List<TiePositiondTile> val3 = obj.m_field;
        if (val3 != null)
        {
            var list = val3;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(null, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }

        List<TieTile> val4 = obj.m_feed;
        if (val4 != null)
        {
            var list = val4;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(null, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }

        // Goals use field 5, each element a nested PuzzleGoal message that in turn holds one
        // wrapper field. Example: a ScoreGoal becomes field 5 length-delimited, containing field
        // 100 length-delimited, containing field 1 with the target score.
        List<PuzzleGoal> val5 = obj.m_goal;
        if (val5 != null)
        {
            var list = val5;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                // Each goal passes itself to StartSubItem, which puts it under the writer's
                // recursion check. The tiles above pass null and are not checked.
                var token = ProtoWriter.StartSubItem(val, writer);
                // Goes through Write(PuzzleGoal), so each element holds one wrapper field naming
                // the goal's class.
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }

        float val6 = obj.TimeLimit;
        // 0f and -0f compare equal and are both omitted. NaN is not equal to 0f and is written.
        // Fixed32 stores the float's four bytes unchanged.
        if (val6 != 0f)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(val6, writer);
        }

        // ScoreMulti is an int omitted at zero, so a multiplier of 0 and an absent multiplier read
        // back alike, as the value a fresh TieRoundSet holds.
        int val7 = obj.ScoreMulti;
        if (val7 != 0)
        {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val7, writer);
        }

        var val8 = obj.DropMode;
        // Wire numbers for TieDropMode are Normal 0 and Neighbour 1. Any other value throws.
        if (val8 != TieDropMode.Normal)
        {
            ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer);
            var val = val8;
            if (val == TieDropMode.Normal)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == TieDropMode.Neighbour)
                ProtoWriter.WriteInt32(1, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        // Option here is a string, while the Option in TieMatchConfig is an int.
        string val9 = obj.Option;
        if (val9 != null)
        {
            ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
            ProtoWriter.WriteString(val9, writer);
        }

        // HelpString, like Option, is left out only when null. An empty string is still written as
        // a header and zero length, and reads back as an empty string rather than as the fresh
        // object's value.
        string val10 = obj.HelpString;
        if (val10 != null)
        {
            ProtoWriter.WriteFieldHeader(10, WireType.String, writer);
            ProtoWriter.WriteString(val10, writer);
        }
    }

    /// <summary>
    /// Follows the same lazy creation as the other readers. The three lists reuse an existing list
    /// in place and assign only a newly created one.
    /// </summary>
    private static TieRoundSet Read(TieRoundSet obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            // The three enum locals are reset on every header. Each is read only in its own case,
            // after that case's mapping has set it or thrown, so a value from one header never
            // leaks into another.
            TakeItEasyMode val = default(TakeItEasyMode);
            TakeItEasyPlaceMode val2 = default(TakeItEasyPlaceMode);
            TieDropMode dropMode = default(TieDropMode);
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var num2 = reader.ReadInt32();
                    if (num2 == 0)
                        val = TakeItEasyMode.Normal;
                    else if (num2 == 1)
                        val = TakeItEasyMode.Puzzle;
                    else if (num2 == 2)
                        val = TakeItEasyMode.Progress;
                    else if (num2 == 3)
                        val = TakeItEasyMode.Versus;
                    else reader.ThrowEnumException(typeof(TakeItEasyMode), num2);

                    var val3 = val;
                    obj.Mode = val3;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Place mode numbers map back as 0 SoloPlacement, 1 FixedDrop and 2 GapDrop.
                    // Any other number goes to ThrowEnumException, so the read stops before
                    // PlaceMode is assigned.
                    var num2 = reader.ReadInt32();
                    if (num2 == 0)
                        val2 = TakeItEasyPlaceMode.SoloPlacement;
                    else if (num2 == 1)
                        val2 = TakeItEasyPlaceMode.FixedDrop;
                    else if (num2 == 2)
                        val2 = TakeItEasyPlaceMode.GapDrop;
                    else reader.ThrowEnumException(typeof(TakeItEasyPlaceMode), num2);

                    var val4 = val2;
                    obj.PlaceMode = val4;
                }
                    break;
                case 3:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val6 = obj.m_field;
                    var val7 = val6;
                    // A missing m_field gets a new list. An existing one has the tiles appended.
                    if (val6 == null) val6 = new List<TiePositiondTile>();
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val6;
                        var tile = new TiePositiondTile();
                        var token = ProtoReader.StartSubItem(reader);
                        var val8 = Read(tile, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list.Add(val8);
                    } while (reader.TryReadFieldHeader(num2));
                    var val5 = val7 == val6 ? null : val6;
                    if (val5 != null)
                        obj.m_field = val5;
                }
                    break;
                case 4:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Feed tiles go into m_feed under field 4, with the same append-or-create rule
                    // as m_field: an existing list gains the tiles in place, and only a newly
                    // created list is assigned.
                    var val9 = obj.m_feed;
                    var val10 = val9;
                    if (val9 == null) val9 = new List<TieTile>();
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val9;
                        var tile = new TieTile();
                        var token = ProtoReader.StartSubItem(reader);
                        var val11 = Read(tile, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list.Add(val11);
                    } while (reader.TryReadFieldHeader(num2));
                    var val5 = val10 == val9 ? null : val9;
                    if (val5 != null)
                        obj.m_feed = val5;
                }
                    break;
                case 5:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Goals are appended in wire order. An existing goal list keeps its entries
                    // and gains the new ones after them, so reading the same round set twice into
                    // one object doubles the goals.
                    var val12 = obj.m_goal;
                    var val13 = val12;
                    if (val12 == null) val12 = new List<PuzzleGoal>();
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val12;
                        var token = ProtoReader.StartSubItem(reader);
                        // Goals are read from null because the concrete class is known only once
                        // the wrapper field inside is seen.
                        var val14 = Read((PuzzleGoal)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list.Add(val14);
                    } while (reader.TryReadFieldHeader(num2));
                    var val5 = val13 == val12 ? null : val12;
                    if (val5 != null)
                        obj.m_goal = val5;
                }
                    break;
                case 6:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // ReadSingle matches the Fixed32 header the writer uses.
                    var val15 = reader.ReadSingle();
                    obj.TimeLimit = val15;
                }
                    break;
                case 7:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val16 = reader.ReadInt32();
                    obj.ScoreMulti = val16;
                }
                    break;
                case 8:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Wire numbers 0 and 1 map back to Normal and Neighbour. Anything else throws.
                    var num2 = reader.ReadInt32();
                    if (num2 == 0)
                        dropMode = TieDropMode.Normal;
                    else if (num2 == 1)
                        dropMode = TieDropMode.Neighbour;
                    else reader.ThrowEnumException(typeof(TieDropMode), num2);

                    var val17 = dropMode;
                    obj.DropMode = val17;
                }
                    break;
                case 9:
                {
                    if (obj == null)
                    {
                        var newObj = new TieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val18 = reader.ReadString();
                    if (val18 != null)
                        obj.Option = val18;
                }
                    break;
                default:
                    // Field 10 (HelpString) is handled in the else branch. Other numbers are
                    // skipped.
                    if (num != 10)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieRoundSet();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieRoundSet();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        var val18 = reader.ReadString();
                        if (val18 != null)
                            obj.HelpString = val18;
                    }

                    break;
            }
        }

        if (obj == null)
        {
            var newObj = new TieRoundSet();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// There is no exact-type check here. I, J, K and DropTick of 0 and Type Tile are not written.
    /// </summary>
    private static void Write(TieTile obj, ProtoWriter writer)
    {
        // I, J and K are independent int fields, each dropped at zero. Example: a tile with I 0, J
        // 3 and K 0 writes only field 2, header 0x10 then the varint 3.
        int val1 = obj.I;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        int val2 = obj.J;
        if (val2 != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }

        int val3 = obj.K;
        if (val3 != 0)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val3, writer);
        }

        var val4 = obj.Type;
        // Wire numbers for TieTileType are Tile 0, Joker 1, Blocker 2. Any other value throws.
        if (val4 != TieTileType.Tile)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            var val = val4;
            if (val == TieTileType.Tile)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == TieTileType.Joker)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == TieTileType.Blocker)
                ProtoWriter.WriteInt32(2, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        // DropTick, like the coordinates, is omitted at zero and otherwise written as a signed
        // int32 varint, so a negative tick takes ten bytes.
        int val5 = obj.DropTick;
        if (val5 != 0)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val5, writer);
        }
    }

    /// <summary>
    /// Requires a non-null obj. Each field overwrites the value it holds, and absent fields keep
    /// it.
    /// </summary>
    private static TieTile Read(TieTile obj, ProtoReader reader)
    {
        // There is no lazy creation here, so each case writes directly into obj. An unknown field
        // is skipped without touching obj, and an empty message returns obj unchanged.
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    int val1 = reader.ReadInt32();
                    obj.I = val1;
                }
                    break;
                case 2:
                {
                    int val1 = reader.ReadInt32();
                    obj.J = val1;
                }
                    break;
                case 3:
                {
                    int val1 = reader.ReadInt32();
                    obj.K = val1;
                }
                    break;
                case 4:
                {
                    // Wire numbers 0, 1 and 2 map back to Tile, Joker and Blocker. Anything else
                    // throws.
                    int num2 = reader.ReadInt32();
                    // val2 starts at the enum default and is replaced by the mapping. For an
                    // unmapped number the throw leaves the method before Type is assigned, so obj
                    // keeps its previous Type.
                    TieTileType val2 = default(TieTileType);
                    if (num2 == 0)
                        val2 = TieTileType.Tile;
                    else if (num2 == 1)
                        val2 = TieTileType.Joker;
                    else if (num2 == 2)
                        val2 = TieTileType.Blocker;
                    else reader.ThrowEnumException(typeof(TieTileType), num2);

                    var val = val2;
                    obj.Type = val;
                }
                    break;
                default:
                    if (num != 5) reader.SkipField();
                    else
                    {
                        int val1 = reader.ReadInt32();
                        obj.DropTick = val1;
                    }

                    break;
            }

        return obj;
    }

    /// <summary>
    /// Each message class is written by its own method under its own key. This one carries only
    /// Sender.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessage obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessage))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessage), obj.GetType());

        // Sender is written only when non-null. A message with a null Sender writes no bytes at
        // all and reads back as a new TieMessage with Sender as the constructor leaves it.
        string val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }
    }

    /// <summary>
    /// Reads Sender into obj, creating obj on the first header. Repeated field 1 headers overwrite
    /// Sender, so the last one wins, and every other field number is skipped.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessage Read(TieMultiplayerProtocoll.TieMessage obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Unknown fields are skipped. Bytes of another message class read under this
                    // key keep their Sender and drop any payload.
                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessage();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Sender is field 1 and Payload is field 2, as in the other message classes. Here Payload is a
    /// plain string.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessageString obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessageString))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessageString), obj.GetType());

        string val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }

        string val2 = obj.Payload;
        if (val2 != null)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            ProtoWriter.WriteString(val2, writer);
        }
    }

    /// <summary>
    /// Reads the same Sender field as the plain message plus a string Payload in field 2, which is
    /// tested inside the default branch. A present empty Payload replaces the old one, while an
    /// absent field leaves it as it was.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessageString Read(TieMultiplayerProtocoll.TieMessageString obj,
        ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageString();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                default:
                    if (num != 2)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMultiplayerProtocoll.TieMessageString();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMultiplayerProtocoll.TieMessageString();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        var val2 = reader.ReadString();
                        if (val2 != null)
                            obj.Payload = val2;
                    }

                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessageString();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes Sender as field 1 and the TieMatchConfig as a nested field 2 message built by
    /// Write(TieMatchConfig), so that method's exact-type check also applies to the payload.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessageTieMatchConfig obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessageTieMatchConfig))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessageTieMatchConfig),
                obj.GetType());

        string val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }

        // A null payload ends the method. Sender alone is still a valid message, and on read
        // Payload stays as it was.
        global::TieMatchConfig val2 = obj.Payload;
        if (val2 == null) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            // Passing the payload puts it under the writer's recursion check.
            var token = ProtoWriter.StartSubItem(val2, writer);
            Write(val2, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    /// <summary>
    /// Reads a Sender and a nested TieMatchConfig. Repeated field 2 entries merge into the same
    /// Payload: a second entry overwrites its scalar fields and appends to its PeerMapping and
    /// ColorMapping arrays.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessageTieMatchConfig Read(TieMultiplayerProtocoll.TieMessageTieMatchConfig
        obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // The current Payload is passed in so fields merge into it. When it is null,
                    // the nested Read creates one.
                    var val2 = obj.Payload;
                    var token = ProtoReader.StartSubItem(reader);
                    var val3 = Read(val2, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val1 = val3;
                    // Read(TieMatchConfig) returns a new object when given null and does not
                    // return null in the shown code, so Payload is set whenever field 2 appears.
                    if (val1 != null)
                        obj.Payload = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchConfig();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchConfig();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes Sender and a nested TieRoundSet under field 2. The round set carries its own nested
    /// tiles and goals, so one call can produce three levels of length-prefixed sub-items.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessageTieRoundSet obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessageTieRoundSet))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessageTieRoundSet), obj.GetType());

        var val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }

        // Same layout as the match config message. Only the payload class differs.
        global::TieRoundSet val2 = obj.Payload;
        if (val2 == null) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val2, writer);
            Write(val2, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    /// <summary>
    /// Reads Sender and a TieRoundSet payload. The payload is created by the nested Read when obj
    /// has none, and merged into when it does; unknown fields are skipped.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessageTieRoundSet Read(
        TieMultiplayerProtocoll.TieMessageTieRoundSet obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Merges into the existing round set when there is one, so its lists are
                    // appended to, not replaced.
                    var val2 = obj.Payload;
                    var token = ProtoReader.StartSubItem(reader);
                    var val3 = Read(val2, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val1 = val3;
                    if (val1 != null)
                        obj.Payload = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieRoundSet();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessageTieRoundSet();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes Sender and a nested TieContainerState under field 2. The container state's own
    /// exact-type check applies to the payload, so a subclass of it throws here as well.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessageTieContainerState obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessageTieContainerState))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessageTieContainerState),
                obj.GetType());

        string val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }

        // Same layout as the match config message, with a container state payload.
        global::TieContainerState val2 = obj.Payload;
        if (val2 == null) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val2, writer);
            Write(val2, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    /// <summary>
    /// Reads Sender and a TieContainerState payload. Field 2 merges into an existing payload, so
    /// its Field and Feed lists grow by the tiles read rather than being replaced.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessageTieContainerState Read(
        TieMultiplayerProtocoll.TieMessageTieContainerState obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieContainerState();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieContainerState();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val2 = obj.Payload;
                    var token = ProtoReader.StartSubItem(reader);
                    var val3 = Read(val2, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val1 = val3;
                    if (val1 != null)
                        obj.Payload = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieContainerState();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessageTieContainerState();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes Sender and a nested TieMatchResult under field 2. The result's players are nested
    /// messages inside this nested message, each with its own length prefix.
    /// </summary>
    private static void Write(TieMultiplayerProtocoll.TieMessageTieMatchResult obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMultiplayerProtocoll.TieMessageTieMatchResult))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMultiplayerProtocoll.TieMessageTieMatchResult),
                obj.GetType());

        string val1 = obj.Sender;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(val1, writer);
        }

        // Same layout as the match config message, with a match result payload.
        global::TieMatchResult val2 = obj.Payload;
        if (val2 == null) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val2, writer);
            Write(val2, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
    }

    /// <summary>
    /// Reads Sender and a TieMatchResult payload, with field 2 merged into any payload already
    /// present and any other field skipped.
    /// </summary>
    private static TieMultiplayerProtocoll.TieMessageTieMatchResult Read(
        TieMultiplayerProtocoll.TieMessageTieMatchResult obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadString();
                    if (val1 != null)
                        obj.Sender = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val2 = obj.Payload;
                    var token = ProtoReader.StartSubItem(reader);
                    // An existing payload is merged into, so its player array grows by the players
                    // read here.
                    var val3 = Read(val2, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val1 = val3;
                    if (val1 != null)
                        obj.Payload = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMultiplayerProtocoll.TieMessageTieMatchResult();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Nested objects and arrays are written only when non-null, and the flags only when true.
    /// </summary>
    private static void Write(Savegame obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::Savegame))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Savegame), obj.GetType());

        // PuzzleInventar, AchievementTracker and the help text store are nested messages under
        // fields 1, 2 and 5. A null member writes nothing, and on read that member stays as
        // Savegame starts with it.
        IdStorrage val1 = obj.PuzzleInventar;
        if (val1 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val1, writer);
            Write(val1, writer);
            ProtoWriter.EndSubItem(token, writer);
        }

        Tracker val2 = obj.AchievementTracker;
        if (val2 != null)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val2, writer);
            Write(val2, writer);
            ProtoWriter.EndSubItem(token, writer);
        }

        // Scores are written unpacked, one header per value. An empty array writes nothing, and on
        // read the array keeps the value Savegame starts with.
        int[] val3 = obj.m_progressiveScores;
        if (val3 != null)
        {
            var list = val3;
            foreach (var val in list)
            {
                // Each score is its own field 3 entry, zeros included, so array positions survive.
                // Example: {0, 40} writes two entries and reads back as {0, 40}.
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(val, writer);
            }
        }

        // Field 4 holds the maxima with the same unpacked layout as field 3. The two arrays are
        // written independently, so nothing on the wire ties their lengths together.
        int[] val4 = obj.m_progressiveScoresMaximum;
        if (val4 != null)
        {
            var list = val4;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
                ProtoWriter.WriteInt32(val, writer);
            }
        }

        StringStorrage val5 = obj.AlreadyDisplayedHelptextsInventar;
        if (val5 != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(val5, writer);
            Write(val5, writer);
            ProtoWriter.EndSubItem(token, writer);
        }

        // The two flags are written only when true, as varint 1. False leaves no field, and on
        // read the flag keeps the value a fresh Savegame holds.
        var val6 = obj.AlreadySeenThemePopup;
        if (val6)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(val6, writer);
        }

        // ProgressiveFinished is the last field, so returning early on false skips nothing.
        var val7 = obj.ProgressiveFinished;
        if (!val7) return;
        {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(val7, writer);
        }
    }

    /// <summary>
    /// Reads a savegame with the lazy creation used throughout. Nested storage objects merge into
    /// what Savegame already holds, the two score arrays are replaced by each run, and the flags
    /// overwrite.
    /// </summary>
    private static Savegame Read(Savegame obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Read merges into the existing PuzzleInventar when there is one, so its id
                    // list is appended to.
                    var val1 = obj.PuzzleInventar;
                    var token = ProtoReader.StartSubItem(reader);
                    var val2 = Read(val1, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val = val2;
                    if (val != null)
                        obj.PuzzleInventar = val;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = obj.AchievementTracker;
                    var token = ProtoReader.StartSubItem(reader);
                    // The tracker is read into the existing one when present, so its m_storage
                    // gains entries instead of being rebuilt; when AchievementTracker is null, the
                    // nested Read creates a Tracker.
                    var val4 = Read(val3, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val = val4;
                    if (val != null)
                        obj.AchievementTracker = val;
                }
                    break;
                case 3:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Each run of field 3 sets m_progressiveScores to just that run's values. An
                    // existing array is not kept. Example: 3 scores held and 2 read leave 2.
                    int[] val6;
                    var list = new List<int>();
                    // Accepts values written one header each as well as a packed block.
                    if (reader.WireType != WireType.String)
                    {
                        var num2 = reader.FieldNumber;
                        do
                            list.Add(reader.ReadInt32());
                        while (reader.TryReadFieldHeader(num2));
                    }
                    else
                    {
                        var token2 = ProtoReader.StartSubItem(reader);
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                            list.Add(reader.ReadInt32());
                        ProtoReader.EndSubItem(token2, reader);
                    }
                    // ToArray gives a new array holding only this run, which then replaces the
                    // field. Example: two non-adjacent runs of field 3, {1, 2} and later {3},
                    // enter this case twice and leave {3}.
                    val6 = list.ToArray();

                    var val5 = val6;
                    if (val5 != null)
                        obj.m_progressiveScores = val5;
                }
                    break;
                case 4:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Same replace rule as field 3: only the values from this run survive.
                    int[] val6;
                    var list = new List<int>();
                    if (reader.WireType != WireType.String)
                    {
                        var num2 = reader.FieldNumber;
                        do
                            list.Add(reader.ReadInt32());
                        while (reader.TryReadFieldHeader(num2));
                    }
                    else
                    {
                        var token = ProtoReader.StartSubItem(reader);
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                            list.Add(reader.ReadInt32());
                        ProtoReader.EndSubItem(token, reader);
                    }
                    val6 = list.ToArray();

                    var val5 = val6;
                    if (val5 != null)
                        obj.m_progressiveScoresMaximum = val5;
                }
                    break;
                case 5:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val7 = obj.AlreadyDisplayedHelptextsInventar;
                    var token = ProtoReader.StartSubItem(reader);
                    // The help text store merges like the other nested members: its strings are
                    // appended to m_ids of the existing store, or a new store is created when the
                    // member is null.
                    var val8 = Read(val7, reader);
                    ProtoReader.EndSubItem(token, reader);
                    var val = val8;
                    if (val != null)
                        obj.AlreadyDisplayedHelptextsInventar = val;
                }
                    break;
                case 6:
                {
                    if (obj == null)
                    {
                        var newObj = new Savegame();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val9 = reader.ReadBoolean();
                    obj.AlreadySeenThemePopup = val9;
                }
                    break;
                default:
                    if (num != 7)
                    {
                        if (obj == null)
                        {
                            var newObj = new Savegame();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new Savegame();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        var val9 = reader.ReadBoolean();
                        obj.ProgressiveFinished = val9;
                    }

                    break;
            }

        if (obj == null)
        {
            var newObj = new Savegame();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Tracker holds one list. A null list writes an empty message.
    /// </summary>
    private static void Write(Tracker obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::Tracker))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Tracker), obj.GetType());

        // Entries are written in list order and read back appended in that order.
        List<Tracker.Track> val1 = obj.m_storage;
        if (val1 == null) return;
        {
            var list = val1;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(val, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }

    /// <summary>
    /// Reads track entries from field 1 only, and other numbers are skipped. The list is created
    /// only when m_storage is null and is then assigned; an existing list gains the new tracks in
    /// place.
    /// </summary>
    private static Tracker Read(Tracker obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new Tracker();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = obj.m_storage;
                    var val2 = val1;
                    if (val1 == null) val1 = new List<Tracker.Track>();
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val1;
                        var token = ProtoReader.StartSubItem(reader);
                        // Each entry is read from null, so it gets a new Track. The list keeps
                        // wire order, duplicates included.
                        var val3 = Read((Tracker.Track)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list.Add(val3);
                    } while (reader.TryReadFieldHeader(num2));
                    // An existing m_storage is appended to in place. Reading into a Tracker that
                    // already has entries adds to them.
                    var val = val2 == val1 ? null : val1;
                    if (val != null)
                        obj.m_storage = val;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new Tracker();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new Tracker();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes one track entry: m_ident as an int varint in field 1 and m_value as a four-byte float
    /// in field 2, header 0x15 since (2 &lt;&lt; 3) | 5 is 21. A zero m_ident is left out.
    /// </summary>
    private static void Write(Tracker.Track obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::Tracker.Track))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Tracker.Track), obj.GetType());

        int val1 = obj.m_ident;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        // An m_value of 0f, or -0f, is omitted and comes back as whatever a new Track holds.
        float val2 = obj.m_value;
        if (val2 == 0f) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(val2, writer);
        }
    }

    /// <summary>
    /// Reads m_ident and m_value into obj or into a Track created on the first header. A Track
    /// message with neither field still comes back as a new Track, made after the loop.
    /// </summary>
    private static Tracker.Track Read(Tracker.Track obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new Tracker.Track();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.m_ident = val3;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new Tracker.Track();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadSingle();
                    obj.m_value = val3;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new Tracker.Track();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new Tracker.Track();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes m_ids as unpacked field 1 varints. Zero ids are kept, since only a null list writes
    /// nothing. Example: {0, 7} writes two entries, headers 0x08 each.
    /// </summary>
    private static void Write(IdStorrage obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::IdStorrage))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::IdStorrage), obj.GetType());

        // Ids are written unpacked, one header per value, in list order.
        List<int> val1 = obj.m_ids;
        if (val1 == null) return;
        {
            var list = val1;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
                ProtoWriter.WriteInt32(val, writer);
            }
        }
    }

    /// <summary>
    /// Reads ids into obj or a new IdStorrage. Field numbers other than 1 are skipped after the
    /// target exists, so an IdStorrage message with only unknown fields returns an empty storage
    /// rather than null.
    /// </summary>
    private static IdStorrage Read(IdStorrage obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new IdStorrage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Ids are added in place to an existing list. Duplicates are kept: {1, 2} held
                    // plus {2, 3} read gives {1, 2, 2, 3}.
                    var val1 = obj.m_ids;
                    var val2 = val1;
                    if (val1 == null) val1 = new List<int>();
                    // Handles both the unpacked form this class writes and a packed block.
                    if (reader.WireType != WireType.String)
                    {
                        var num2 = reader.FieldNumber;
                        do
                            val1.Add(reader.ReadInt32());
                        while (reader.TryReadFieldHeader(num2));
                    }
                    else
                    {
                        var token = ProtoReader.StartSubItem(reader);
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                            val1.Add(reader.ReadInt32());
                        ProtoReader.EndSubItem(token, reader);
                    }

                    var val = val2 == val1 ? null : val1;
                    if (val != null)
                        obj.m_ids = val;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new IdStorrage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new IdStorrage();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes each owned item as a nested field 1 message in list order. A null list writes an
    /// empty message, which reads back as an Inventory whose item list is as a fresh Inventory
    /// holds it.
    /// </summary>
    private static void Write(Inventory obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::Inventory))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Inventory), obj.GetType());

        List<Inventory.OwnedItem> val1 = obj.m_itemStorrage;
        if (val1 == null) return;
        {
            var list = val1;
            // Each item is its own element. An item with id 0 and count 0 is written as an empty
            // element and still counts toward the list length.
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(val, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }

    /// <summary>
    /// Reads owned items and appends them to m_itemStorrage. Nothing here merges entries by item
    /// id, so the same id can appear more than once, and reading into a filled inventory adds to
    /// it.
    /// </summary>
    private static Inventory Read(Inventory obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new Inventory();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = obj.m_itemStorrage;
                    var val2 = val1;
                    if (val1 == null) val1 = new List<Inventory.OwnedItem>();
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list = val1;
                        var token = ProtoReader.StartSubItem(reader);
                        // Items are read from null, so each becomes a new OwnedItem appended to
                        // the list.
                        var val3 = Read((Inventory.OwnedItem)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list.Add(val3);
                    } while (reader.TryReadFieldHeader(num2));
                    var val = val2 == val1 ? null : val1;
                    if (val != null)
                        obj.m_itemStorrage = val;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new Inventory();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new Inventory();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes one owned item: m_itemId as field 1 and m_count as field 2, both int varints, and an
    /// item id of 0 is left out like the count.
    /// </summary>
    private static void Write(Inventory.OwnedItem obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::Inventory.OwnedItem))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Inventory.OwnedItem), obj.GetType());

        int val1 = obj.m_itemId;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        int val2 = obj.m_count;
        // A count of 0 is omitted and reads back as the value a new OwnedItem holds.
        if (val2 == 0) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }
    }

    /// <summary>
    /// Reads an owned item into obj or a new one. A count of -1 arrives as a ten-byte varint and
    /// ReadInt32 turns it back into -1, so negative counts survive the round trip.
    /// </summary>
    private static Inventory.OwnedItem Read(Inventory.OwnedItem obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new Inventory.OwnedItem();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.m_itemId = val3;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new Inventory.OwnedItem();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.m_count = val3;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new Inventory.OwnedItem();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new Inventory.OwnedItem();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes a goal as exactly one wrapper field whose number names the concrete class: 100
    /// ScoreGoal, 200 SolveAxialCountGoal, 300 SolveLineGoal, 400 SolveValueCountGoal, 500
    /// TimeGoal. A plain PuzzleGoal writes no field at all. Any other class throws. A type deriving
    /// from one of the five matches its parent's branch here and then throws in that parent's
    /// Write, which accepts only its exact class.
    /// </summary>
    private static void Write(PuzzleGoal obj, ProtoWriter writer)
    {
        // The subclasses are tested in a fixed order, ScoreGoal first and TimeGoal last, and the
        // first match wins. The wrapper's StartSubItem passes null, so the goal is not checked for
        // recursion here; Write(TieRoundSet) already passed the goal itself when it opened the
        // outer sub-item.
        global::ScoreGoal val1 = obj as global::ScoreGoal;
        if (obj is global::ScoreGoal)
        {
            // The field 100 header with wire type 2 is the varint 802, since (100 << 3) | 2 is
            // 802, and it takes two bytes. Inside the sub-item the ScoreGoal writes its own field
            // 1.
            ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
            var token = ProtoWriter.StartSubItem(null, writer);
            Write(val1, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        else
        {
            global::SolveAxialCountGoal val2 = obj as global::SolveAxialCountGoal;
            if (obj is global::SolveAxialCountGoal)
            {
                ProtoWriter.WriteFieldHeader(200, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(null, writer);
                Write(val2, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
            else
            {
                global::SolveLineGoal val3 = obj as global::SolveLineGoal;
                if (obj is global::SolveLineGoal)
                {
                    ProtoWriter.WriteFieldHeader(300, WireType.String, writer);
                    var token = ProtoWriter.StartSubItem(null, writer);
                    Write(val3, writer);
                    ProtoWriter.EndSubItem(token, writer);
                }
                else
                {
                    global::SolveValueCountGoal val4 = obj as global::SolveValueCountGoal;
                    if (obj is global::SolveValueCountGoal)
                    {
                        ProtoWriter.WriteFieldHeader(400, WireType.String, writer);
                        var token = ProtoWriter.StartSubItem(null, writer);
                        Write(val4, writer);
                        ProtoWriter.EndSubItem(token, writer);
                    }
                    else
                    {
                        global::TimeGoal val5 = obj as global::TimeGoal;
                        if (obj is global::TimeGoal)
                        {
                            // Field 500 gives the header (500 << 3) | 2, which is 4002, also
                            // written as two varint bytes, followed by the length of the TimeGoal
                            // body.
                            ProtoWriter.WriteFieldHeader(500, WireType.String, writer);
                            var token = ProtoWriter.StartSubItem(null, writer);
                            Write(val5, writer);
                            ProtoWriter.EndSubItem(token, writer);
                        }
                        else
                        {
                            // A bare PuzzleGoal has no fields of its own, so it is encoded as an
                            // empty message and reads back as a new PuzzleGoal.
                            if (obj.GetType() != typeof(global::PuzzleGoal))
                                TypeModel.ThrowUnexpectedSubtype(typeof(global::PuzzleGoal), obj.GetType());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The concrete class of the result is decided by the wrapper field number, not by the object
    /// passed in. The caller may pass null or an existing goal. An empty message, or one holding
    /// only unknown fields, yields a plain PuzzleGoal.
    /// </summary>
    private static PuzzleGoal Read(PuzzleGoal obj, ProtoReader reader)
    {
        // Several wrapper fields in one message are read in turn, each acting on obj as the one
        // before left it. Example: field 100 followed by field 500 first yields a ScoreGoal, which
        // the 500 case then converts into a TimeGoal through Merge.
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 100:
                {
                    // With no existing object, the subclass Read below creates the instance
                    // itself. With one of the right class, the fields merge into it.
                    if (obj == null || obj is global::ScoreGoal)
                    {
                    }
                    else
                    {
                        // The existing goal is of another class, so Merge carries it over to a new
                        // ScoreGoal, which then replaces obj. NoteObject registers the new
                        // instance with the reader before the merge.
                        var val1 = reader;
                        var val2 = obj;
                        var val3 = new global::ScoreGoal();
                        ProtoReader.NoteObject(val3, reader);
                        obj = ProtoReader.Merge(val1, val2, val3) as PuzzleGoal;
                    }

                    var val4 = obj as global::ScoreGoal;
                    var token = ProtoReader.StartSubItem(reader);
                    var val5 = Read(val4, reader);
                    ProtoReader.EndSubItem(token, reader);
                    // The subclass Read returns a new instance when given null, so obj must take
                    // its result rather than keep the cast value.
                    obj = val5;
                }
                    break;
                case 200:
                {
                    if (obj == null || obj is global::SolveAxialCountGoal)
                    {
                    }
                    else
                    {
                        // Same conversion as for field 100, here to SolveAxialCountGoal.
                        var val6 = reader;
                        var val7 = obj;
                        var val8 = new global::SolveAxialCountGoal();
                        ProtoReader.NoteObject(val8, reader);
                        obj = ProtoReader.Merge(val6, val7, val8) as PuzzleGoal;
                    }

                    var val9 = obj as global::SolveAxialCountGoal;
                    var token = ProtoReader.StartSubItem(reader);
                    var val10 = Read(val9, reader);
                    ProtoReader.EndSubItem(token, reader);
                    obj = val10;
                }
                    break;
                case 300:
                {
                    if (obj == null || obj is global::SolveLineGoal)
                    {
                    }
                    else
                    {
                        // Same conversion as for field 100, here to SolveLineGoal.
                        var val11 = reader;
                        var val12 = obj;
                        var val13 = new global::SolveLineGoal();
                        ProtoReader.NoteObject(val13, reader);
                        obj = ProtoReader.Merge(val11, val12, val13) as PuzzleGoal;
                    }

                    var val14 = obj as global::SolveLineGoal;
                    var token = ProtoReader.StartSubItem(reader);
                    var val15 = Read(val14, reader);
                    ProtoReader.EndSubItem(token, reader);
                    obj = val15;
                }
                    break;
                case 400:
                {
                    if (obj == null || obj is global::SolveValueCountGoal)
                    {
                    }
                    else
                    {
                        // Same conversion as for field 100, here to SolveValueCountGoal.
                        var val16 = reader;
                        var val17 = obj;
                        var val18 = new global::SolveValueCountGoal();
                        ProtoReader.NoteObject(val18, reader);
                        obj = ProtoReader.Merge(val16, val17, val18) as PuzzleGoal;
                    }

                    var val19 = obj as global::SolveValueCountGoal;
                    var token = ProtoReader.StartSubItem(reader);
                    var val20 = Read(val19, reader);
                    ProtoReader.EndSubItem(token, reader);
                    obj = val20;
                }
                    break;
                default:
                    // Field 500 (TimeGoal) is handled below this check. Every other number is
                    // skipped, so a message with goal tags not listed here still loads, as a plain
                    // PuzzleGoal if nothing else was read.
                    if (num != 500)
                    {
                        if (obj == null)
                        {
                            var newObj = new global::PuzzleGoal();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                        // This break leaves the switch, so the TimeGoal block below runs only when
                        // the number is exactly 500.
                        break;
                    }
                    {
                        if (obj == null || obj is global::TimeGoal)
                        {
                        }
                        else
                        {
                            // Same conversion as for field 100, here to TimeGoal.
                            var val21 = reader;
                            var val22 = obj;
                            var val23 = new global::TimeGoal();
                            ProtoReader.NoteObject(val23, reader);
                            obj = ProtoReader.Merge(val21, val22, val23) as PuzzleGoal;
                        }

                        var val24 = obj as global::TimeGoal;
                        var token = ProtoReader.StartSubItem(reader);
                        var val25 = Read(val24, reader);
                        ProtoReader.EndSubItem(token, reader);
                        obj = val25;
                    }

                    break;
            }

        if (obj == null)
        {
            var newObj = new global::PuzzleGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes a ScoreGoal body, which holds only m_targetScore as field 1. The body sits inside the
    /// field 100 wrapper opened by Write(PuzzleGoal).
    /// </summary>
    private static void Write(ScoreGoal obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::ScoreGoal))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::ScoreGoal), obj.GetType());

        int val1 = obj.m_targetScore;
        // A target score of 0 is omitted, leaving an empty ScoreGoal body inside its wrapper
        // field.
        if (val1 == 0) return;
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }
    }

    /// <summary>
    /// Reads a ScoreGoal body into obj or a new ScoreGoal. Reached through the field 100 wrapper
    /// with obj null, the instance is made on the first header or, for an empty body, after the
    /// loop.
    /// </summary>
    private static ScoreGoal Read(ScoreGoal obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new global::ScoreGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    int val2 = reader.ReadInt32();
                    obj.m_targetScore = val2;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new global::ScoreGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new global::ScoreGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes a SolveAxialCountGoal body: the axis as field 1, written only when not I, and
    /// m_targetCount as field 2, written only when not zero.
    /// </summary>
    private static void Write(SolveAxialCountGoal obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::SolveAxialCountGoal))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::SolveAxialCountGoal), obj.GetType());

        var val1 = obj.m_axial;
        // Wire numbers for HexAxial are I 0, J 1, K 2. I is the omitted default, and any other
        // value throws.
        if (val1 != HexAxial.I)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            var val = val1;
            if (val == HexAxial.I)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == HexAxial.J)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == HexAxial.K)
                ProtoWriter.WriteInt32(2, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        int val2 = obj.m_targetCount;
        if (val2 == 0) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }
    }

    /// <summary>
    /// Reads an axial count body, creating the goal on the first field. The axis is field 1 and the
    /// count field 2; both overwrite, and any other field is skipped.
    /// </summary>
    private static SolveAxialCountGoal Read(SolveAxialCountGoal obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveAxialCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Wire numbers 0 to 2 map back to I, J and K. Anything else throws.
                    var num4 = reader.ReadInt32();
                    HexAxial val6 = default(HexAxial);
                    if (num4 == 0)
                        val6 = HexAxial.I;
                    else if (num4 == 1)
                        val6 = HexAxial.J;
                    else if (num4 == 2)
                        val6 = HexAxial.K;
                    else reader.ThrowEnumException(typeof(HexAxial), num4);

                    var val7 = val6;
                    obj.m_axial = val7;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveAxialCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    int val8 = reader.ReadInt32();
                    obj.m_targetCount = val8;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new global::SolveAxialCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new global::SolveAxialCountGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// SolveLineGoal uses the same two-field layout as SolveAxialCountGoal, with m_lineId in field
    /// 2, so only the wrapper number tells them apart. Example: axis J and value 4 inside wrapper
    /// 300 is a line goal; the same body inside wrapper 200 is an axial count goal with count 4.
    /// </summary>
    private static void Write(SolveLineGoal obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::SolveLineGoal))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::SolveLineGoal), obj.GetType());

        var val1 = obj.m_axial;
        // Same axial encoding as SolveAxialCountGoal. I is omitted.
        if (val1 != HexAxial.I)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            var val = val1;
            if (val == HexAxial.I)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == HexAxial.J)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == HexAxial.K)
                ProtoWriter.WriteInt32(2, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }

        int val2 = obj.m_lineId;
        if (val2 == 0) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }
    }

    /// <summary>
    /// Reads a line goal body with the same axis mapping and lazy creation as the axial count
    /// reader; field 2 sets m_lineId.
    /// </summary>
    private static SolveLineGoal Read(SolveLineGoal obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveLineGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var num4 = reader.ReadInt32();
                    HexAxial val6 = default(HexAxial);
                    if (num4 == 0)
                        val6 = HexAxial.I;
                    else if (num4 == 1)
                        val6 = HexAxial.J;
                    else if (num4 == 2)
                        val6 = HexAxial.K;
                    else reader.ThrowEnumException(typeof(HexAxial), num4);

                    var val7 = val6;
                    obj.m_axial = val7;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveLineGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    int val8 = reader.ReadInt32();
                    obj.m_lineId = val8;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new global::SolveLineGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new global::SolveLineGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Field 1 here carries a plain int rather than an axis number, so m_value may be any int,
    /// negatives included, with no enum mapping and no throw.
    /// </summary>
    private static void Write(SolveValueCountGoal obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::SolveValueCountGoal))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::SolveValueCountGoal), obj.GetType());

        // m_value and m_targetCount are omitted at 0.
        int val1 = obj.m_value;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        int val2 = obj.m_targetCount;
        if (val2 == 0) return;
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }
    }

    /// <summary>
    /// Reads a value count body. Both fields overwrite, a repeated field keeps its last value, and
    /// unknown fields are skipped.
    /// </summary>
    private static SolveValueCountGoal Read(SolveValueCountGoal obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveValueCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.m_value = val3;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new global::SolveValueCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val3 = reader.ReadInt32();
                    obj.m_targetCount = val3;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new global::SolveValueCountGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new global::SolveValueCountGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes a TimeGoal body holding only m_targetTime as field 1. The float header is (1 &lt;&lt;
    /// 3) | 5, the byte 0x0D, followed by four bytes.
    /// </summary>
    private static void Write(TimeGoal obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TimeGoal))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TimeGoal), obj.GetType());

        // A target time of 0f is omitted. It is stored as Fixed32, four bytes exactly.
        float val1 = obj.m_targetTime;
        if (val1 == 0f) return;
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(val1, writer);
        }
    }

    /// <summary>
    /// Reads the target time with ReadSingle. Negative and NaN times are stored as read, since no
    /// range is checked here.
    /// </summary>
    private static TimeGoal Read(TimeGoal obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new global::TimeGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadSingle();
                    obj.m_targetTime = val1;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new global::TimeGoal();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new global::TimeGoal();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes the enum as field 1. Unlike the property writes above, the first value (Normal) is
    /// written too. Any unmapped value throws.
    /// </summary>
    private static void Write(TakeItEasyMode val, ProtoWriter writer)
    {
        // Wraps the enum as a one-field message, field 1, for when the model serializes a
        // TakeItEasyMode on its own. Example: Progress writes the bytes 0x08 0x02.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == TakeItEasyMode.Normal)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == TakeItEasyMode.Puzzle)
            ProtoWriter.WriteInt32(1, writer);
        else if (val1 == TakeItEasyMode.Progress)
            ProtoWriter.WriteInt32(2, writer);
        else if (val1 == TakeItEasyMode.Versus)
            ProtoWriter.WriteInt32(3, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// The incoming val is not used. The result depends only on the number read, 0 to 3, and any
    /// other number throws.
    /// </summary>
    private static TakeItEasyMode Read(TakeItEasyMode val, ProtoReader reader)
    {
        // This reader has no header loop; it reads a single varint, so the reader must already be
        // past the field header when it is called.
        TakeItEasyMode val1 = default(TakeItEasyMode);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = TakeItEasyMode.Normal;
        else if (num == 1)
            val1 = TakeItEasyMode.Puzzle;
        else if (num == 2)
            val1 = TakeItEasyMode.Progress;
        else if (num == 3)
            val1 = TakeItEasyMode.Versus;
        else reader.ThrowEnumException(typeof(TakeItEasyMode), num);

        return val1;
    }

    /// <summary>
    /// Same pattern for TakeItEasyPlaceMode, with wire numbers 0 to 2.
    /// </summary>
    private static void Write(TakeItEasyPlaceMode val, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == TakeItEasyPlaceMode.SoloPlacement)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == TakeItEasyPlaceMode.FixedDrop)
            ProtoWriter.WriteInt32(1, writer);
        else if (val1 == TakeItEasyPlaceMode.GapDrop)
            ProtoWriter.WriteInt32(2, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// Reads one varint and maps 0, 1 and 2 back to SoloPlacement, FixedDrop and GapDrop. As with
    /// the mode reader, the val argument plays no part in the result.
    /// </summary>
    private static TakeItEasyPlaceMode Read(TakeItEasyPlaceMode val, ProtoReader reader)
    {
        TakeItEasyPlaceMode val1 = default(TakeItEasyPlaceMode);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = TakeItEasyPlaceMode.SoloPlacement;
        else if (num == 1)
            val1 = TakeItEasyPlaceMode.FixedDrop;
        else if (num == 2)
            val1 = TakeItEasyPlaceMode.GapDrop;
        else reader.ThrowEnumException(typeof(TakeItEasyPlaceMode), num);

        return val1;
    }

    /// <summary>
    /// Same pattern for TieDropMode, with wire numbers 0 and 1.
    /// </summary>
    private static void Write(TieDropMode val, ProtoWriter writer)
    {
        // Drop mode as a one-field message. Neighbour writes 0x08 0x01, and Normal, which the
        // property writers omit, is written here as 0x08 0x00.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == TieDropMode.Normal)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == TieDropMode.Neighbour)
            ProtoWriter.WriteInt32(1, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// Maps 0 and 1 back to Normal and Neighbour; 2 or any other number goes to ThrowEnumException.
    /// </summary>
    private static TieDropMode Read(TieDropMode val, ProtoReader reader)
    {
        TieDropMode val1 = default(TieDropMode);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = TieDropMode.Normal;
        else if (num == 1)
            val1 = TieDropMode.Neighbour;
        else reader.ThrowEnumException(typeof(TieDropMode), num);

        return val1;
    }

    /// <summary>
    /// Same pattern for TieTileType, with wire numbers 0 to 2.
    /// </summary>
    private static void Write(TieTileType val, ProtoWriter writer)
    {
        // Tile type as a one-field message. Blocker writes 0x08 0x02, and Tile is written as 0x08
        // 0x00 rather than omitted.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == TieTileType.Tile)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == TieTileType.Joker)
            ProtoWriter.WriteInt32(1, writer);
        else if (val1 == TieTileType.Blocker)
            ProtoWriter.WriteInt32(2, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// Maps 0 to 2 back to Tile, Joker and Blocker; the incoming val is not consulted.
    /// </summary>
    private static TieTileType Read(TieTileType val, ProtoReader reader)
    {
        TieTileType val1 = default(TieTileType);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = TieTileType.Tile;
        else if (num == 1)
            val1 = TieTileType.Joker;
        else if (num == 2)
            val1 = TieTileType.Blocker;
        else reader.ThrowEnumException(typeof(TieTileType), num);

        return val1;
    }

    /// <summary>
    /// Rounds and LastValidRound are omitted at 0, and PlayerMode at SinglePlayer. Null player
    /// entries are skipped.
    /// </summary>
    private static void Write(TieMatchResult obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMatchResult))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMatchResult), obj.GetType());

        int val1 = obj.Rounds;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        int val2 = obj.LastValidRound;
        if (val2 != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }

        TieMatchResult.PlayerMatch[] val3 = obj.m_players;
        if (val3 != null)
        {
            var list = val3;
            foreach (var val in list)
            {
                // A null player is dropped, so the array reads back shorter and later players move
                // down one index.
                if (val == null)
                    continue;
                ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
                var token = ProtoWriter.StartSubItem(val, writer);
                Write(val, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }

        // Metadata is a free string in field 4, written unless null, so an empty string still
        // produces a header and zero length.
        string val4 = obj.Metadata;
        if (val4 != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(val4, writer);
        }

        var val5 = obj.PlayerMode;
        if (val5 != PlayerMode.SinglePlayer)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
            var val = val5;
            // Wire numbers for PlayerMode are SinglePlayer 0, Multiplayer 1, SinglePlayerVsAi 2. Any
            // other value throws.
            if (val == PlayerMode.SinglePlayer)
                ProtoWriter.WriteInt32(0, writer);
            else if (val == PlayerMode.Multiplayer)
                ProtoWriter.WriteInt32(1, writer);
            else if (val == PlayerMode.SinglePlayerVsAi)
                ProtoWriter.WriteInt32(2, writer);
            else ProtoWriter.ThrowEnumException(writer, val);
        }
    }

    /// <summary>
    /// Reads a match result: Rounds and LastValidRound overwrite, players append to m_players,
    /// Metadata replaces when present, and PlayerMode maps back from its wire number.
    /// </summary>
    private static TieMatchResult Read(TieMatchResult obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            // val is reset on each pass and used only by the PlayerMode case, after that case's
            // mapping has set it or thrown.
            PlayerMode val = default(PlayerMode);
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadInt32();
                    obj.Rounds = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadInt32();
                    obj.LastValidRound = val1;
                }
                    break;
                case 3:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Players read here are appended after any already in m_players. Example: 1
                    // held and 2 read gives a new array of 3.
                    var val3 = obj.m_players;
                    TieMatchResult.PlayerMatch[] val5;
                    var list = new List<TieMatchResult.PlayerMatch>();
                    // Player entries are nested messages, so there is no packed branch here as
                    // there is for the int and bool arrays; an adjacent run of field 3 entries is
                    // gathered in one pass.
                    var num2 = reader.FieldNumber;
                    do
                    {
                        var list2 = list;
                        var token = ProtoReader.StartSubItem(reader);
                        // Each player is read from null, so it gets a new PlayerMatch.
                        var val4 = Read((TieMatchResult.PlayerMatch)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list2.Add(val4);
                    } while (reader.TryReadFieldHeader(num2));
                    var array = val3;
                    int num3;
                    if (val3 == null) num3 = 0;
                    else num3 = array.Length;
                    num2 = num3;
                    val5 = new TieMatchResult.PlayerMatch[num2 + list.Count];
                    if (num2 != 0)
                        val3.CopyTo(val5, 0);
                    list.CopyTo(val5, num2);
                    var val6 = val5;
                    if (val6 != null)
                        obj.m_players = val6;
                }
                    break;
                case 4:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val7 = reader.ReadString();
                    if (val7 != null)
                        obj.Metadata = val7;
                }
                    break;
                default:
                    if (num != 5)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchResult();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchResult();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        // Wire numbers 0 to 2 map back to SinglePlayer, Multiplayer and
                        // SinglePlayerVsAi. Anything else throws.
                        var num5 = reader.ReadInt32();
                        if (num5 == 0)
                            val = PlayerMode.SinglePlayer;
                        else if (num5 == 1)
                            val = PlayerMode.Multiplayer;
                        else if (num5 == 2)
                            val = PlayerMode.SinglePlayerVsAi;
                        else reader.ThrowEnumException(typeof(PlayerMode), num5);

                        var val2 = val;
                        obj.PlayerMode = val2;
                    }

                    break;
            }
        }

        if (obj == null)
        {
            var newObj = new TieMatchResult();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Writes the stored strings as field 1 entries, one per element in list order. An empty string
    /// is written as a header and zero length.
    /// </summary>
    private static void Write(StringStorrage obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::StringStorrage))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::StringStorrage), obj.GetType());

        // Strings are written one header each, in list order.
        List<string> val1 = obj.m_ids;
        if (val1 == null) return;
        {
            var list = val1;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                ProtoWriter.WriteString(val, writer);
            }
        }
    }

    /// <summary>
    /// Reads strings into m_ids. Unlike the int storage reader there is no packed branch, since
    /// strings are one per header on the wire.
    /// </summary>
    private static StringStorrage Read(StringStorrage obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new StringStorrage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    // Strings are added in place to an existing list, duplicates included.
                    var val1 = obj.m_ids;
                    var val2 = val1;
                    if (val1 == null) val1 = new List<string>();
                    var num2 = reader.FieldNumber;
                    do
                        val1.Add(reader.ReadString());
                    while (reader.TryReadFieldHeader(num2));
                    var val = val2 == val1 ? null : val1;
                    if (val != null)
                        obj.m_ids = val;
                }
                    break;
                default:
                    if (obj == null)
                    {
                        var newObj = new StringStorrage();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    reader.SkipField();
                    break;
            }

        if (obj == null)
        {
            var newObj = new StringStorrage();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    private static void Write(HexAxial val, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == HexAxial.I)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == HexAxial.J)
            ProtoWriter.WriteInt32(1, writer);
        else if (val1 == HexAxial.K)
            ProtoWriter.WriteInt32(2, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// Maps 0 to 2 back to I, J and K; the incoming val is not consulted.
    /// </summary>
    private static HexAxial Read(HexAxial val, ProtoReader reader)
    {
        HexAxial val1 = default(HexAxial);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = HexAxial.I;
        else if (num == 1)
            val1 = HexAxial.J;
        else if (num == 2)
            val1 = HexAxial.K;
        else reader.ThrowEnumException(typeof(HexAxial), num);

        return val1;
    }

    /// <summary>
    /// Arrays are written unpacked, and zero ints are omitted. An empty array writes nothing.
    /// </summary>
    private static void Write(TieMatchResult.PlayerMatch obj, ProtoWriter writer)
    {
        if (obj.GetType() != typeof(global::TieMatchResult.PlayerMatch))
            TypeModel.ThrowUnexpectedSubtype(typeof(global::TieMatchResult.PlayerMatch), obj.GetType());

        // m_playerId, m_totalScore, m_totalWins and m_colorId are scalar ints in fields 1, 2, 4
        // and 6, each dropped at zero and otherwise written as a signed varint.
        int val1 = obj.m_playerId;
        if (val1 != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val1, writer);
        }

        int val2 = obj.m_totalScore;
        if (val2 != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val2, writer);
        }

        // Round scores go out unpacked as field 3 varints with zeros kept, so element positions
        // survive. Example: {10, 0, 5} writes three entries.
        int[] val3 = obj.m_roundScore;
        if (val3 != null)
        {
            var list = val3;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
                ProtoWriter.WriteInt32(val, writer);
            }
        }

        int val4 = obj.m_totalWins;
        if (val4 != 0)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val4, writer);
        }

        // m_isWinner is written one header per element with false kept, as varint 0, so the array
        // length survives. Example: {false, true} writes 0 then 1 under field 5.
        bool[] val5 = obj.m_isWinner;
        if (val5 != null)
        {
            var list = val5;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }

        int val6 = obj.m_colorId;
        if (val6 != 0)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer);
            ProtoWriter.WriteInt32(val6, writer);
        }

        // m_solved uses the same per-element layout as m_isWinner, under field 7, and a null array
        // writes nothing.
        bool[] val7 = obj.m_solved;
        if (val7 == null) return;
        {
            var list = val7;
            foreach (var val in list)
            {
                ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
                ProtoWriter.WriteBoolean(val, writer);
            }
        }
    }

    /// <summary>
    /// Reads one player entry into obj or a new PlayerMatch. Read(TieMatchResult) passes null, so
    /// there each entry starts from a new object and the array appends below start from whatever a
    /// fresh PlayerMatch holds.
    /// </summary>
    private static TieMatchResult.PlayerMatch Read(TieMatchResult.PlayerMatch obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
            switch (num)
            {
                case 1:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadInt32();
                    obj.m_playerId = val1;
                }
                    break;
                case 2:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val1 = reader.ReadInt32();
                    obj.m_totalScore = val1;
                }
                    break;
                case 3:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    int[] val3 = obj.m_roundScore;
                    int[] val4;
                    var list = new List<int>();
                    // Accepts both unpacked values and a packed block.
                    if (reader.WireType != WireType.String)
                    {
                        var fieldNumber = reader.FieldNumber;
                        do
                            list.Add(reader.ReadInt32());
                        while (reader.TryReadFieldHeader(fieldNumber));
                    }
                    else
                    {
                        var token = ProtoReader.StartSubItem(reader);
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                            list.Add(reader.ReadInt32());
                        ProtoReader.EndSubItem(token, reader);
                    }

                    // Old scores stay first and the values read follow. Example: {10} held and
                    // {20, 30} read gives {10, 20, 30}.
                    int[] array = val3;
                    int num3;
                    if (val3 == null)
                        num3 = 0;
                    else
                        num3 = array.Length;
                    var num2 = num3;
                    val4 = new int[num2 + list.Count];
                    var val5 = val4;
                    if (num2 != 0)
                        val3.CopyTo(val5, 0);
                    list.CopyTo(val5, num2);
                    var val6 = val5;
                    if (val6 != null)
                        obj.m_roundScore = val6;
                }
                    break;
                case 4:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val7 = reader.ReadInt32();
                    obj.m_totalWins = val7;
                }
                    break;
                case 5:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    bool[] val8 = obj.m_isWinner;
                    bool[] val9;
                    var list = new List<bool>();
                    // Booleans also arrive either one per header or as a packed block.
                    if (reader.WireType != WireType.String)
                    {
                        var fieldNumber = reader.FieldNumber;
                        do
                            list.Add(reader.ReadBoolean());
                        while (reader.TryReadFieldHeader(fieldNumber));
                    }
                    else
                    {
                        var token = ProtoReader.StartSubItem(reader);
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                            list.Add(reader.ReadBoolean());
                        ProtoReader.EndSubItem(token, reader);
                    }

                    // Existing winner flags stay first, and the new ones are appended.
                    bool[] array = val8;
                    int num3;
                    if (val8 == null)
                        num3 = 0;
                    else
                        num3 = array.Length;
                    var num2 = num3;
                    val9 = new bool[num2 + list.Count];
                    var val10 = val9;
                    if (num2 != 0)
                        val8.CopyTo(val10, 0);
                    list.CopyTo(val10, num2);
                    var val6 = val10;
                    if (val6 != null)
                        obj.m_isWinner = val6;
                }
                    break;
                case 6:
                {
                    if (obj == null)
                    {
                        var newObj = new TieMatchResult.PlayerMatch();
                        ProtoReader.NoteObject(newObj, reader);
                        obj = newObj;
                    }

                    var val11 = reader.ReadInt32();
                    // m_colorId overwrites, so when field 6 appears twice the last value wins.
                    obj.m_colorId = val11;
                }
                    break;
                default:
                    if (num != 7)
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchResult.PlayerMatch();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        reader.SkipField();
                    }
                    else
                    {
                        if (obj == null)
                        {
                            var newObj = new TieMatchResult.PlayerMatch();
                            ProtoReader.NoteObject(newObj, reader);
                            obj = newObj;
                        }

                        // m_solved follows the same append rule as m_isWinner.
                        bool[] val10 = obj.m_solved;
                        bool[] val12;
                        var list = new List<bool>();
                        if (reader.WireType != WireType.String)
                        {
                            var fieldNumber = reader.FieldNumber;
                            do
                                list.Add(reader.ReadBoolean());
                            while (reader.TryReadFieldHeader(fieldNumber));
                        }
                        else
                        {
                            var token = ProtoReader.StartSubItem(reader);
                            while (ProtoReader.HasSubValue(WireType.Variant, reader))
                                list.Add(reader.ReadBoolean());
                            ProtoReader.EndSubItem(token, reader);
                        }

                        bool[] array = val10;
                        int num4;
                        if (val10 == null)
                            num4 = 0;
                        else
                            num4 = array.Length;
                        var num3 = num4;
                        val12 = new bool[num3 + list.Count];
                        var val13 = val12;
                        if (num3 != 0)
                            val10.CopyTo(val13, 0);
                        list.CopyTo(val13, num3);
                        var val14 = val13;
                        if (val14 != null)
                            obj.m_solved = val14;
                    }

                    break;
            }

        if (obj == null)
        {
            var newObj = new TieMatchResult.PlayerMatch();
            ProtoReader.NoteObject(newObj, reader);
            obj = newObj;
        }

        return obj;
    }

    /// <summary>
    /// Player mode as a one-field message. SinglePlayerVsAi writes 0x08 0x02, and SinglePlayer is
    /// written as 0x08 0x00 rather than omitted.
    /// </summary>
    private static void Write(PlayerMode val, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        var val1 = val;
        if (val1 == PlayerMode.SinglePlayer)
            ProtoWriter.WriteInt32(0, writer);
        else if (val1 == PlayerMode.Multiplayer)
            ProtoWriter.WriteInt32(1, writer);
        else if (val1 == PlayerMode.SinglePlayerVsAi)
            ProtoWriter.WriteInt32(2, writer);
        else ProtoWriter.ThrowEnumException(writer, val1);
    }

    /// <summary>
    /// Maps 0 to 2 back to SinglePlayer, Multiplayer and SinglePlayerVsAi; 3 or any other number
    /// goes to ThrowEnumException.
    /// </summary>
    private static PlayerMode Read(PlayerMode val, ProtoReader reader)
    {
        PlayerMode val1 = default(PlayerMode);
        var num = reader.ReadInt32();
        if (num == 0)
            val1 = PlayerMode.SinglePlayer;
        else if (num == 1)
            val1 = PlayerMode.Multiplayer;
        else if (num == 2)
            val1 = PlayerMode.SinglePlayerVsAi;
        else reader.ThrowEnumException(typeof(PlayerMode), num);

        return val1;
    }

    /// <summary>
    /// The lookup matches the exact Type. A class not listed, including one derived from a listed
    /// class, gets -1, which tells the base TypeModel this model does not handle it.
    /// </summary>
    protected override int GetKeyImpl(Type type)
    {
        // TryGetValue leaves val at 0 on a miss, so returning val there would look like a real
        // key; the explicit -1 below keeps a miss distinct.
        int val;
        if (knownTypes.TryGetValue(type, out val))
            return val;

        return -1;
    }

    /// <summary>
    /// The key comes from GetKeyImpl. A key with no case writes nothing.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter writer)
    {
        // value arrives as object, and each case casts it to its key's class or unboxes it for the
        // enum keys. A value whose runtime class does not fit its key makes that cast throw
        // InvalidCastException before any bytes are written.
        switch (key)
        {
            case 0:
                Write((ScoreGoal)value, writer);
                return;
            case 1:
                Write((SolveAxialCountGoal)value, writer);
                return;
            case 2:
                Write((SolveLineGoal)value, writer);
                return;
            case 3:
                Write((SolveValueCountGoal)value, writer);
                return;
            case 4:
                Write((TimeGoal)value, writer);
                return;
            case 5:
                Write((TieContainerState)value, writer);
                return;
            case 6:
                Write((TieMatchConfig)value, writer);
                return;
            case 7:
                Write((TiePositiondTile)value, writer);
                return;
            case 8:
                Write((TieRoundSet)value, writer);
                return;
            case 9:
                Write((TieTile)value, writer);
                return;
            case 10:
                Write((TieMultiplayerProtocoll.TieMessage)value, writer);
                return;
            case 11:
                Write((TieMultiplayerProtocoll.TieMessageString)value, writer);
                return;
            case 12:
                Write((TieMultiplayerProtocoll.TieMessageTieMatchConfig)value, writer);
                return;
            case 13:
                Write((TieMultiplayerProtocoll.TieMessageTieRoundSet)value, writer);
                return;
            case 14:
                Write((TieMultiplayerProtocoll.TieMessageTieContainerState)value, writer);
                return;
            case 15:
                Write((TieMultiplayerProtocoll.TieMessageTieMatchResult)value, writer);
                return;
            case 16:
                Write((Savegame)value, writer);
                return;
            case 17:
                Write((Tracker)value, writer);
                return;
            case 18:
                Write((Tracker.Track)value, writer);
                return;
            case 19:
                Write((IdStorrage)value, writer);
                return;
            case 20:
                Write((Inventory)value, writer);
                return;
            case 21:
                Write((Inventory.OwnedItem)value, writer);
                return;
            case 22:
                Write((PuzzleGoal)value, writer);
                return;
            case 23:
                Write((TakeItEasyMode)value, writer);
                return;
            case 24:
                Write((TakeItEasyPlaceMode)value, writer);
                return;
            case 25:
                Write((TieDropMode)value, writer);
                return;
            case 26:
                Write((TieTileType)value, writer);
                return;
            case 27:
                Write((TieMatchResult)value, writer);
                return;
            case 28:
                Write((StringStorrage)value, writer);
                return;
            case 29:
                Write((HexAxial)value, writer);
                return;
            case 30:
                Write((TieMatchResult.PlayerMatch)value, writer);
                return;
            case 31:
                Write((PlayerMode)value, writer);
                return;
        }
    }

    /// <summary>
    /// For a class, value is the instance to merge into, or null to create one. An unknown key
    /// returns null.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader reader)
    {
        // Each case assigns obj and returns it at once. The tile keys and the enum keys go through
        // the helpers below, which take the untyped value instead of a cast written here.
        object obj;
        switch (key)
        {
            case 0:
                obj = Read((ScoreGoal)value, reader);
                return obj;
            case 1:
                obj = Read((SolveAxialCountGoal)value, reader);
                return obj;
            case 2:
                obj = Read((SolveLineGoal)value, reader);
                return obj;
            case 3:
                obj = Read((SolveValueCountGoal)value, reader);
                return obj;
            case 4:
                obj = Read((TimeGoal)value, reader);
                return obj;
            case 5:
                obj = Read((TieContainerState)value, reader);
                return obj;
            case 6:
                obj = Read((TieMatchConfig)value, reader);
                return obj;
            case 7:
                obj = _7(value, reader);
                return obj;
            case 8:
                obj = Read((TieRoundSet)value, reader);
                return obj;
            case 9:
                obj = _9(value, reader);
                return obj;
            case 10:
                obj = Read((TieMultiplayerProtocoll.TieMessage)value, reader);
                return obj;
            case 11:
                obj = Read((TieMultiplayerProtocoll.TieMessageString)value, reader);
                return obj;
            case 12:
                obj = Read((TieMultiplayerProtocoll.TieMessageTieMatchConfig)value, reader);
                return obj;
            case 13:
                obj = Read((TieMultiplayerProtocoll.TieMessageTieRoundSet)value, reader);
                return obj;
            case 14:
                obj = Read((TieMultiplayerProtocoll.TieMessageTieContainerState)value, reader);
                return obj;
            case 15:
                obj = Read((TieMultiplayerProtocoll.TieMessageTieMatchResult)value, reader);
                return obj;
            case 16:
                obj = Read((Savegame)value, reader);
                return obj;
            case 17:
                obj = Read((Tracker)value, reader);
                return obj;
            case 18:
                obj = Read((Tracker.Track)value, reader);
                return obj;
            case 19:
                obj = Read((IdStorrage)value, reader);
                return obj;
            case 20:
                obj = Read((Inventory)value, reader);
                return obj;
            case 21:
                obj = Read((Inventory.OwnedItem)value, reader);
                return obj;
            case 22:
                obj = Read((PuzzleGoal)value, reader);
                return obj;
            case 23:
                obj = _23(value, reader);
                return obj;
            case 24:
                obj = _24(value, reader);
                return obj;
            case 25:
                obj = _25(value, reader);
                return obj;
            case 26:
                obj = _26(value, reader);
                return obj;
            case 27:
                obj = Read((TieMatchResult)value, reader);
                return obj;
            case 28:
                obj = Read((StringStorrage)value, reader);
                return obj;
            case 29:
                obj = _29(value, reader);
                return obj;
            case 30:
                obj = Read((TieMatchResult.PlayerMatch)value, reader);
                return obj;
            case 31:
                obj = _31(value, reader);
                return obj;
            default:
                return null;
        }
    }

    /// <summary>
    /// When value is a tile, Read fills its fields in place and hands back that same instance as
    /// the object result.
    /// </summary>
    internal static object _7(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TiePositiondTile)value, reader);

        return Read(default(TiePositiondTile), reader);
    }

    /// <summary>
    /// When value is a TieTile, Read writes the fields it finds into that instance and returns it,
    /// so the caller's object is the one filled.
    /// </summary>
    internal static object _9(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TieTile)value, reader);

        return Read(default(TieTile), reader);
    }

    /// <summary>
    /// For the enum keys, value is a boxed enum or null. Either way the result comes only from the
    /// number read.
    /// </summary>
    internal static object _23(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TakeItEasyMode)value, reader);

        return Read(default(TakeItEasyMode), reader);
    }

    /// <summary>
    /// The place mode read is boxed again on return, so Deserialize hands back an object holding
    /// the mode from the wire.
    /// </summary>
    internal static object _24(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TakeItEasyPlaceMode)value, reader);

        return Read(default(TakeItEasyPlaceMode), reader);
    }

    /// <summary>
    /// The drop mode read is boxed on return; a boxed value passed in only decides which branch
    /// runs.
    /// </summary>
    internal static object _25(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TieDropMode)value, reader);

        return Read(default(TieDropMode), reader);
    }

    /// <summary>
    /// Returns the tile type read from the wire as a boxed value, whichever branch is taken.
    /// </summary>
    internal static object _26(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((TieTileType)value, reader);

        return Read(default(TieTileType), reader);
    }

    /// <summary>
    /// Returns the axis read from the wire as a boxed value; the incoming value is only unboxed to
    /// choose the branch.
    /// </summary>
    internal static object _29(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((HexAxial)value, reader);

        return Read(default(HexAxial), reader);
    }

    /// <summary>
    /// Returns the player mode read from the wire as a boxed value, and an unmapped number throws
    /// inside Read.
    /// </summary>
    internal static object _31(object value, ProtoReader reader)
    {
        if (value != null)
            return Read((PlayerMode)value, reader);

        return Read(default(PlayerMode), reader);
    }
}
