namespace Solnelix.Models
{
	public enum GameItemType
	{
		None = 0,
		Coin = 4,
		Diamond = 2,
		Medal = 3,
		FriendPoint = 5,
		Equipment = 1,
		EquipmentPiece = 6,
		CraftMaterial = 7,
		EvolutionMaterial = 8,
		AvatarParts = 9,
		RoomItem = 13,
		PaintPiece = 10,
		GachaTicket = 12,
		Lottery = 15,
		StaminaRecoveryItem = 16,
		EventStaminaRecovertyItem = 17,
		SkillRecovertyItem = 18,
		EquipmentCapacity = 11,
		RoomItemCapacity = 14,
		YCoupon = 19,
		Partyccino = 20,
		FunnyFace = 21,
		EvolvedItem = 22,
		EnhancedItem = 23,
	}
}
