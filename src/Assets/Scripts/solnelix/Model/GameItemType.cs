namespace Solnelix.Models
{
	public enum GameItemType
	{
		None = 0,
		Coin = 1,
		Diamond = 2,
		Medal = 3,
		FriendPoint = 4,
		Equipment = 5,
		EquipmentPiece = 6,
		CraftMaterial = 7,
		EvolutionMaterial = 8,
		AvatarParts = 9,
		RoomItem = 10,
		PaintPiece = 11,
		GachaTicket = 12,
		Lottery = 13,
		StaminaRecoveryItem = 14,
		EventStaminaRecovertyItem = 15,
		SkillRecovertyItem = 16,
		EquipmentCapacity = 17,
		RoomItemCapacity = 18,
		YCoupon = 19,
		Partyccino = 20,
		FunnyFace = 21,
		EvolvedItem = 22,
		EnhancedItem = 23,
	}
}
