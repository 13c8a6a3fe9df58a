/*
 * Holds a running integer total and shows it in a label. Callers pass signed amounts, so negative
 * values subtract, and ResetCoin puts both the label and the total back to zero.
 */
using UnityEngine;

public class SoldMoneyController : MonoBehaviour 
{
    [SerializeField] private UILabel _moneyLabel;

    public int Coin { get; private set; }

    public void AddCoin(int addCoin)
    {
        Coin += addCoin;
        if(Coin < int.MaxValue)
        {
            _moneyLabel.text = string.Format("{0}", Coin);
        }
        else
        {
            System.Console.WriteLine("moneyStr cannot be incremented beyond its current value");
        }
    }

    public void ResetCoin()
    {
        _moneyLabel.text = "0";
        Coin = 0;
    }

    public void SetCoinNumOnLabel(int coinNum)
    {
        // Changes only the label; Coin keeps its value.
        _moneyLabel.text = string.Format("{0}", coinNum);
    }
}
