/*
 * Runs a short-lived effect that follows a ship, scrolls its texture and tints it red while the
 * green and blue channels fade from GBcolors to 0. Once its alpha runs out or the scroll passes
 * -1, it destroys itself.
 */
using UnityEngine;

public class FxTexTrans : MonoBehaviour
{
	private Vector2 Offsetter;
	public GameObject attachto;
	public float Alpha = 0;
	public float GBcolors = 0;
	private Ship attachtoShip;

	// Use this for initialization
	void Awake()
	{
		Offsetter = new Vector2(0, 0);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Offsetter);
	}
	void Start()
	{
		// Start reads the Ship from attachto, so attachto must be set before Start.
		attachtoShip = attachto.GetComponent<Ship>();
	}

	// Update is called once per frame
	void Update()
	{
		if (attachto != null)
		{
			transform.position = attachto.transform.position;
			// Tower ships pass on only their yaw, and the 90 degree X tilt lays the effect flat.
			if(attachtoShip.IsTower)
            {
				transform.rotation = Quaternion.Euler(90, attachto.transform.rotation.eulerAngles.y, 0);
            }
            else
            {
				transform.rotation = attachto.transform.rotation;
			}
		}
		H_math.Flow(ref Offsetter.y, -0.75f, 14, 15);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Offsetter);
		GetComponent<Renderer>().material.SetColor("_TintColor", new Color(0.7f, GBcolors, GBcolors, Alpha));
		H_math.Fade(ref GBcolors, 0, 0.3f);
		H_math.Flow(ref Alpha, -0.05f, 5, 6);
		// Destruction happens on the same frame that either limit is crossed.
		if (Offsetter.y < -1 || Alpha <= 0) DestroyImmediate(gameObject);
	}
}
