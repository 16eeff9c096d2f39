/*
 * Opens a pair of gate leaves once Opened is set. On the first step it starts four particle
 * emitters, plays a sound and, outside explore mode, sends the gate's rounded x and z to
 * H_Network. The leaves then slide apart until OpenProc reaches 0.439, when emission stops.
 * Nothing moves while the result window is showing.
 */
using UnityEngine;

public class Gates : MonoBehaviour
{

	public bool Opened = false;
	public AudioSource OpeningSound;
	private float OpenProc = 0;



	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Once OpenProc equals 0.439f exactly, this block is skipped, so a finished gate stays
		// idle.
		if (Opened && !M_Event_ResultWin.singletone.MySelf.activeSelf && OpenProc != 0.439f)
		{
			// OpenProc is still 0 only before the first slide step, so this marks the start of
			// opening.
			if (OpenProc == 0)
			{
				transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
				transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;
				transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;
				transform.GetChild(1).GetChild(1).GetComponent<ParticleSystem>().enableEmission = true;
				OpeningSound.Play();
				if (!Explore.ExploreMode)
				    H_Network.SetOpenDoor(Mathf.RoundToInt(transform.position.x), Mathf.RoundToInt(transform.position.z));
				
			}
			H_math.Fade(ref OpenProc, 0.439f, 0.05f);
			// Child 0 moves to +OpenProc and child 1 to -OpenProc on local x, and each leaf has
			// two particle-system children.
			transform.GetChild(0).localPosition = new Vector3(OpenProc, 0, 0);
			transform.GetChild(1).localPosition = new Vector3(-OpenProc, 0, 0);
			if (OpenProc == 0.439f)
			{
				transform.GetChild(0).GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
				transform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
				transform.GetChild(1).GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;
				transform.GetChild(1).GetChild(1).GetComponent<ParticleSystem>().enableEmission = false;
			}
		}
	}
}
