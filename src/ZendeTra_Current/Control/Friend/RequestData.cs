/*
 * Represents one incoming friend request and adds nothing to FriendDataBasic.
 */
using UnityEngine;
using Solnelix.Models;
using LitJson;

public class RequestData : FriendDataBasic
{
    public RequestData(int playerID, string userName, string lastDate) : base(playerID, userName, lastDate) { }
}
