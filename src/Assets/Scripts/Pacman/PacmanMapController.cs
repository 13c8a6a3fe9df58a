/*
 * Loads the maze prefab for the current difficulty, spawns cookies and fruit on it, and answers
 * grid questions for moving pieces. myStart must run first: it reads the difficulty from
 * PacmanInParam on the PacmanController object, instantiates one of three prefabs, and builds the
 * cell-centre tables that every check and snap method reads. The grid is 17 columns by 20 rows of
 * 64-unit cells, with centres running from x -512 to 512 and from y 608 down to -608. Check
 * methods report whether a position lies near any column or row centre, and set methods snap a
 * position to that centre, returning 0 when none is close.
 */
using UnityEngine;

/// <summary>
/// マップコントローラー.
/// </summary>
public class PacmanMapController : MonoBehaviour {
	
	/// <summary>
	/// マップのブロック数.
	/// </summary>
	private const int mapBlockY = 20;
	private const int mapBlockX = 17;
	
	/// <summary>
	/// マップ初期座標.
	/// </summary>
	private const float widthStartPoint  = -544f;
	/// <summary>
	/// These two constants mark the top-left corner of the grid in local units; the first cell
	/// centre sits 32 in from it, at (-512, 608).
	/// </summary>
	private const float heightStartPoint = 640f;
	
	/// <summary>
	/// 「CreateCookie.cs」格納.
	/// </summary>
	public CreateCookie createCookieCmp;
	
	/// <summary>
	/// 「CreateFluits.cs」格納.
	/// </summary>
	private CreateFluits	createFluitsCmp;
	
	/// <summary>
	/// マップのプレハブ格納.
	/// </summary>
	private	GameObject mapPrefab;
	/// <summary>
	/// Indexed directly by getDifficulty(), so difficulty must be 0, 1 or 2.
	/// </summary>
	private string[] mapPrefabTbl = new string[] { 
		"pacman_map_easy", "pacman_map_normal", "pacman_map_hard"
	};
	
	/// <summary>
	/// マップが表示される.
	/// </summary>
	private	GameObject	mapObj;
	
	/// <summary>
	/// 「PacmanController.cs」格納する.
	/// </summary>
	public GameObject PacmanController;
	
	/// <summary>
	/// マップの座標格納.
	/// </summary>
	private float[] mapBlockPointX;
	private	float[] mapBlockPointY;
	private	float[,] mapBlock;
	
	/// <summary>
	/// 設定セット.
	/// </summary>
	private PacmanInParam pacmanInParam;
	
	/// <summary>
	/// パックマン移動値.
	/// </summary>
  	private float pacmanMoveSetNum = 14f;
	
	/// <summary>
	/// マップの初期化処理.
	/// </summary>
	public void myStart () {
		
		pacmanInParam = PacmanController.GetComponent<PacmanInParam>();

		mapPrefab = (GameObject)Resources.Load(mapPrefabTbl[pacmanInParam.getDifficulty()]);
		
		mapObj = (GameObject)Instantiate(mapPrefab, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		mapObj.transform.parent = gameObject.transform;

		mapObj.transform.localScale = new Vector3(100f, 100f, 100f);

		mapObj.transform.localPosition = new Vector3(0f, 0f, 0f);
		
		createCookieCmp			= GetComponent<CreateCookie>();
		createFluitsCmp		= GetComponent<CreateFluits>();
		
		// Cookies and fruit are spawned only after the map object exists. setMapBlock comes last
		// but must finish before any check or snap method is called.
		createCookieCmp.createCookie(pacmanInParam.getDifficulty());
		createFluitsCmp.createFluitsStart();
		
		setMapBlock ();
	}
	
	/// <summary>
	/// マップの更新処理.
	/// </summary>
	public void myUpdate () {
		createFluitsCmp.createFluits();
	}
	
	/// <summary>
	/// マップを再作成.
	/// </summary>
	public void nextStart() {
		// Freezes any flashing, then destroys and lays out the cookies again for the next round
		// using the same difficulty.
		mapObj.transform.GetComponent<Animator>().speed = 0;
		
		createCookieCmp.allDestroyCookie();
		createCookieCmp.createCookie(pacmanInParam.getDifficulty());
		createFluitsCmp.createFluitsStart();
	}
	
	/// <summary>
	/// マップを再開.
	/// </summary>
	public void continueStart() {
		// Only fruit spawning restarts; cookies are left as they are.
		createFluitsCmp.createFluitsStart();
	}
	
	/// <summary>
	/// マップのアニメーションスピード設定.
	/// </summary>
	public void mapFlashEnable() {
		mapObj.transform.GetComponent<Animator>().speed = 0.25f;
	}
	
	/// <summary>
	/// マップのアニメーションスピード再設定.
	/// </summary>
	public void mapFlashDisable() {
		// Rebind returns the Animator to its start state before it is frozen, so the maze is not
		// left mid-flash.
		mapObj.transform.GetComponent<Animator>().Rebind();
		mapObj.transform.GetComponent<Animator>().speed = 0;
	}

	/// <summary>
	/// マップ名を返す.
	/// </summary>
	public string getMapName() {
		return mapObj.name;
	}

	/// <summary>
	/// 移動マップ座標を設定する.
	/// </summary>
	private void setMapBlock() {

		mapBlockPointY = new float[mapBlockY];
		mapBlockPointX = new float[mapBlockX];

		for(int i = 0; i < mapBlockY; i++) {
			// Row i centre is 640 - (64i + 32): row 0 is 608 and row 19 is -608.
			mapBlockPointY[i] = heightStartPoint - (i * 64f + 32f);
		}

		for(int i = 0; i < mapBlockX; i++) {
			// Column i centre is -544 + 64i + 32: column 0 is -512 and column 16 is 512.
			mapBlockPointX[i] = widthStartPoint + (i * 64f + 32f);
		}
	}

	/// <summary>
	/// Xブロック補正値を返す.
	/// </summary>
	public float getMapCorrectionPosX(float posX) {
		for(int i = 0; i < mapBlockX; i++) {
			// The two tests reduce to centre-20 < posX < centre+20. Windows are 40 wide and
			// centres are 64 apart, so at most one column matches. For example, posX 75 snaps to
			// 64, while posX 100 matches nothing and gives 0.
			if(mapBlockPointX[i] - 20 < posX &&
			   mapBlockPointX[i] + 84 > posX + 64 /* 64は表から見た時のオブジェクトサイズ */) {
				return mapBlockPointX[i];
			}
		}
		return 0f;
	}
	
	/// <summary>
	/// Yブロック補正値を返す.
	/// </summary>
	public float getMapCorrectionPosY(float posY) {
		for(int i = 0; i < mapBlockY; i++) {
			// Applies the same ±20 window as the X version to row centres.
			if(mapBlockPointY[i] - 20 < posY &&
			   mapBlockPointY[i] + 84 > posY + 64 /* 64は表から見た時のオブジェクトサイズ */) {
				return mapBlockPointY[i];
			}			
		}
		return 0f;
	}

	/*************************/
	/* パックマン移動チェック */
	/*************************/
	
	/// <summary>
	/// xマップに移動する座標の確認を返す.
	/// </summary>
	/// <returns><c>true</c>はパックマンがマップに走ることができる場合<c>false</c>パックマンがマップに走ることができないです。 </returns>
	public bool moveCheckX(float posX, float range) {
		// Xブロック分チェックをする
		for(int i = 0; i < mapBlockX; i++) {
			// True when posX is strictly within range of some column centre. With range 14, x 10
			// passes (near 0) and x 20 fails.
			if(mapBlockPointX[i] - range < posX && mapBlockPointX[i] + range > posX) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// yマップに移動する座標の確認を返す.
	/// </summary>
	/// <returns><c>true</c>パックマンがマップに走ることができる場合<c>false</c>パックマンがマップに走ることができないです。 </returns>
	public bool moveCheckY(float posY, float range) {
		// Yブロック分チェックをする
		for(int i = 0; i < mapBlockY; i++) {
			if(mapBlockPointY[i] - range < posY && mapBlockPointY[i] + range > posY) {
				return true;				
			}
		}
		return false;
	}
	
	/// <summary>
	/// パックマンマップ移動をします（x）.
	/// パックマンの移動に伴うのx-座標をマップ設定に合わせる。
	/// </summary>
	/// <returns>パックマンX値</returns>
	public float moveSetX(float posX) {
		float posFixX = 0;
		for(int x = 0; x < mapBlockX; x++) {
			// The loop does not stop at a match, but with a ±14 window and 64-unit spacing only
			// one column can match; with no match, 0 is returned.
			if(mapBlockPointX[x] - pacmanMoveSetNum < posX && mapBlockPointX[x] + pacmanMoveSetNum > posX) {
				posFixX = mapBlockPointX[x];
			}
		}
		return posFixX;
	}

	/// <summary>
	/// パックマンマップ移動をします（y）.
	/// パックマンの移動に伴うのy-座標をマップ設定に合わせる。
	/// </summary>
	/// <returns>パックマンY値</returns>
	public float moveSetY(float posY) {
		float posFixY = 0;
		for(int y = 0; y < mapBlockY; y++) {
			// Uses the same ±14 window on row centres, returning 0 when no row is close.
			if(mapBlockPointY[y] - pacmanMoveSetNum < posY && mapBlockPointY[y] + pacmanMoveSetNum > posY) {
				posFixY = mapBlockPointY[y];
			}
		}
		return posFixY;
	}
	
	/*************************/
	/* モンスター移動チェック */
	/*************************/

	public bool monsterMoveCheckX(float posX, float range) {
		// Xブロック分
		for(int i = 0; i < mapBlockX; i++) {
			// Subtracting 64 from both sides shows this is the same test as moveCheckX: posX
			// within range of a column centre.
			if(/* 64は表から見た時のオブジェクトサイズ */
				mapBlockPointX[i] - range < posX && mapBlockPointX[i] + (64f + range) > posX + 64f
			) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Row counterpart of monsterMoveCheckX, using the same within-range test on row centres.
	/// </summary>
	public bool monsterMoveCheckY(float posY, float range) {
		// Yブロック分
		for(int i = 0; i < mapBlockY; i++) {
			if(/* 64は表から見た時のオブジェクトサイズ */
				mapBlockPointY[i] - range < posY && mapBlockPointY[i] + (64f + range) > posY + 64f
			) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// モンスターマップ移動をします（x）.
	/// モンスターの移動に伴うのx-座標をマップ設定に合わせる。
	/// </summary>
	/// <returns>モンスターX値</returns>
	public float monsterMoveSetX(float posX, float range) {
		float posFixX = 0;
		for(int x = 0; x < mapBlockX; x++) {
			// The loop keeps the last match, so if range exceeds 32 and two columns qualify, the
			// higher column index (larger x) wins; no match gives 0.
			if(/* 64は表から見た時のオブジェクトサイズ */
				mapBlockPointX[x] - range < posX && mapBlockPointX[x] + (64f + range) > posX + 64f
			) {
				posFixX = mapBlockPointX[x];
			}
		}
		return posFixX;
	}
	
	/// <summary>
	/// モンスターマップ移動をします（y）.
	/// モンスターの移動に伴うのy-座標をマップ設定に合わせる。
	/// </summary>
	/// <returns>モンスターY値</returns>
	public float monsterMoveSetY(float posY, float range) {
		float posFixY = 0;
		for(int y = 0; y < mapBlockY; y++) {
			// For rows, the last match is the higher index, which is the lower y.
			if(/* 64は表から見た時のオブジェクトサイズ */
				mapBlockPointY[y] - range < posY && mapBlockPointY[y] + (64f + range) > posY + 64f
			) {
				posFixY = mapBlockPointY[y];
			}
		}
		return posFixY;
	}
}
