/*
 * Moves a character scene in response to taps. A tap or touch plays the walk animation, turns the
 * character toward the point and slides the background the other way on a linear tween; the stand
 * animation plays when it ends. Awake caches the UIRoot scale, and Update divides the converted
 * tap point by it to match the character's local units. MoveChara is a separate wandering loop: it
 * walks to random points and restarts itself when each tween completes.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class CharaSceneController : SSController {

	[SerializeField]	private GameObject _chara;
	[SerializeField]	private GameObject _charaContainer;
    [SerializeField]    private GameObject _background;
    [SerializeField]    private Camera _camera;
	[SerializeField]	private AvatarController _avatar;

	private float _rootScale;

	public override void OnKeyBack(){
		base.OnKeyBack();
	}
	public override void Awake(){
		base.Awake();
		_rootScale = GetComponentInChildren<UIRoot>().transform.localScale.x;
	}
   
    public void QButtonTap(){

    }
    #region --移動--
    /// <summary>
    /// Unity's integer Random.Range leaves out its maximum, so x falls in -350 to 349 and y in -450
    /// to -1.
    /// </summary>
    private Vector3 RandomPosition(){
        int randomX = Random.Range(-350,350);
        int randomY = Random.Range(-450,0);
        return new Vector3(randomX,randomY,0);
    }
	
    private void MoveChara(GameObject chara)
    {
        chara.GetComponent<Animation>().Play("WalkAnime");
        Vector3 targetPosition = RandomPosition();
        float distance = Vector3.Distance(targetPosition, chara.transform.localPosition);
        // This value is the tween's duration. Distance over 50 gives a steady 50 units per second,
        // so 200 units take 4 seconds.
        float speed = distance / 50.0f;
            
        Quaternion rotation = chara.transform.localRotation;
        if (targetPosition.x < chara.transform.localPosition.x)
        {
            rotation.y = 180.0f;
        }
        else
        {
            rotation.y = 0.0f;
        }
        chara.transform.localRotation = rotation;
		 
		HOTween.To(chara.transform,
			speed,new TweenParms()
			.Prop("localPosition",targetPosition)
			.OnComplete(() =>
			{
				MoveChara(chara);
			}
		));
    }
    #endregion
    private void Update(){
        if(Input.GetMouseButtonDown(0)|| Input.touchCount == 1){
            // HOTween.Kill stops every running tween, a wandering loop included, before the new
            // move starts. While one finger stays down, this branch runs each frame and restarts
            // the move.
            HOTween.Kill();
                _chara.GetComponent<Animation>().Play("WalkAnime");
            Vector3 screenPosition = Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition;
            Vector3 py = _camera.ScreenToWorldPoint(screenPosition);
            Vector3 targetPosition = transform.InverseTransformPoint(py);
			targetPosition = targetPosition/_rootScale;
			
			float distance = Vector3.Distance(targetPosition, _chara.transform.localPosition);
			// Also a duration: 400 units at 200 per second take 2 seconds.
			float speed = distance / 200.0f;
			
			Quaternion rotation = _chara.transform.localRotation;
			if (targetPosition.x < _chara.transform.localPosition.x)
			{
				rotation.y = 180.0f;
			}
			else
			{
				rotation.y = 0.0f;
			}
			
			_chara.transform.localRotation = rotation;

            // The character stays put while the background moves by the opposite of the
            // character-to-target offset, so the tapped spot slides under the character.
            Vector3 bgPosition = _background.transform.localPosition - (targetPosition - _chara.transform.localPosition);

            HOTween.To(_background.transform,
                      speed,
                      new TweenParms()
                      .Prop("localPosition",bgPosition)
                      .Ease(EaseType.Linear)
                      .OnComplete(() =>
                        {
                            _chara.GetComponent<Animation>().Play("StandAnime");
                        }
                      ));
        }
    }
}
