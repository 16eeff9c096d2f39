/*
 * Moves a UI image from its start position to To over half a second, fading it out (or in, if
 * InvertAlpha is set), then destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class flyAnim : MonoBehaviour
{
	private Vector3 From;
	public Vector3 To;
	private float Proc = 0f;
	public bool InvertAlpha;
	public Image Myself;

    void Start()
    {
		From = transform.position;
    }

	void Update()
	{
		Proc += Time.deltaTime * 2f;
		// Proc is not clamped, so the last frame may land slightly past To.
		transform.position = From + (To - From) * Proc;
		if (InvertAlpha)
		{
			Myself.color = new Color(1,1,1, Proc);
		}
		else
		{
			Myself.color = new Color(1, 1, 1, 1 - Proc);
		}
		if (Proc >= 1)
        {
			Destroy(gameObject);
        }		
    }
}
