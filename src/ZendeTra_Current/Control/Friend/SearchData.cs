/*
 * Represents one player search result and adds nothing to FriendDataBasic.
 */
using UnityEngine;

public class SearchData : FriendDataBasic
{
    public SearchData(int playerID, string userName, string lastDate) : base(playerID, userName, lastDate) { }
}
