using UnityEngine;

/**
 * @class   launch
 * @brief   起動処理
 */
public class launch : MonoBehaviour {
	
    void Start () {

		// Partytrack is started as soon as this object starts, before anything else in the scene
		// runs.
		Partytrack.start (1, "sample");
	}
	
	
	void Update () {
	
	}

}
