using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クッキー生成.
/// マップの通路（横の通路の行と縦の通路の列）にクッキーを並べ、四隅にパワークッキーを置く。
/// </summary>
public class CreateCookie : MonoBehaviour {

	private const int mapBlockY = 20;
	private const int mapBlockX = 17;
	private const float blockSize = 64f;
	private const float eatRange = 32f;
	private const float defaultCookieSize = 192f;

	/// <summary>難易度ごとの横の通路の行と縦の通路の列.</summary>
	private static readonly int[][] corridorRowTbl = { new[] {1, 5, 12, 18}, new[] {1, 4, 7, 12, 15, 18}, new[] {1, 3, 6, 12, 14, 16, 18} };
	private static readonly int[][] corridorColTbl = { new[] {1, 4, 12, 15}, new[] {1, 4, 8, 12, 15}, new[] {1, 3, 6, 10, 13, 15} };

	public GameObject cookiePrefab;
	public GameObject powerCookiePrefab;

	private readonly List<GameObject> cookies = new List<GameObject>();
	private readonly List<GameObject> powerCookies = new List<GameObject>();
	private float cookieScale = 1f;

	/// <summary>難易度のレイアウトでクッキーを並べる.</summary>
	public void createCookie(int difficulty) {
		allDestroyCookie();
		int[] rows = corridorRowTbl[difficulty];
		int[] cols = corridorColTbl[difficulty];
		for (int y = 1; y < mapBlockY - 1; y++) {
			for (int x = 1; x < mapBlockX - 1; x++) {
				bool onRow = System.Array.IndexOf(rows, y) >= 0;
				bool onCol = System.Array.IndexOf(cols, x) >= 0 && y >= rows[0] && y <= rows[rows.Length - 1];
				bool inHouse = y >= 8 && y <= 11 && x >= 6 && x <= 10;
				if (!(onRow || onCol) || inHouse) { continue; }
				bool power = (y == rows[0] || y == rows[rows.Length - 1]) && (x == cols[0] || x == cols[cols.Length - 1]);
				put(power ? powerCookiePrefab : cookiePrefab, x, y, power ? powerCookies : cookies);
			}
		}
	}

	private void put(GameObject prefab, int x, int y, List<GameObject> list) {
		GameObject cookie = (GameObject)Instantiate(prefab);
		cookie.SetActive(true);
		cookie.transform.SetParent(transform, false);
		cookie.transform.localPosition = new Vector3(-544f + x * blockSize + blockSize / 2, 640f - (y * blockSize + blockSize / 2), 0f);
		cookie.transform.localScale = Vector3.one * cookieScale;
		list.Add(cookie);
	}

	/// <summary>全クッキーを削除.</summary>
	public void allDestroyCookie() {
		foreach (GameObject cookie in cookies) { Destroy(cookie); }
		foreach (GameObject cookie in powerCookies) { Destroy(cookie); }
		cookies.Clear();
		powerCookies.Clear();
	}

	/// <summary>クッキーの大きさ（通常192、得点アップ中256）.</summary>
	public void setScaleCookie(float size) {
		cookieScale = size / defaultCookieSize;
		foreach (GameObject cookie in cookies) { cookie.transform.localScale = Vector3.one * cookieScale; }
	}

	/// <summary>
	/// パクパクの位置にあるクッキーを食べる.
	/// </summary>
	/// <returns>0:なし 1:クッキー 2:パワークッキー</returns>
	public int eatCookie(Vector3 pacmanPos) {
		if (eat(cookies, pacmanPos)) { return 1; }
		if (eat(powerCookies, pacmanPos)) { return 2; }
		return 0;
	}

	private bool eat(List<GameObject> list, Vector3 pos) {
		for (int i = 0; i < list.Count; i++) {
			Vector3 p = list[i].transform.localPosition;
			if (Mathf.Abs(p.x - pos.x) < eatRange && Mathf.Abs(p.y - pos.y) < eatRange) {
				Destroy(list[i]);
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>残りのクッキー数.</summary>
	public int getCookieCount() {
		return cookies.Count + powerCookies.Count;
	}
}
