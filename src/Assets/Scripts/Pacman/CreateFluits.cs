using UnityEngine;

/// <summary>
/// フルーツ生成.
/// ステージ開始から一定時間ごとにモンスターの巣の下にフルーツを出し、一定時間で消す。
/// フルーツの種類は 0:ぶどう 1:いちご 2:メロン 3:オレンジ。
/// </summary>
public class CreateFluits : MonoBehaviour {

	private const float popInterval = 15f;
	private const float showTime = 10f;
	private const float eatRange = 32f;
	private static readonly Vector3 popPos = new Vector3(0f, -96f, 0f);

	/// <summary>種類ごとのプレハブ（ぶどう、いちご、メロン、オレンジ）.</summary>
	public GameObject[] fluitsPrefab;

	/// <summary>種類ごとの得点.</summary>
	private readonly int[] fluitsPointTbl = {100, 300, 500, 700};

	private GameObject fluitsObj;
	private int fluitsType;
	private float time;

	/// <summary>ステージ開始時：フルーツを消してタイマーを戻す.</summary>
	public void createFluitsStart() {
		removeFluits();
		time = 0f;
	}

	/// <summary>毎フレーム：時間でフルーツを出し、消す.</summary>
	public void createFluits() {
		time += Time.deltaTime;
		if (fluitsObj == null) {
			if (time >= popInterval) {
				fluitsType = Random.Range(0, fluitsPrefab.Length > 0 ? fluitsPrefab.Length : 4);
				fluitsObj = fluitsPrefab.Length > fluitsType ? (GameObject)Instantiate(fluitsPrefab[fluitsType]) : new GameObject("fluits");
				fluitsObj.SetActive(true);
				fluitsObj.transform.SetParent(transform, false);
				fluitsObj.transform.localPosition = popPos;
				time = 0f;
			}
		} else if (time >= showTime) {
			removeFluits();
			time = 0f;
		}
	}

	/// <summary>パクパクの位置にあるフルーツを食べる。食べた種類（なければ-1）を返す.</summary>
	public int eatFluits(Vector3 pacmanPos) {
		if (fluitsObj == null) { return -1; }
		Vector3 p = fluitsObj.transform.localPosition;
		if (Mathf.Abs(p.x - pacmanPos.x) >= eatRange || Mathf.Abs(p.y - pacmanPos.y) >= eatRange) { return -1; }
		removeFluits();
		time = 0f;
		return fluitsType;
	}

	public int getFluitsPoint(int type) {
		return fluitsPointTbl[type];
	}

	private void removeFluits() {
		if (fluitsObj != null) {
			Destroy(fluitsObj);
			fluitsObj = null;
		}
	}
}
