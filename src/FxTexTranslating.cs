using UnityEngine;

public class FxTexTranslating : MonoBehaviour
{
	public float speedTexTrans = 0.2f;
	private Vector2 Offsetter;
	// Use this for initialization
	void Awake()
	{
		Offsetter = new Vector2(0, 0);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Offsetter);
	}

	// Update is called once per frame
	void Update()
	{
		// Wraps the offset back below 1, so the scroll repeats and the value stays small.
		Offsetter.y += Time.deltaTime * speedTexTrans;
		if (Offsetter.y > 1) Offsetter.y--;
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Offsetter);
	}
}
