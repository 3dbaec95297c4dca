/*
 * Holds one player's saved board, with its placed tiles and remaining feed, serialized with
 * protobuf. Equality compares the player id and both lists element by element.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public class TieContainerState
{
	[ProtoMember(1)]
	public string PlayerId {get; set;}

	[ProtoMember(2)]
	public List<TiePositiondTile> Field {get; set;}

	[ProtoMember(3)]
	public List<TieTile> Feed {get; set;}

	public override bool Equals (object obj)
	{
		if (obj is TieContainerState)
		{
			var state = (TieContainerState)obj;
			return this.PlayerId == state.PlayerId && ListUtil.ElementWiseEqual (this.Field,state.Field) && ListUtil.ElementWiseEqual (this.Feed,state.Feed);
		}
				
		return false;
	}
}
