/*
 * Holds another player's interaction state as built by an internal constructor: friend flags,
 * yell, play time, wish list, avatar and equipment, profile game levels, room and user codes,
 * appeal mark, message and circle details. Values are assigned once there, but most are public
 * fields that callers can still change.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Solnelix.Models
{
	public class PlayerInteractionStatus
    {
		private YellInfo _yell;
		public PlayTime _playTime;
		public PlayerWishList _wishList;
		public AvatarAppearance _avatar;
		public EquipmentSet _equipmentSet;
        public EquipmentSetNoSkill _equimentSetNoSkill;
		public List<MyPageProfileGameLevel> _myPageProfileGameLevel;
		public int _room_number;
		public int _userCode;
		public int _appeaMarkID;

		public string _message;
		public int _CircleId;
		public string _CircleName;
		public bool _CanCircleInvitation;

		internal PlayerInteractionStatus(bool isFriend, bool canSendFriendRequest, YellInfo yell, PlayTime pt, PlayerWishList[] wl, AvatarAppearance ava, EquipmentSet eq,EquipmentSetNoSkill eqno,List<MyPageProfileGameLevel> gl,int room_number,int userCode,int appealMark,
            string message,int circle_id,string circle_name,bool can_circle_invitation)
        {

			// An empty wish-list array is replaced by one holding a single default PlayerWishList,
			// so wl[0] exists; only that first entry is kept, and a three-entry array keeps just
			// its first.
			if (wl.Length <= 0) {
				wl = new PlayerWishList[1];
				wl[0] = new PlayerWishList();
			}

			this.IsFriend = isFriend;
            this.CanSendFriendRequest = canSendFriendRequest;
            _yell = yell;
			_playTime = pt;
			_wishList = wl[0];
			_avatar = ava;
			_equipmentSet = eq;
            _equimentSetNoSkill = eqno;
			_room_number = room_number;
			_userCode = userCode;
			_appeaMarkID = appealMark;

			_message = message;
			_CircleId = circle_id;
			_CircleName = circle_name;
			_CanCircleInvitation = can_circle_invitation;
			// The levels are copied into a new list so later changes to gl don't show here; a null
			// gl leaves the field null.
			if (gl != null) {
				_myPageProfileGameLevel = new List<MyPageProfileGameLevel> ();
				foreach (MyPageProfileGameLevel m in gl) {
					_myPageProfileGameLevel.Add (m);
				}
			}
        }

		public bool IsFriend { get; private set; }
        public bool CanSendFriendRequest { get; private set; }
        /// <summary>
        /// Yelling is allowed only when no YellInfo was passed to the constructor.
        /// </summary>
        public bool CanSendYell { get { return _yell == null; } }
    }
}
