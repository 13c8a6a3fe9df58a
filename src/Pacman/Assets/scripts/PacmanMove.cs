/*
 * Drives the player character each frame. myStart looks up components on the scene, map and sound
 * objects, and it must run before myUpdate. Each myUpdate counts down the power cookie timer,
 * wraps or clamps the position, reads a mouse-button swipe into a direction, and then moves
 * through checkMove. Directions are numbered 1 up, 2 right, 3 down and 4 left; the same number is
 * one more than the translateDir index and is also the animator's "key" integer. Other scripts
 * change death, restart, skill speed and power cookie state through the public methods.
 */
using UnityEngine;
using System;

public class PacmanMove : MonoBehaviour {

	/// <summary>
	/// A swipe is measured in screen pixels from Input.mousePosition. If the swipe is shorter than
	/// this on its longer axis, it is ignored and dir is left unchanged.
	/// </summary>
	private const float	minFlickPosX = 5f;				//フリックできるX軸の最低値
	private const float	minFlickPosY = 5f;				//フリックできるY軸の最低値
	/// <summary>
	/// flickMove casts two parallel rays from points offset by this amount on either side of the
	/// centre, so both edges of the body must be clear before a turn is taken.
	/// </summary>
	private const float rayRange	 = 0.08f;			//RayをPacmanの座標から上下左右にずらす値
	
	public	GameObject	pacmanScene;											//PacmanInParamを持つオブジェクト
	public	GameObject	pacmanMap;												//マップオブジェクト
	public	GameObject	pacmanSounds;											//サウンドオブジェクト
	public	GameObject	yajirushi;
	
	//移動までの時間
	private float[]		speedTbl			 = { 1.0f, 1.1f, 1.2f, 1.3f};
	
	//パワークッキー有効時間テーブル
	private float[]		powerCookieTimeTbl 	 = {5,6,7,8};

	//その他Private変数
	private PacmanInParam pacmanInParam;								//パクパクのInパラメータ
	private PacmanMapController pacmanMapControllerScr;					//パクパクにアタッチされたPacmanMapControllerを取得
	private MonsterMoveController monsterMoveControllerScr;				//パクパクにアタッチされたMonsterMoveControllerを取得
	private PacmanSoundController pacmanSoundControllerScr;				//パックマンのサウンドを取得
	private PacmanLife pacmanLifeScr;									//パックマンの残機を取得
	private PacmanSkillController pacmanSkillControllerScr;				//パックマンのスキルスクリプトを取得
	
	private Animator animator;											//アニメーター
	
	private RaycastHit2D hitUp;											//上のアバターカーテンに当たったかのRayの判定を取る変数
	private RaycastHit2D hitRight;										//右のアバターカーテンに当たったかのRayの判定を取る変数
	private RaycastHit2D hitDown;										//下のアバターカーテンに当たったかのRayの判定を取る変数
	private RaycastHit2D hitLeft;										//左のアバターカーテンに当たったかのRayの判定を取る変数
	
	private RaycastHit2D flickRayLow;									//フリック時のX座標下限のRayの判定
	private RaycastHit2D flickRayHigh;									//フリック時のX座標上限のRayの判定
	
	private Vector3 changePos;											//座標を補正するための変数
	private Vector3 flickStartPos;										//フリック入力開始地点
	private Vector3 flickEndPos;										//フリック入力終了地点
	
	/// <summary>
	/// Row 0 holds the position shifted left and right in x and is used for vertical moves. Row 1
	/// holds it shifted down and up in y and is used for horizontal moves. flickMove picks the row
	/// with (index - 1) % 2.
	/// </summary>
	private Vector2 [,] posLowHigh;										//上下左右に振ったパクパクの現在の座標
	
	public	bool	deadFlg;											//デッドフラグ
	private	bool	flickUp;											//上フリック
	private	bool	flickRight;											//右フリック
	private	bool	flickDown;											//下フリック
	private	bool	flickLeft;											//左フリック
	private	bool	powerCookieFlg;										//パワークッキーを食べたフラグ
	private	float	powerCookieTime;									//パワークッキー有効時間
	private	float	speed;												//速さ
	/// <summary>
	/// Uses the numbering 1 up, 2 right, 3 down, 4 left. It is set as soon as a swipe is read, even
	/// if the turn is blocked, so the turn stays remembered for later frames.
	/// </summary>
	private	int		dir;												//進行方向
	private	float	e_time;
	
	private float   rayLength 		  = 0.18f;							//Rayの距離
	private float 	defaultSpeed	  = 0.9f;							//デフォルトの速さ
	/// <summary>
	/// Passed to the map controller's moveCheckX/moveCheckY to decide whether a remembered turn may
	/// be taken at the current coordinate.
	/// </summary>
	private float	moveRange 		  = 14f;							//移動幅
	private float	pointUpCookieMagnification = 1f;					//ポイントアップの倍率
	
	private	int		preDir = -1;										//進行方向の保存							
	
	/// <summary>
	/// Local start position, restored by myStart, nextStart and continueStart.
	/// </summary>
	private Vector3	defaultPos		= new Vector3(0f,-352f,0f);			//初期座標
	
	private float effect_time = 1;
	
	/// <summary>
	/// skillSpeed is read only in this method, so a value given to setSkillSpeed affects movement
	/// only if it is set before the speed line runs; a value of 0 falls back to defaultSpeed (0.9).
	/// </summary>
	public	void	myStart (Action a_skillCheck) {
		flickRayLow		 = new RaycastHit2D ();
		flickRayHigh	 = new RaycastHit2D ();
		posLowHigh		 = new Vector2[2,2];								//上下左右に座標をずらした値を入れるのは2回
		pacmanInParam   = pacmanScene.GetComponent<PacmanInParam>();
		pacmanSkillControllerScr 	= GetComponent<PacmanSkillController>();
		pacmanSkillControllerScr.myStart(a_skillCheck);
		speed			= skillSpeed!=0?skillSpeed:defaultSpeed;			//スピードの初期化
		animator        = GetComponent<Animator> ();						//Animatorコンポーネントを取得
		// A speed of 0 freezes the animation until moveStart sets it to 1. The movement code
		// itself does not check animator.speed.
		animator.speed  = 0;												//アニメーションをstorp
		transform.localPosition = defaultPos;								//初期座標をセット
		monsterMoveControllerScr   = pacmanMap.GetComponent<MonsterMoveController>();		//パクパクにアタッチされた	MonsterMoveControllerを取得
		pacmanSoundControllerScr   = pacmanSounds.GetComponent<PacmanSoundController>();	//パクパクにアタッチされた	pacmanSoundControllerを取得
		pacmanMapControllerScr     = pacmanMap.GetComponent<PacmanMapController>();			//パクパクにアタッチされた	PacmanMapControllerを取得
		pacmanLifeScr			   = pacmanMap.GetComponent<PacmanLife>();					//パクパクにアタッチされた	PacmanLifeを取得
	}
	
	/// <summary>
	/// Indexed by direction minus one, e.g. direction 3 (down) gives translateDir[2] = -Vector2.up.
	/// </summary>
	private	Vector2[] translateDir	= {Vector2.up,							//上
																			   Vector2.right,						//右
																			   -Vector2.up,							//下
																			   -Vector2.right};						//左
	
	//毎回止まらせる位置をRayを飛ばして アバターカーテンとの当たり判定で取る
	public	void	myUpdate () {
		//デッドフラグがtrueなら処理を抜ける
		if(deadFlg){return;}
		//上下左右に座標をずらす処理
		posLowHigh [0,0] = transform.position;
		posLowHigh [0,1] = transform.position;
		posLowHigh [1,0] = transform.position;
		posLowHigh [1,1] = transform.position;
		// Worked example: at world position (1.00, 2.00), row 0 becomes (0.92, 2.00) and (1.08,
		// 2.00), and row 1 becomes (1.00, 1.92) and (1.00, 2.08).
		posLowHigh [0,0].x -= rayRange;
		posLowHigh [0,1].x += rayRange;
		posLowHigh [1,0].y -= rayRange;
		posLowHigh [1,1].y += rayRange;
		
		// These single centre rays, masked to the Wall layer, are used only in checkMove's
		// fallback branches. They decide whether the remembered direction in dir is open yet.
		hitUp	  = Physics2D.Raycast (transform.position, Vector2.up , rayLength, 1 << LayerMask.NameToLayer("Wall"));
		hitRight  = Physics2D.Raycast (transform.position, Vector2.right, rayLength, 1 << LayerMask.NameToLayer("Wall"));
		hitDown   = Physics2D.Raycast (transform.position, -Vector2.up, rayLength, 1 << LayerMask.NameToLayer("Wall"));
		hitLeft   = Physics2D.Raycast (transform.position, -Vector2.right, rayLength, 1 << LayerMask.NameToLayer("Wall"));
		
		// The flags are cleared every frame, so a swipe reaches flickMove only on the frame the
		// button is released; after that, only dir remembers it.
		flickUp	   = false;
		flickRight = false;
		flickDown  = false;
		flickLeft  = false;
		
		//パワークッキーを食べたフラグがtrueなら
		if(powerCookieFlg){
			powerCookieTime -= Time.deltaTime;
			//制限時間が2秒以下なら
			if(powerCookieTime <= 2){
				// This is called on every frame of the last two seconds. The sound controller
				// swaps tracks only on the first of those calls.
				pacmanSoundControllerScr.switchPowerCookieLimit();
			}
			//制限時間が0秒以下なら
			if(powerCookieTime <= 0){
				//パワーククッキーを食べたフラグをfalseに
				powerCookieFlg = false;
				// When the timer runs out, the monsters' power-down ends and the music returns to
				// the normal track.
				monsterMoveControllerScr.stopPowerDown();
				pacmanSoundControllerScr.switchBgm();
			}
		}
		// The wrap/clamp runs before changePos is captured, so the lane corrections below work on
		// the already corrected position.
		checkAreaOut(pacmanInParam.getDifficulty());
		
		// Snapshot of the local position. flickMove and beforeFlickMove overwrite one axis of it
		// and write it back.
		changePos		= transform.localPosition;

		pacmanSkillControllerScr.timeCntActiveSkill();	//アクティブスキルが使用されてる場合、制限時間カウントを開始
		
		//画面左クリックでスタート座標取得
		if (Input.GetKeyDown (KeyCode.Mouse0)) {
			flickStartPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
		}
		//離すと終了座標取得 & 向きを取得する
		if (Input.GetKeyUp (KeyCode.Mouse0)) {
			flickEndPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z); 
			// The distance is start minus end, so a positive dirX means the pointer moved left and
			// a positive dirY means it moved down. Example: start (300,200) and end (250,210) give
			// dirX = 50 and dirY = -10; since 50 >= 10 and 50 >= 5, the result is dir 4 (left).
			// Ties between the axes count as horizontal.
			float dirX	= flickStartPos.x - flickEndPos.x, 					//X軸の移動距離
				  dirY  = flickStartPos.y - flickEndPos.y;					//Y軸の移動距離
			//遊びがX軸->Y軸->で範囲を取る処理
			if(Mathf.Abs(dirX) >= Mathf.Abs(dirY)){
				if(Mathf.Abs(dirX) >= minFlickPosX){
					if(dirX >= minFlickPosX){dir = 4;flickLeft  = true;} 			//左
					else			 {dir = 2;flickRight = true;}					//右
				}
				
			} else {
				if(Mathf.Abs(dirY) >= minFlickPosY){
					if(dirY >= minFlickPosY){dir = 3;flickDown = true;}			//下
					else			 {dir = 1;flickUp  = true;}					//上
				}
			}
		}
		// All movement for the frame happens in this one call.
		checkMove();
	}
	
	//移動方向をチェックするメソッド
	private void checkMove() {
		
		//if文の重なりをなくす為に前に進む処理 => はしっこじゃなかった場合=>進行方向から進めないものだったら
		if(flickUp){
			// The swipe flags are tested first. myUpdate's swipe block sets at most one of them,
			// so only one branch can win.
			flickMove(1);
		} else if(flickRight){
			flickMove(2);
		} else if(flickDown){
			flickMove(3);
		} else if(flickLeft){
			flickMove(4);
		} else if(hitUp.collider == null && dir == 1){
			beforeFlickMove(1);			
		} else if(hitRight.collider == null && dir == 2){
			beforeFlickMove(2);
		} else if(hitDown.collider == null && dir == 3){
			beforeFlickMove(3);
		} else if(hitLeft.collider == null && dir == 4){
			beforeFlickMove(4);
		} else {
			//今向いてる方向に1動かす
			move();
		}
	}
	
	//フリックされた時の移動の処理
	public void flickMove(int index) {
		//X座標を現在座標を上下左右にずらして4つ判定を取るのではなく上下左右の上限、下限で持つから２パターンの判定に減り速度アップ
		//マスの判定
		flickRayLow = Physics2D.Raycast (posLowHigh[(index - 1) % 2, 0], translateDir[index-1], rayLength, 1 << LayerMask.NameToLayer("Wall"));
		// Both edge rays must miss a wall for the turn to be taken, so an opening narrower than
		// the body is refused. For index 3 (down), (3-1) % 2 = 0 selects the x-shifted points, and
		// the rays point along translateDir[2].
		flickRayHigh = Physics2D.Raycast (posLowHigh[(index - 1) % 2, 1], translateDir[index-1], rayLength, 1 << LayerMask.NameToLayer("Wall"));

		//Rayが飛ばした方向にオブジェクトがなければ
		if(flickRayLow.collider == null && flickRayHigh.collider == null){
			// Vertical moves (index 1 or 3) realign x through getMapCorrectionPosX; horizontal
			// moves realign y through getMapCorrectionPosY.
			if ((index - 1) % 2 == 0) {
				changePos.x	=	pacmanMapControllerScr.getMapCorrectionPosX(changePos.x);	
			} else {
				changePos.y =	pacmanMapControllerScr.getMapCorrectionPosY(changePos.y);
			}			
			// The corrected position is written before Translate, so the step starts from the
			// corrected coordinate.
			transform.localPosition = changePos;
			//今向いてる方向に1動かす
			transform.Translate(translateDir[index - 1] *  speed * Time.deltaTime);
			// The "key" value selects the animation and is also the direction move() uses on later
			// frames.
			animator.SetInteger("key",index);
			dir = index;
		} else {
			// If the turn is blocked, the character keeps going in its current animated direction.
			// dir still holds the swiped direction, so checkMove retries it on later frames.
			switch (animator.GetInteger("key")) {
				case 1:
					transform.Translate(Vector2.up * speed * Time.deltaTime);
					break;
				case 2:
					transform.Translate(Vector2.right * speed * Time.deltaTime);
					break;
				case 3:
					transform.Translate(-Vector2.up * speed * Time.deltaTime);
					break;
				case 4:
					transform.Translate(-Vector2.right * speed * Time.deltaTime);
					break;
			}
		}
	}

	/// <summary>
	/// Unlike flickMove, this method does not change dir, because dir already holds index. If the
	/// map controller refuses the turn, the character continues with move().
	/// </summary>
	public void beforeFlickMove(int index) {
		if ((index - 1) % 2 == 0) {
			// Horizontal-axis indices here are 1 and 3 (up and down), because moving vertically
			// requires the x coordinate to be aligned.
			if (pacmanMapControllerScr.moveCheckX(changePos.x, moveRange)) {
				changePos.x = pacmanMapControllerScr.moveSetX(changePos.x);
				transform.localPosition = changePos;
				//今向いてる方向に1動かす
				transform.Translate(translateDir[index - 1] *  speed * Time.deltaTime);
				animator.SetInteger("key", index);
			} else {
				move();
			}
		} else {
			if (pacmanMapControllerScr.moveCheckY(changePos.y, moveRange)) {
				changePos.y = pacmanMapControllerScr.moveSetY(changePos.y);
				transform.localPosition = changePos;
				//今向いてる方向に1動かす
				transform.Translate(translateDir[index - 1] *  speed * Time.deltaTime);
				animator.SetInteger("key", index);
			} else {
				move();
			}
		}
	}
	
	//フリックされていない時の移動（１loopの処理) 間や位置的にながれる。
	private void move(){
		// Key 0 (set by enableDead) or any value outside 1 to 4 matches no case, so the character
		// does not move.
		switch (animator.GetInteger("key")) {
			case 1:
				transform.Translate(Vector2.up 		* speed * Time.deltaTime);
				break;
			case 2:
				transform.Translate(Vector2.right 	* speed * Time.deltaTime);
				break;
			case 3:
				transform.Translate(-Vector2.up 	* speed * Time.deltaTime);
				break;
			case 4:
				transform.Translate(-Vector2.right 	* speed * Time.deltaTime);
				break;
		}
	}
	
	//パックマンの初期化メソッド
	public void nextStart(){
		// Full reset for a new round: the start position, direction left, frozen animation, the
		// animator returned to its initial state, and deadFlg cleared so myUpdate runs again.
		transform.localPosition = defaultPos;
		dir		 				= 4;
		animator.speed  		= 0;											//アニメーションをstorp
		animator.Rebind();												    //Animator Bind
		deadFlg					= false;
	}
	
	//パックマンの初期化メソッド(死んだあとにスタートするやつ)
	public void continueStart(){
		// Only the position is reset. deadFlg, dir and the animator parameters are left as they
		// are.
		transform.localPosition = defaultPos;								//初期座標をセット
	}
	
	//移動を止める
	public void moveStop(){
		// Only the animation is frozen; dir and the animator key are kept.
		animator.speed = 0;
	}
	
	//移動を開始する
	public void moveStart(){
		// Makes the collider solid again after enableDead turned it into a trigger.
		transform.GetComponent<Collider2D>().isTrigger = false;							//パクパクのColliderを有効に
		animator.speed = 1;
		// The map is recognised by its instantiated clone name. On that map the character starts
		// facing up; on every other map it starts facing left.
		if(pacmanMapControllerScr.getMapName().Equals("pacman_map_hard(Clone)")){
			dir = 1;
		}else{
			dir = 4;
		}
	}
	
	//パワークッキーを食べたフラグと有効時間を設定する
	public void setPowerCookieFlgAndTime(){
		powerCookieFlg = true;
		// Duration tiers: technic up to 60 gives 5 s, up to 90 gives 6 s, up to 130 gives 7 s, and
		// anything above gives 8 s. For example, technic 100 gives 7 s. Unlike
		// startSkillPowerCookie, this method does not call startPowerDown.
		if(pacmanInParam.getAvaterTechnic() <= 60){
			powerCookieTime = powerCookieTimeTbl[0];
		}else if(pacmanInParam.getAvaterTechnic() <= 90){
			powerCookieTime = powerCookieTimeTbl[1];
		}else if(pacmanInParam.getAvaterTechnic() <= 130){
			powerCookieTime = powerCookieTimeTbl[2];
		}else{
			powerCookieTime = powerCookieTimeTbl[3];
		}
	}
	
	//スキルによるパワークッキーの効果
	public void startSkillPowerCookie(float time){
		// The time set here is counted down by myUpdate, which ends the effect when it reaches 0.
		powerCookieFlg = true;
		powerCookieTime = time;
		monsterMoveControllerScr.startPowerDown();
	}
	
	public float getPowerCookieTime(){
		return powerCookieTime;
	}
	
	public bool getPowerCookieFlg(){
		return powerCookieFlg;
	}
	
	/// <summary>
	/// Clearing the flag here stops the countdown without calling stopPowerDown or switching the
	/// music.
	/// </summary>
	public void setPowerCookieFlg(bool powerCookieFlg){
		this.powerCookieFlg = powerCookieFlg;
	}
	
	void	OnCollisionEnter2D (Collision2D co) {
		// Every collision is handed to the monster controller, which decides the outcome.
		monsterMoveControllerScr.hitCheck(co);
	}
	
	//パクパクが死んだ時の処理
	public void enableDead(){
		//サウンド
		pacmanSoundControllerScr.switchDeadPacman();
		// The sound controller stops all sources before playing the death sound.
		pacmanSkillControllerScr.stopAllActiveSkill();
		//アニメーションを止める処理
		this.gameObject.GetComponent<Animator>().SetInteger("key",0);
		// Key 0 makes move() do nothing, and the Dead bool drives the death animation.
		GetComponent<Animator>().SetBool("Dead", true);
		//動きを止めるために動けないフラグを立てる
		deadFlg = true;
		//残機を減らす
		pacmanLifeScr.decrementLife();
		// As a trigger, the collider no longer raises OnCollisionEnter2D until moveStart makes it
		// solid again.
		transform.GetComponent<Collider2D>().isTrigger = true;							//パクパクのColliderを無効に

	}
	
	//フリック入力(スキル使用中に近くのフリックされないようになる為メソッド化して全体に入ります。)
	public void inputFlick() {
		//画面左クリックでスタート座標取得
		if (Input.GetKeyDown (KeyCode.Mouse0)) {
			// This repeats myUpdate's swipe reading without moving. The flags it sets are cleared
			// at the start of the next myUpdate, but the dir it sets is kept.
			flickStartPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
		}
		//離すと終了座標取得 & 向きを取得する
		if (Input.GetKeyUp (KeyCode.Mouse0)) {
			flickEndPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z); 
			float dirX	= flickStartPos.x - flickEndPos.x, 					//X軸の移動距離
				  dirY  = flickStartPos.y - flickEndPos.y;					//Y軸の移動距離
			//遊びがX軸->Y軸->で範囲を取る処理
			if(Mathf.Abs(dirX) >= Mathf.Abs(dirY)){
				if(Mathf.Abs(dirX) >= minFlickPosX){
					if(dirX >= minFlickPosX){dir = 4;flickLeft  = true;} 			//左
					else			 {dir = 2;flickRight = true;}					//右
				}
				
			} else {
				if(Mathf.Abs(dirY) >= minFlickPosY){
					if(dirY >= minFlickPosY){dir = 3;flickDown = true;}			//下
					else			 {dir = 1;flickUp  = true;}					//上
				}
			}
		}
	}
	
	//パックマンの座標を修正
	private float pacmanCorrectionPosition(){
		// Returns the map controller's corrected x for the current local position.
		return pacmanMapControllerScr.getMapCorrectionPosX(transform.localPosition.x);
	}
	
	//スキルによる速さを設定
	public void setSkillSpeed(float speed){
		skillSpeed = speed;
	}
	
	/// <summary>
	/// 0 means no skill speed is set; see myStart.
	/// </summary>
	float	skillSpeed;
	
	//画面外出た時の補正メソッド
	private void checkAreaOut(int difficulty){
		// Each difficulty has one or more horizontal tunnel bands of local y. Inside a band,
		// passing x = ±640 wraps the character to the opposite side. Outside the bands, x beyond
		// ±544 is pulled back to ±512, and y beyond ±640 is pulled back to ±608. Examples for
		// difficulty 0: (-650, 32) becomes (640, 32), and (-550, 100) becomes (-512, 100). A
		// difficulty other than 0, 1 or 2 changes nothing.
		switch(difficulty){
			case 0:
				if(transform.localPosition.y >= 30 && transform.localPosition.y <= 34){
					if(transform.localPosition.x < -640){
						transform.localPosition	= new Vector3(640, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 640){
						transform.localPosition	= new Vector3(-640, transform.localPosition.y, transform.localPosition.z);
					}
				}else{					
					if(transform.localPosition.x < -544){
						transform.localPosition	= new Vector3(-512, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 544){
						transform.localPosition	= new Vector3(512, transform.localPosition.y, transform.localPosition.z);
					}
					if(transform.localPosition.y < -640){
						transform.localPosition	= new Vector3(transform.localPosition.x, -608, transform.localPosition.z);
					}else if(transform.localPosition.y > 640){
						transform.localPosition	= new Vector3(transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
			case 1:
				// Difficulty 1 has two tunnel bands: y from -34 to -30 and y from 286 to 290.
				if((transform.localPosition.y >= -34 && transform.localPosition.y <= -30) || (transform.localPosition.y >= 286 && transform.localPosition.y <= 290)){
					if(transform.localPosition.x < -640){
						transform.localPosition	= new Vector3(640, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 640){
						transform.localPosition	= new Vector3(-640, transform.localPosition.y, transform.localPosition.z);
					}
				}else{
					if(transform.localPosition.x < -544){
						transform.localPosition	= new Vector3(-512, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 544){
						transform.localPosition	= new Vector3(512, transform.localPosition.y, transform.localPosition.z);
					}
					if(transform.localPosition.y < -640){
						transform.localPosition	= new Vector3(transform.localPosition.x, -608, transform.localPosition.z);
					}else if(transform.localPosition.y > 640){
						transform.localPosition	= new Vector3(transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
			case 2:
				if(transform.localPosition.y >= 94 && transform.localPosition.y <= 98){
					if(transform.localPosition.x < -640){
						transform.localPosition	= new Vector3(640, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 640){
						transform.localPosition	= new Vector3(-640, transform.localPosition.y, transform.localPosition.z);
					}
				}else{
					if(transform.localPosition.x < -544){
						transform.localPosition	= new Vector3(-512, transform.localPosition.y, transform.localPosition.z);
					}else if(transform.localPosition.x > 544){
						transform.localPosition	= new Vector3(512, transform.localPosition.y, transform.localPosition.z);
					}
					if(transform.localPosition.y < -640){
						transform.localPosition	= new Vector3(transform.localPosition.x, -608, transform.localPosition.z);
					}else if(transform.localPosition.y > 640){
						transform.localPosition	= new Vector3(transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
		}
	}
	
	public void stopAllActiveSkill() {
		// Forwards to the skill controller; enableDead does the same when the character dies.
		pacmanSkillControllerScr.stopAllActiveSkill();
	}
}
