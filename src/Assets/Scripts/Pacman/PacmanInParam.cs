using UnityEngine;

/// <summary>
/// パクパクのInパラメータ（難易度とアバターの能力値）。PacmanControllerと同じオブジェクトに付く。
/// </summary>
public class PacmanInParam : MonoBehaviour {

	private int difficulty;
	private int avaterTechnic;
	private int avaterPower;

	/// <summary>ミッションの難易度(1～3)と能力値を設定する.</summary>
	public void setParam(int missionDifficulty, int technic, int power) {
		difficulty    = Mathf.Clamp(missionDifficulty - 1, 0, 2);
		avaterTechnic = technic;
		avaterPower   = power;
	}

	/// <summary>難易度（0:easy 1:normal 2:hard）.</summary>
	public int getDifficulty() {
		return difficulty;
	}

	public int getAvaterTechnic() {
		return avaterTechnic;
	}

	public int getAvaterPower() {
		return avaterPower;
	}
}
