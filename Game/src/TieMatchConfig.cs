/*
 * Match settings serialized with protobuf, where the member numbers are the wire tags, so
 * renumbering them breaks data written before. Equality covers mode, field and player counts,
 * rounds, option, time limit and the peer mapping compared element by element.
 */
using ProtoBuf;

[ProtoContract]
public class TieMatchConfig
{
	[ProtoMember(1)]
	public TakeItEasyMode Mode {get; set;}

	[ProtoMember(2)]
	public int FieldCount {get; set;}

	[ProtoMember(3)]
	public int PlayerCount {get; set;}

	[ProtoMember(4)]
	public int Rounds {get; set;}

	[ProtoMember(5)]
	public int Option {get; set;}

	[ProtoMember(6)]
	public int TimeLimit {get; set;}

	[ProtoMember(7)]
	public string[] PeerMapping {get; set;}

	[ProtoMember(8)]
	public int[] ColorMapping {get; set;}

	public override bool Equals (object obj)
	{
		if (obj is TieMatchConfig)
		{
			var cfg = (TieMatchConfig)obj;
			return this.Mode == cfg.Mode 
				&& this.FieldCount == cfg.FieldCount 
				&& this.PlayerCount == cfg.PlayerCount 
				&& this.Rounds == cfg.Rounds 
				&& this.Option == cfg.Option 
				&& this.TimeLimit == cfg.TimeLimit 
				&& ArrayUtil.ElementWiseEqual(this.PeerMapping, cfg.PeerMapping);
		}
			
		return false;
	}
}
