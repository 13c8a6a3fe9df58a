/*
 * Displays two diamond counts, the player's own and the free ones, as plain integer text in two
 * labels.
 */
using UnityEngine;

public class DiamondDetailCellController : MonoBehaviour
{

	#region Inspector
    [SerializeField]
    private UILabel _myDiamondLabel = null;
    [SerializeField]
    private UILabel _freeDiamondLabel  = null;	
	#endregion Inspector
	
	public void UpdateCellData(int myDiamondNum ,int freeDiamondNum)
    {
        _myDiamondLabel.text = myDiamondNum.ToString();
        _freeDiamondLabel.text = freeDiamondNum.ToString();
    }
}
