using UnityEngine;
using Solnelix.Models;

public class FriendData : FriendDataBasic
{
    public string Status { get; private set; }

    public FriendData(int playerID, string userName, string lastDate, string status) : base(playerID, userName, lastDate)
    {
        Status = status;
    }
}
