using UnityEngine;

public class CharacterPlayAnimateHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Plays "StandAnime" once on start. It needs a CharacterAnimeController on the same
        // GameObject.
        gameObject.GetComponent<CharacterAnimeController>().PlayAnime("StandAnime");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
