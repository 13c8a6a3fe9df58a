/// <summary>
/// Four item slots numbered 0 to 3: face, hair, top and bottom.
/// </summary>
public enum CAItemType
{
	Face = 0x00,
	Hair = 0x01,
	Top = 0x02,
	Bottom = 0x03
}
