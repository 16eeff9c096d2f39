/*
 * Detaches from its parent on start and resets rotation to H_math.ZeroAngle.
 */
using UnityEngine;

public class reparentIt : MonoBehaviour {

	void Start () {

		transform.parent = null;
		transform.rotation = H_math.ZeroAngle;
	}

	void Update () {

	}
}
