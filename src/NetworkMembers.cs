/// <summary>
/// Four member kinds, numbered 0 to 3 in declaration order.
/// </summary>
public enum NetworkMembers
{
    Player, NPC, Object, Generic
}
