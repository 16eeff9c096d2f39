/*
 * Plays an intro sequence each time the object is enabled. Ten decor pieces start hidden at their
 * start angles, then appear in timed groups and ease toward their final Z rotations, while the
 * button animations start one after another. OnEnable resets the timer and flags that Update
 * reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwordAnimation : MonoBehaviour
{
	public Transform[] Decor;
	public float[] Rot_Start, Rot_Fin;
	public AudioClip OldAchiveSound;
	public float buttonsStartDelay = 1.0f;
	public float buttonsInterval = 0.25f;
	public Animation[] buttonsAnimations;
	public CanvasGroup[] buttonsPanels;

	void OnEnable()
	{
		// Assumes Decor, Rot_Start and Rot_Fin each hold at least ten entries.
		for (int i = 0; i < 10; i++)
		{
			Decor[i].gameObject.SetActive(false);
			Decor[i].localRotation = Quaternion.Euler(0f, 0f, Rot_Start[i]);
			Rot_Curr[i] = Rot_Start[i];
		}
		Period = 0;
		H_Sound_Music.PlayClipAt(OldAchiveSound, Vector3.zero, 1f, 3f, 25f);

		if (buttonAnimationStarted == null)
		{
			// Allocated once and reused on later enables; buttonsPanels must be at least as long
			// as buttonsAnimations.
			buttonAnimationStarted = new bool[buttonsAnimations.Length];
		}

		for (int i = 0; i < buttonsAnimations.Length; i++)
		{
			buttonAnimationStarted[i] = false;
			buttonsPanels[i].alpha = 0f;
			buttonsPanels[i].interactable = false;
		}
	}


	/// <summary>
	/// Current Z angle of each decor piece, stepped by H_math every frame and written to
	/// localRotation.
	/// </summary>
	private float[] Rot_Curr = new float[10];
	private float Period;
	private bool[] buttonAnimationStarted;
	// Update is called once per frame
	void Update()
	{
		Period += Time.deltaTime;
		for (int i = 0; i < 10; i++)
		{
			// Appearance times in seconds: piece 0 at once, 1 after 0.25, 4 and 7 after 0.6, 3 and
			// 6 after 0.7, 2 and 5 after 0.8, 8 and 9 after 1.1.
			if (i == 0 || (i == 1 && Period > 0.25f) || ((i == 2 || i == 5) && Period > 0.8f) || ((i == 3 || i == 6) && Period > 0.7f) || ((i == 4 || i == 7) && Period > 0.6f) || (i >= 8 && Period > 1.1f))
			{
				Decor[i].gameObject.SetActive(true);
				H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 1, 2);
				H_math.Flow(ref Rot_Curr[i], Rot_Fin[i], 2, 3);
				H_math.Fade(ref Rot_Curr[i], Rot_Fin[i], 3f);
				Decor[i].localRotation = Quaternion.Euler(0f, 0f, Rot_Curr[i]);
			}
		}

		for (int i = 0; i < buttonsAnimations.Length; i++)
		{
			if (!buttonAnimationStarted[i])
			{
				// Staggered start: with the defaults, button 0 plays at 1.0 s, button 1 at 1.25 s
				// and button 2 at 1.5 s; each plays only once per enable.
				if (Period >= buttonsStartDelay + i * buttonsInterval)
				{
					buttonAnimationStarted[i] = true;
					buttonsAnimations[i].Play();
				}
			}
		}
	}


}
