/*
 * On Start, plays a two-step HOTween sequence on the serialized target. It first moves the target
 * over one second to 0.1 units right of and 0.1 units above this component's own position, with z
 * set to 0 by the two-argument Vector3. It then scales the target to 2 on every axis over another
 * second. Start does not call SeaquenceAnimetion, MyFunction or takeRandom.
 */
using UnityEngine;
using Holoville.HOTween;

public class SeaquenceAnimetionController : MonoBehaviour
{

	[SerializeField]
	private GameObject Target;

    // Use this for initialization
    void Start()
    {
		TestSeaquenceAnimetion(Target);
    }

	private void SeaquenceAnimetion(GameObject MyGameObject)
	{

		// Loops(1, Restart) plays the appended tweens once, one after the other.
		var MySeaquence = new Sequence(new SequenceParms().Loops(1,LoopType.Restart));

		MySeaquence.Append(HOTween.To(MyGameObject.transform,1,
			new TweenParms().
			Prop("position",new Vector3(0,0,0)).
			Ease(EaseType.EaseOutBounce)));

		MySeaquence.Append(HOTween.To(MyGameObject.transform,1,
			new TweenParms().
			Prop("position",new Vector3(0,0,0))
			.Ease(EaseType.EaseOutBounce)));

		MySeaquence.Play();

	}

	private void TestSeaquenceAnimetion(GameObject MyGameObject)
	{

		var MySeaquence = new Sequence();

		MySeaquence.Append(HOTween.To(MyGameObject.transform,1,
			new TweenParms().
			Prop("position",new Vector3(transform.position.x +0.1f,transform.position.y+0.1f)).
			Ease(EaseType.Linear)));
			
		MySeaquence.Append(HOTween.To(MyGameObject.transform,1,
			new TweenParms().
			Prop("localScale",new Vector3(2,2,2)).
			Ease(EaseType.Linear)));

		MySeaquence.Play();
	}

	private void MyFunction()
	{

	}

	private float takeRandom()
	{

		// The float overload of Random.Range can return either bound, so the result lies in -0.8
		// to 0.8 inclusive.
		var MyrandomNumber = Random.Range(-0.8f,0.8f);

		return MyrandomNumber;

	}


}
