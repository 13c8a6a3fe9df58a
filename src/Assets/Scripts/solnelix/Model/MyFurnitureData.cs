using Beltelio.Data;
using Newtonsoft.Json;

namespace Solnelix.Models
{
	/// <summary>
	/// A piece of furniture the player owns, and where it stands in the room (Placed_Id 0: in the item box).
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class MyFurnitureData : IUnique<int>
	{
		public MyFurnitureData()
		{
		}

		[JsonProperty("id")]
		public int Id { get; set; }

		[JsonProperty("user_id")]
		public int User_Id { get; set; }

		[JsonProperty("room_item_id")]
		public int Furniture_Id { get; set; }

		[JsonProperty("placed_id")]
		public int Placed_Id { get; set; }

		[JsonProperty("pos_x")]
		public int Pos_X { get; set; }

		[JsonProperty("pos_y")]
		public int Pos_Y { get; set; }

		[JsonProperty("depth")]
		public int Depth { get; set; }

		[JsonProperty("rot")]
		public int Rot { get; set; }

		[JsonProperty("special_parent_placed_id")]
		public int Special_Parent_Placed_Id { get; set; }

		private FurnitureData _data;
		private FurniturePanelType? _panelType;

		public FurnitureData Data
		{
			get { return _data ?? GameDb.From<FurnitureData>().Get(Furniture_Id); }
			set { _data = value; }
		}

		public FurniturePanelType Panel_Type
		{
			get { return _panelType ?? (Data == null ? FurniturePanelType.FLOOR_FURNITURE : (FurniturePanelType)Data.Panel_Type); }
			set { _panelType = value; }
		}

		/// <summary>
		/// Floor furniture, wall furniture and mats are put anywhere on their part of the room; windows (and the other
		/// one-of-a-kind parts) go to fixed places.
		/// </summary>
		public bool IsFreePut()
		{
			return Panel_Type == FurniturePanelType.FLOOR_FURNITURE || Panel_Type == FurniturePanelType.WALL_FURNITURE || Panel_Type == FurniturePanelType.MAT;
		}
	}
}
