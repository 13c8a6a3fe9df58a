/*
 * Drives one chasing monster through a maze: it waits in a base, climbs out, then each frame
 * probes for walls with four short raycasts. When it is lined up with a lane, it picks a new
 * heading toward a target that depends on its own GameObject name. myStart and myUpdate are not
 * Unity messages, so another component must call myStart once and then myUpdate every frame.
 * Power-down, death and speed-skill changes arrive through the public start and stop methods.
 * Outside power-down, the Animator's "Dir" integer is the current heading (1 right, 2 left, 3 up,
 * 4 down, 0 none); during power-down, movePowerDown holds it instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MonsterMove : MonoBehaviour {

	/*各Obj*/
	public GameObject pacmanScene;
	/// <summary>
	/// This object's PacmanMove.deadFlg is set on a fatal touch, while the chase target position is
	/// read from pacmanControllerScr.getPacmanObj() instead.
	/// </summary>
	public GameObject pacmanObj;
	/// <summary>
	/// Read only by the blue monster, whose target is the player's position mirrored away from this
	/// object.
	/// </summary>
	public GameObject monsterRed;
	public GameObject pacmanMapObj;

	/// <summary>
	/// Refreshed in myUpdate before checkMoveDir reads them; a null collider means that side is
	/// open within rayRange.
	/// </summary>
	RaycastHit2D hitUp;
	RaycastHit2D hitRight;
	RaycastHit2D hitDown;
	RaycastHit2D hitLeft;
	PacmanController pacmanControllerScr;
	PacmanInParam pacmanInParam;
	MonsterMoveController monsterMoveControllerScr;
	PacmanMapController pacmanMapController;
	/// <summary>
	/// Scratch copy of localPosition that myUpdate snaps onto a lane before writing it back.
	/// </summary>
	Vector2 pos;
	/// <summary>
	/// Position of the last turn or spawn; checkMoveDir keeps the current heading while the monster
	/// stays within 50 units of it on both axes with matching signs.
	/// </summary>
	Vector2 tmpPos;
	/// <summary>
	/// Countdown in seconds before leaving the base; outBase truncates it to int, so a value of 2
	/// releases the monster after about one second.
	/// </summary>
	private float outBaseTime;
	/// <summary>
	/// Units per second used by every Translate call; the state methods switch it between
	/// defaultSpeed, powerDownSpeed and speedDownSkillSpeed.
	/// </summary>
	private float speed;
	private float defaultSpeed;
	private float powerDownSpeed;
	private float speedDownSkillSpeed;
	/// <summary>
	/// Length of each wall raycast.
	/// </summary>
	private float rayRange = 0.18f;
	/// <summary>
	/// Tolerance passed to the map controller's lane checks; a turn is applied only when
	/// monsterMoveCheckX or monsterMoveCheckY accepts the position with it.
	/// </summary>
	private float moveRange = 14;
	/// <summary>
	/// Heading used while powered down, because startPowerDown zeroes the Animator's Dir;
	/// stopPowerDown copies this value back.
	/// </summary>
	private int movePowerDown;
	private bool deadFlg;
	private bool powerDownFlg;
	private bool outBaseFlg;
	/// <summary>
	/// Set once the monster reaches y 80 on its way out; startPowerDown ignores calls until then.
	/// </summary>
	private bool moveStartFlg;

	/// <summary>
	/// Must run before myUpdate: it caches the controllers, clears the state flags, resets the
	/// Animator and places the monster at its home. speed is taken from defaultSpeed here, so it
	/// stays 0 unless setSpeed has already given defaultSpeed a value.
	/// </summary>
	public void myStart() {
		pacmanControllerScr = pacmanScene.GetComponent<PacmanController> ();
		pacmanInParam = pacmanScene.GetComponent<PacmanInParam> ();
		monsterMoveControllerScr = pacmanMapObj.GetComponent<MonsterMoveController> ();
		pacmanMapController = pacmanMapObj.GetComponent<PacmanMapController> ();
		outBaseFlg = false;
		deadFlg = false;
		powerDownFlg = false;
		moveStartFlg = false;
		speed = defaultSpeed;
		this.GetComponent<Animator> ().SetInteger ("Dir",0);
		this.GetComponent<Animator> ().SetInteger ("PowerDown",0);
		this.GetComponent<Animator> ().SetBool ("Dead",false);
		// Rebind returns the Animator to its default state, so the parameters set above start from
		// a clean state.
		this.GetComponent<Animator> ().Rebind ();
		setDefaultPos ();
	}	
	
	/// <summary>
	/// Each frame the monster either leaves the base, or does nothing while dead, or probes walls,
	/// updates flashing and wrap-around, and then takes one step.
	/// </summary>
	public void myUpdate() {
		if (outBaseFlg == false) {
			outBase();
			return;
		} else if (deadFlg == true) {
			return;
		}
		PacmanMove pacmanControllerMoveScr = pacmanControllerScr.getPacmanObj ().GetComponent<PacmanMove> ();
		int moveDirAnim = this.GetComponent<Animator>().GetInteger("Dir");
		// The shift turns the layer index into a mask, so only colliders on the "Wall" layer stop
		// the probe.
		hitUp = Physics2D.Raycast(transform.position, Vector2.up, rayRange, 1 << LayerMask.NameToLayer("Wall"));
		hitRight = Physics2D.Raycast(transform.position, Vector2.right, rayRange, 1 << LayerMask.NameToLayer("Wall"));
		hitDown = Physics2D.Raycast(transform.position, -Vector2.up, rayRange, 1 << LayerMask.NameToLayer("Wall"));
		hitLeft = Physics2D.Raycast(transform.position, -Vector2.right, rayRange, 1 << LayerMask.NameToLayer("Wall"));
		// Flashing starts once the remaining power-cookie time is in (0, 2]; at exactly 0 it is
		// not triggered.
		if (powerDownFlg == true) {
			float tim = pacmanControllerMoveScr.getPowerCookieTime ();
			if (tim <= 2 && tim > 0) {
				startPowerDownFlash ();
			}
		}
		// Wrapping or clamping happens before pos is read, so the turn logic sees the corrected
		// position.
		checkAreaOut (pacmanInParam.getDifficulty ());
		pos = transform.localPosition;
		// Both branches have the same shape: a turn is applied only when the map controller
		// reports the monster on a lane. The cross axis is then snapped, the turn point is
		// recorded if the heading changed, and one step is taken; off a lane, move keeps the old
		// heading.
		if (powerDownFlg == true) {
			/*パワーダウン時の動き*/
			switch (checkMoveDir (movePowerDown)) {
				//右
				case 1:
					// Snapping y onto the row the controller reports keeps a horizontal run from
					// drifting off the lane.
					if (pacmanMapController.monsterMoveCheckY (pos.y, moveRange) == true) {
						pos.y = pacmanMapController.monsterMoveSetY (pos.y, moveRange);
						transform.localPosition = pos;
						// tmpPos is recorded only on a real change, so going straight does not
						// restart the 50-unit hold in checkMoveDir.
						if (movePowerDown != 1) {
							tmpPos = pos;
						}
						transform.Translate (Vector2.right * speed * Time.deltaTime);
						// movePowerDown is the heading state here; the Animator's Dir stays 0
						// during power-down.
						movePowerDown = 1;
					} else {
						// Between rows the previous heading continues instead of turning.
						move (movePowerDown);
					}
					break;
				//左
				case 2:
					if (pacmanMapController.monsterMoveCheckY (pos.y, moveRange) == true) {
						pos.y = pacmanMapController.monsterMoveSetY (pos.y, moveRange);
						transform.localPosition = pos;
						if (movePowerDown != 2) {
							tmpPos = pos;
						}
						transform.Translate (-Vector2.right * speed * Time.deltaTime);
						movePowerDown = 2;
					} else {
						move (movePowerDown);
					}
					break;
				//上
				case 3:
					if (pacmanMapController.monsterMoveCheckX (pos.x, moveRange)) {
						pos.x = pacmanMapController.monsterMoveSetX (pos.x, moveRange);
						transform.localPosition = pos;
						if (movePowerDown != 3) {
							tmpPos = pos;
						}
						transform.Translate (Vector2.up * speed * Time.deltaTime);
						movePowerDown = 3;
					} else {
						move (movePowerDown);
					}
					break;
				//下
				case 4:
					if (pacmanMapController.monsterMoveCheckX (pos.x, moveRange)) {
						pos.x = pacmanMapController.monsterMoveSetX (pos.x, moveRange);
						transform.localPosition = pos;
						if (movePowerDown != 4) {
							tmpPos = pos;
						}
						transform.Translate (-Vector2.up * speed * Time.deltaTime);
						movePowerDown = 4;
					} else {
						move (movePowerDown);
					}
					break;
			}
		} else {
			// Outside power-down the Animator's Dir is both the displayed facing and the heading
			// that checkMoveDir keeps.
			switch (checkMoveDir (moveDirAnim)) {
				//右
				case 1:
					if (pacmanMapController.monsterMoveCheckY (pos.y, moveRange) == true) {
						pos.y = pacmanMapController.monsterMoveSetY (pos.y, moveRange);
						transform.localPosition = pos;
						if (moveDirAnim != 1) {
							tmpPos = pos;
						}
						transform.Translate (Vector2.right * speed * Time.deltaTime);
						// Writing Dir is what stores the new heading for the next frame.
						this.GetComponent<Animator> ().SetInteger ("Dir", 1);
					} else {
						// Dir is read again here; it still equals moveDirAnim because nothing
						// wrote it this frame.
						move (this.GetComponent<Animator> ().GetInteger ("Dir"));
					}
					break;
				//左
				case 2:
					if (pacmanMapController.monsterMoveCheckY (pos.y, moveRange) == true) {
						pos.y = pacmanMapController.monsterMoveSetY (pos.y, moveRange);
						transform.localPosition = pos;
						if (moveDirAnim != 2) {
							tmpPos = pos;
						}
						transform.Translate (-Vector2.right * speed * Time.deltaTime);
						this.GetComponent<Animator> ().SetInteger ("Dir", 2);
					} else {
						move (this.GetComponent<Animator> ().GetInteger ("Dir"));
					}
					break;
				//上
				case 3:
					
					if (pacmanMapController.monsterMoveCheckX (pos.x, moveRange)) {
						pos.x = pacmanMapController.monsterMoveSetX (pos.x, moveRange);
						transform.localPosition = pos;
						if (moveDirAnim != 3) {
							tmpPos = pos;
						}
						transform.Translate (Vector2.up * speed * Time.deltaTime);
						this.GetComponent<Animator> ().SetInteger ("Dir", 3);
					} else {
						move (this.GetComponent<Animator> ().GetInteger ("Dir"));
					}
					break;
				//下
				case 4:
					if (pacmanMapController.monsterMoveCheckX (pos.x, moveRange)) {
						pos.x = pacmanMapController.monsterMoveSetX (pos.x, moveRange);
						transform.localPosition = pos;
						if (moveDirAnim != 4) {
							tmpPos = pos;
						}
						transform.Translate (-Vector2.up * speed * Time.deltaTime);
						this.GetComponent<Animator> ().SetInteger ("Dir", 4);
					} else {
						move (this.GetComponent<Animator> ().GetInteger ("Dir"));
					}
					break;
			}
		}
	}
	/// <summary>
	/// Takes one frame's step along the given heading; 0 or any other value leaves the monster
	/// where it is.
	/// </summary>
	private void move(int dir) {
		switch (dir) {
			case 1:
				transform.Translate (Vector2.right * speed * Time.deltaTime);
				break;
			case 2:
				transform.Translate (-Vector2.right * speed * Time.deltaTime);
				break;
			case 3:
				transform.Translate (Vector2.up * speed * Time.deltaTime);
				break;
			case 4:
				transform.Translate (-Vector2.up * speed * Time.deltaTime);
				break;
		}
	}

	/*初期位置*/
	private void setDefaultPos() {
		// Home position and release delay are chosen by GameObject name: red goes to (0,64) at
		// once, pink to (0,0) after 2, blue to (-64,0) after 5, and any other name to (64,0) after
		// 10. The collider stays a trigger until outBase finishes.
		transform.GetComponent<Collider2D> ().isTrigger = true;
		//赤
		if (transform.name.Equals("pacman_chara_monster_red_0")) {
			transform.localPosition = new Vector2 (0, 64);
			outBaseTime = 0;
		//ピンク
		} else if (transform.name.Equals("pacman_chara_monster_pink_0")) {
			transform.localPosition = new Vector2 (0, 0);
			outBaseTime = 2;
		//青
		} else if (transform.name.Equals("pacman_chara_monster_blue_0")) {
			transform.localPosition = new Vector2 (-64, 0);
			outBaseTime = 5;
		//黄
		} else {
			transform.localPosition = new Vector2 (64, 0);
			outBaseTime = 10;
		}
		// Starting tmpPos at home means the first decisions outside the base measure distance from
		// here.
		tmpPos = transform.localPosition;
	}
	/*外に出す*/
	public void outBase() {
		outBaseTime -= Time.deltaTime;
		//待ち時間が残っているなら抜ける
		if ((int)outBaseTime > 0) {
			// The wait continues while (int)outBaseTime is above 0. For example, 2 drops to 0.99
			// after about one second and truncates to 0, so the monster goes; red's 0 releases at
			// once.
			return;
		}

		//横にあるなら横出しを行う
		if (transform.localPosition.x <= -5) {
			// A monster placed beside the centre first slides horizontally until x is in (-5, 5],
			// at a fixed 0.9 units per second that does not depend on speed.
			transform.Translate (Vector2.right * 0.9f * Time.deltaTime);
			return;
		} else if (transform.localPosition.x > 5) {
			transform.Translate (-Vector2.right * 0.9f * Time.deltaTime);
			return;
		}

		//動き出すか判定
		if (transform.localPosition.y >= 80) {
			// From y 80 the monster counts as started, so power-down can catch it before it is
			// fully outside.
			moveStartFlg = true;
		}

		//縦方向に移動
		if (transform.localPosition.y <= 160) {
			// The monster climbs until y passes 160; on that frame the collider becomes solid and
			// myUpdate switches to chase movement.
			transform.Translate (Vector2.up * 0.9f * Time.deltaTime);
		} else {
			//もし出るのが終了したら外に出たフラグを立てる
			transform.GetComponent<Collider2D> ().isTrigger = false;
			outBaseFlg = true;
		}
	}

	/// <summary>
	/// Contact matters only while alive and only with the collider named "PacmanLife": a
	/// powered-down monster is handed to the controller's eatMonster, otherwise the player's
	/// PacmanMove is marked dead.
	/// </summary>
	void OnTriggerEnter2D (Collider2D collision) {
		if (deadFlg == false) {
			if (collision.name.Equals ("PacmanLife")) {
				if (getPowerDownFlg () == true) {
					monsterMoveControllerScr.eatMonster (this.gameObject);
				} else {
					pacmanObj.GetComponent<PacmanMove> ().deadFlg = true;
				}
			}
		}
	}
	/*各種動きの判断*/
	int checkMoveDir(int moveDirAnim) {
		// Returns this frame's heading from the current heading and the wall hits myUpdate stored.
		// The heading is kept near the last turn point or where no side opening exists. Otherwise
		// the open exits are collected, the colour's target rule is applied, and a random open
		// exit is the fallback.
		List<string> exitDir = new List<string>();
		float disX;
		float disY;
		float bmPosX;
		float bmPosY;		
		float disBlueX;
		float disBlueY;
		float defPosX = transform.localPosition.x;
		float defPosY = transform.localPosition.y;
		float pacPosX = pacmanControllerScr.getPacmanObj ().transform.localPosition.x;
		float pacPosY = pacmanControllerScr.getPacmanObj ().transform.localPosition.y;
		disX = defPosX - pacPosX;
		disY = defPosY - pacPosY;
		bool checkX = false;
		bool checkY = false;
		// For example, with tmpPos (0,64) and position (0,120) the y gap is 56, so checkY stays
		// false and a decision is made.
		if (Mathf.Sign (tmpPos.x) == Mathf.Sign (transform.localPosition.x)) {
			if (Mathf.Abs (tmpPos.x - transform.localPosition.x) < 50) {
				checkX = true;
			}
		}
		if (Mathf.Sign (tmpPos.y) == Mathf.Sign (transform.localPosition.y)) {
			if (Mathf.Abs (tmpPos.y - transform.localPosition.y) < 50) {
				checkY = true;
			}
		}
		if (checkX == true && checkY == true) {
			return moveDirAnim;
		}
		//上に壁がないなら脱出フラグを立てる
		if (moveDirAnim != 3 && moveDirAnim != 4 && (hitUp.collider == null)) { exitDir.Add ("up"); }
		//右に壁がないなら脱出フラグを立てる
		if (moveDirAnim != 1 && moveDirAnim != 2 && (hitRight.collider == null)) { exitDir.Add ("right"); }
		//下に壁がないなら脱出フラグを立てる
		if (moveDirAnim != 3 && moveDirAnim != 4 && (hitDown.collider == null)) { exitDir.Add ("down"); }
		//左に壁がないなら脱出フラグを立てる
		if (moveDirAnim != 1 && moveDirAnim != 2 && (hitLeft.collider == null)) { exitDir.Add ("left"); }

		//３叉路以上でないなら抜ける
		if (exitDir.Count <= 0) {
			return moveDirAnim;
		}

		// The side exits added above are perpendicular to the heading, and all open directions
		// count when the heading is 0. Straight ahead joins only after a side exit exists, and the
		// reverse direction is never a candidate, so a moving monster does not turn back.
		if (moveDirAnim == 3 && hitUp.collider == null) { exitDir.Add ("up"); }
		if (moveDirAnim == 1 && hitRight.collider == null) { exitDir.Add ("right"); }
		if (moveDirAnim == 4 && hitDown.collider == null) { exitDir.Add ("down"); }
		if (moveDirAnim == 2 && hitLeft.collider == null) { exitDir.Add ("left"); }

		//パックモンに近いほうへ移動
		if (transform.name.Equals ("pacman_chara_monster_red_0")) {
			//パックモンより近いなら、方向転換
			if ((Mathf.Abs (disX) > Mathf.Abs (disY))) {
				// Red targets the player directly: it tries the axis with the larger gap first,
				// toward the player, then the other axis. For example, with the monster at (200,0)
				// and the player at (0,50), 200 > 50 gives left first, then up.
				if (defPosX < pacPosX) {
					//右が進めるなら右へ移動
					if (exitDir.Contains ("right")) {
						moveDirAnim = 1;
						return moveDirAnim;
					//上は進めないなら下か左へ移動する
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
			    } else {
					if (exitDir.Contains ("left")) {
						moveDirAnim = 2;
						return moveDirAnim;
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
				}
			} else {
				if (defPosY < pacPosY) {
					if (exitDir.Contains ("up")) {
						moveDirAnim = 3;
						return moveDirAnim;
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				} else {
					if (exitDir.Contains ("down")) {
						moveDirAnim = 4;
						return moveDirAnim;
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				}
			}			
		}else if (transform.name.Equals ("pacman_chara_monster_pink_0")) {	
			//パックモンより近いなら、方向転換
			if ((Mathf.Abs (disX) > Mathf.Abs (disY))) {
				// Pink uses the same target but swaps the axis preference: with the larger
				// horizontal gap it tries vertical first, and the reverse.
				if (defPosY < pacPosY) {
					//上が進めるなら上へ移動
					if (exitDir.Contains ("up")) {
						moveDirAnim = 3;
						return moveDirAnim;
						//上は進めないなら下か左へ移動する
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				} else {
					if (exitDir.Contains ("down")) {
						moveDirAnim = 4;
						return moveDirAnim;
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				}
			} else {
				if (defPosX < pacPosX) {
					if (exitDir.Contains ("right")) {
						moveDirAnim = 1;
						return moveDirAnim;
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
				} else {
					if (exitDir.Contains ("left")) {
						moveDirAnim = 2;
						return moveDirAnim;
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
				}
			}
			//青の移動方法
		} else if (transform.name.Equals ("pacman_chara_monster_blue_0")) {
			// Blue aims at target = player − (red − player). For example, red at (100,0) and the
			// player at (40,20) give disBlue (60,−20) and target (−20,40).
			bmPosX = monsterRed.transform.localPosition.x;
			bmPosY = monsterRed.transform.localPosition.y;
			disBlueX = bmPosX - pacPosX;
			disBlueY = bmPosY - pacPosY;
			pacPosX = pacPosX - disBlueX;
			pacPosY = pacPosY - disBlueY;
			//パックモンより近いなら、方向転換
			if ((Mathf.Abs (disBlueX) > Mathf.Abs (disBlueY))) {
				// The axis choice uses the red-to-player gap rather than this monster's own
				// distance, so in the example 60 > 20 tries horizontal first.
				if (defPosX < pacPosX) {
					//右が進めるなら右へ移動
					if (exitDir.Contains ("right")) {
						moveDirAnim = 1;
						return moveDirAnim;
						//上は進めないなら下か左へ移動する
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
				} else {
					if (exitDir.Contains ("left")) {
						moveDirAnim = 2;
						return moveDirAnim;
					} else if (defPosY < pacPosY) {
						if (exitDir.Contains ("up")) {
							moveDirAnim = 3;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("down")) {
							moveDirAnim = 4;
							return moveDirAnim;
						}
					}
				}
			} else {
				if (defPosY < pacPosY) {
					if (exitDir.Contains ("up")) {
						moveDirAnim = 3;
						return moveDirAnim;
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				} else {
					if (exitDir.Contains ("down")) {
						moveDirAnim = 4;
						return moveDirAnim;
					} else if (defPosX < pacPosX) {
						if (exitDir.Contains ("right")) {
							moveDirAnim = 1;
							return moveDirAnim;
						}
					} else {
						if (exitDir.Contains ("left")) {
							moveDirAnim = 2;
							return moveDirAnim;
						}
					}
				}
			}
		}
		//進める道をランダムに進む
		int i = UnityEngine.Random.Range (0, exitDir.Count);
		// Reached when no preferred exit was open, or for any other name. Random.Range with int
		// bounds excludes the maximum, so i is a valid index, and exitDir is not empty here.
		if (exitDir[i] == "up") {
			moveDirAnim = 3;
		} else if (exitDir[i] == "right") {
			moveDirAnim = 1;
		} else if (exitDir[i] == "down") {
			moveDirAnim = 4;
		} else {
			moveDirAnim = 2;
		}
		return moveDirAnim;
	}

	/*パワーダウンフラグを立てる*/
	public void startPowerDown() {
		// Ignored while dead or before moveStartFlg. The first call saves the heading into
		// movePowerDown, zeroes Dir and switches to powerDownSpeed; later calls only set PowerDown
		// back to 1, which ends any flashing.
		if (deadFlg == false && moveStartFlg == true) {
			if (powerDownFlg == false) {
				powerDownFlg = true;
				int moveDirAnim = this.GetComponent<Animator>().GetInteger("Dir");
				this.GetComponent<Animator>().SetInteger("Dir", 0);
				movePowerDown = moveDirAnim;
				speed = powerDownSpeed;
			}
			this.GetComponent<Animator>().SetInteger("PowerDown", 1);
		}
	}
	/*パワーダウンフラグで点灯するよ*/
	public void startPowerDownFlash() {
		// myUpdate calls this every frame while the cookie time is in (0, 2]; the value 2 selects
		// the flashing Animator state.
		this.GetComponent<Animator>().SetInteger("PowerDown", 2);
	}

	/*パワーダウンフラグを戻す*/
	public void stopPowerDown() {
		// Speed returns to the skill speed if the controller reports the slow-down skill,
		// otherwise to defaultSpeed. Dir gets movePowerDown back, so the chase resumes the same
		// heading.
		if (powerDownFlg == true) {
			powerDownFlg = false;
			if (monsterMoveControllerScr.getSpeedDownSkillFlg() == true) {
				speed = speedDownSkillSpeed;
			} else {
				speed = defaultSpeed;
			}
			this.GetComponent<Animator>().SetInteger("PowerDown", 0);
			this.GetComponent<Animator> ().SetInteger ("Dir", movePowerDown);
		}
	}

	/*落ちてる時のフラグたてる*/
	public void enableDeadFlg() {
		// Power-down is cleared without restoring speed; respawn sets speed again five seconds
		// later, and Invoke calls that private method by name.
		deadFlg = true;
		powerDownFlg = false;
		transform.GetComponent<Collider2D>().isTrigger = true;
		this.GetComponent<Animator>().SetInteger("Dir", 0);
		this.GetComponent<Animator>().SetInteger("PowerDown", 0);
		this.GetComponent<Animator>().SetBool("Dead",true);
		Invoke("respawn",5);
	}

	/// <summary>
	/// Sets both the normal and the current speed; the power-down speed takes effect only at the
	/// next startPowerDown.
	/// </summary>
	public void setSpeed(float speed, float powerDownSpeed) {
		defaultSpeed = speed;
		this.speed = this.defaultSpeed;
		this.powerDownSpeed = powerDownSpeed;
	}
	/*スピードダウンスキル終了*/
	public void stopSpeedDownSkill() {
		// Restores the speed for the current mode and returns the Animator to normal playback.
		if (powerDownFlg == true) {
			this.speed = powerDownSpeed;
		} else {
			this.speed = defaultSpeed;
		}
		this.GetComponent<Animator>().speed = 1;
	}
	/*スピードダウンスキル開始*/
	public void setSpeedDownSkill(float speed) {
		// Overrides the current speed even during power-down; stopPowerDown and respawn read the
		// controller's skill flag to keep it afterwards.
		this.speedDownSkillSpeed = speed;
		this.speed = this.speedDownSkillSpeed;
		this.GetComponent<Animator>().speed = 0.2f;
	}
	public bool getPowerDownFlg() {
		return powerDownFlg;
	}
	/*リスポーン*/
	private void respawn() {
		// Same reset as myStart, but it keeps the cached components and takes the current speed
		// from the skill flag.
		outBaseFlg = false;
		deadFlg = false;
		powerDownFlg = false;
		moveStartFlg = false;
		if (monsterMoveControllerScr.getSpeedDownSkillFlg() == true) {
			speed = speedDownSkillSpeed;
		} else {
			speed = defaultSpeed;
		}
		this.GetComponent<Animator> ().SetInteger ("Dir",0);
		this.GetComponent<Animator> ().SetInteger ("PowerDown",0);
		this.GetComponent<Animator> ().SetBool ("Dead",false);
		this.GetComponent<Animator> ().Rebind ();
		setRespawnPos ();		
	}

	/*リスポーン位置*/
	private void setRespawnPos() {
		// All four monsters wait 3 seconds, which the truncation in outBase turns into about 2.
		transform.GetComponent<Collider2D> ().isTrigger = true;
		//赤
		if (transform.name.Equals("pacman_chara_monster_red_0")) {
			transform.localPosition = new Vector2 (0, 64);
			outBaseTime = 3;
		//ピンク
		} else if (transform.name.Equals("pacman_chara_monster_pink_0")) {
			transform.localPosition = new Vector2 (0, 0);
			outBaseTime = 3;
		//青
		} else if (transform.name.Equals("pacman_chara_monster_blue_0")) {
			transform.localPosition = new Vector2 (-64, 0);
			outBaseTime = 3;
		//黄
		} else {
			transform.localPosition = new Vector2 (64, 0);
			outBaseTime = 3;
		}
		tmpPos = transform.localPosition;
	}
		
	/*マップ端から逆側へ出すよ*/
	private void checkAreaOut(int difficulty) {
		// Each difficulty has tunnel rows where crossing x ±640 wraps to the other edge; for
		// example, on easy at y 32 an x of −641 becomes 640. Elsewhere x beyond ±544 is pulled
		// back to ±512, and y beyond ±640 to ±608. Any other difficulty value changes nothing.
		switch (difficulty) {
			//easy
			case 0:
				if (transform.localPosition.y >= 30 && transform.localPosition.y <= 34) {
					if (transform.localPosition.x < -640) {
						transform.localPosition = new Vector3 (640, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 640) {
						transform.localPosition = new Vector3 (-640, transform.localPosition.y, transform.localPosition.z);
					}
				} else {
					if (transform.localPosition.x < -544) {
						transform.localPosition = new Vector3 (-512, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 544) {
						transform.localPosition = new Vector3 (512, transform.localPosition.y, transform.localPosition.z);
					}
					if (transform.localPosition.y < -640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, -608, transform.localPosition.z);
					} else if (transform.localPosition.y > 640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
			//normal
			case 1:
				// Normal has two tunnel rows, y −34 to −30 and y 286 to 290.
				if ((transform.localPosition.y >= -34 && transform.localPosition.y <= -30) || (transform.localPosition.y >= 286 && transform.localPosition.y <= 290)) {
					if (transform.localPosition.x < -640) {
						transform.localPosition = new Vector3 (640, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 640) {
						transform.localPosition = new Vector3 (-640, transform.localPosition.y, transform.localPosition.z);
					}
				} else {
					if (transform.localPosition.x < -544) {
						transform.localPosition = new Vector3 (-512, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 544) {
						transform.localPosition = new Vector3 (512, transform.localPosition.y, transform.localPosition.z);
					}
					if (transform.localPosition.y < -640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, -608, transform.localPosition.z);
					} else if (transform.localPosition.y > 640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
			//hard
			case 2:
				// Hard has one tunnel row, y 94 to 98.
				if (transform.localPosition.y >= 94 && transform.localPosition.y <= 98) {
					if (transform.localPosition.x < -640) {
						transform.localPosition = new Vector3 (640, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 640) {
						transform.localPosition = new Vector3 (-640, transform.localPosition.y, transform.localPosition.z);
					}
				} else {
					if (transform.localPosition.x < -544) {
						transform.localPosition = new Vector3 (-512, transform.localPosition.y, transform.localPosition.z);
					} else if (transform.localPosition.x > 544) {
						transform.localPosition = new Vector3 (512, transform.localPosition.y, transform.localPosition.z);
					}
					if (transform.localPosition.y < -640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, -608, transform.localPosition.z);
					} else if (transform.localPosition.y > 640) {
						transform.localPosition = new Vector3 (transform.localPosition.x, 608, transform.localPosition.z);
					}
				}
				break;
		}
	}    
}
