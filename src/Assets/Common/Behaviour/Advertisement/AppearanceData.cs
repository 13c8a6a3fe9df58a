/// <summary>
/// アバターの見た目（顔・髪型・装備のマスタID）
/// </summary>
public class AppearanceData
{
	public int FaceId;
	public int HairCutId;
	public int HeadEquipmentId;
	public int BodyEquipmentId;
	public int FootEquipmentId;
}
