/*
 * Shows short pop-up notifications in a fixed set of UI slots. The static AddNotify works through
 * the singleton assigned in Start, so Start must run first. It picks a slot and sets its text,
 * colour, icon and timer, and plays NotifySound when one is assigned. Each slot's remaining time
 * lives in the static HideNotify array, indexed in step with Notify. Update counts that time down
 * while feeding the slot's y to H_math.Flow, then moves the slot back and clears its icon, which
 * frees the slot for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class H_Notify : MonoBehaviour
{

	public static H_Notify singletone;

	public Image[] Notify;
	public Image[] NotifyIcon;

	public bool[] isAchievement;

	public AudioClip NotifySound;

	public Sprite XP_Icon
	{
		get
		{
			return this.xp_icon_pc;
		}
	}

	public Sprite Piastr_Icon;
	[SerializeField]
	private Sprite xp_icon_pc;
	[SerializeField]
	private Sprite xp_icon_mobile;

	public Sprite No_targ;
	public Sprite No_rain;

	public Sprite Debuf_reload;
	public Sprite Overload;
	public Sprite Escape;
	public Sprite Fire;
	public Sprite Slower;
	public Sprite Freez;
	public Sprite Poisoned;
	public Sprite Blinded;

	/// <summary>
	/// The slot is chosen in order: overrideSlot when it is not -1; otherwise, when ReplaceSame is
	/// set, the last slot showing the same sprite with y below 40; otherwise the first slot with y
	/// above 40 and no icon. If no slot matches, nothing is shown and no sound plays.
	/// </summary>
	public static void AddNotify(Sprite view, float HideTime, bool ReplaceSame, string text = "", bool RotIcon = false, bool ColorRed = false, bool ColorGreen = false, int overrideSlot = -1, bool isAch = false)
	{
		int sameSlot = overrideSlot;
		if(overrideSlot == -1)
		for(int i = 0; i < singletone.Notify.Length; i++)
		{
			if(singletone.NotifyIcon[i].sprite == view && singletone.Notify[i].rectTransform.anchoredPosition.y < 40 && ReplaceSame) sameSlot = i;
		};


		// Worked colour for ColorRed: red*2 + yellow is (3, 0.92, 0.016, 3), and times 0.333 that
		// is about (1, 0.31, 0.005, 1), an orange-red at full alpha.
		Color textCol = new Color32(255,192,79,240);
		if(ColorRed) textCol = ((Color.red * 2) + Color.yellow) * 0.333f;
		else if(ColorGreen) textCol = ((Color.green * 2) + Color.yellow) * 0.333f;

		if(overrideSlot != -1)
		{
			singletone.isAchievement[overrideSlot] = isAch;
			// A forced slot is first reset to y 46, the resting position, so Update moves it again
			// from the start.
			Vector3 pos = singletone.Notify[overrideSlot].rectTransform.anchoredPosition;
			pos.y = 46;
			singletone.Notify[overrideSlot].rectTransform.anchoredPosition = pos;
			HideNotify[overrideSlot] = HideTime;
			// The label is the fifth child (index 4) of each slot. The text goes through
			// H_Localization, and the raw text is passed as the fallback.
			singletone.Notify[overrideSlot].transform.GetChild(4).GetComponent<Text>().text = H_Localization.GetTextLang(text, text);
			singletone.Notify[overrideSlot].transform.GetChild(4).GetComponent<Text>().color = textCol;
			singletone.NotifyIcon[overrideSlot].sprite = view;
			if(RotIcon) singletone.NotifyIcon[overrideSlot].transform.localRotation = Quaternion.Euler(0,0, 270);else singletone.NotifyIcon[overrideSlot].transform.localRotation = Quaternion.Euler(0,0, 0);
			if(singletone.NotifySound != null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
			return;
		}
		else if(sameSlot != -1)
		{
			singletone.isAchievement[sameSlot] = isAch;
			// A reused slot keeps its sprite and rotation, since it already shows the same sprite.
			// Only its timer, text and colour are refreshed.
			HideNotify[sameSlot] = HideTime;
			singletone.Notify[sameSlot].transform.GetChild(4).GetComponent<Text>().text = H_Localization.GetTextLang(text, text);
			singletone.Notify[sameSlot].transform.GetChild(4).GetComponent<Text>().color = textCol;
			if(singletone.NotifySound != null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
			return;
		}
		else
		{
			for(int i = 0; i < singletone.Notify.Length; i++)
			{
				if(singletone.Notify[i].rectTransform.anchoredPosition.y > 40 && singletone.NotifyIcon[i].sprite == null)
				{
                    HideNotify[i] = HideTime;
					singletone.isAchievement[i] = isAch;
					singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().text = H_Localization.GetTextLang(text, text);
					singletone.Notify[i].transform.GetChild(4).GetComponent<Text>().color = textCol;
					singletone.NotifyIcon[i].sprite = view;
					if(RotIcon) singletone.NotifyIcon[i].transform.localRotation = Quaternion.Euler(0,0, 270);else singletone.NotifyIcon[i].transform.localRotation = Quaternion.Euler(0,0, 0);
					if(singletone.NotifySound != null) AudioSource.PlayClipAtPoint(singletone.NotifySound, Vector3.zero);
					break;
				}
			}
		}
	}


	private void Start()
	{
		// Every slot starts at y 46 with no icon. This is exactly the state that AddNotify's
		// free-slot search accepts.
		singletone = this;
		for(int i = 0; i < Notify.Length; i++)
		{
			HideNotify[i] = 0;
			Vector3 pos = Notify[i].rectTransform.anchoredPosition;
			pos.y = 46;
			wasPosition = pos;
			Notify[i].rectTransform.anchoredPosition = pos;
			NotifyIcon[i].sprite = null;
		}
	}

	public static float[] HideNotify = new float[9];
	public static Vector3 wasPosition;


	private void Update()
	{
		for(int i = 0; i < Notify.Length; i++)
		{
			if(HideNotify[i] > 0)
			{
				HideNotify[i] -= Time.deltaTime;
				Vector3 pos = Notify[i].rectTransform.anchoredPosition;
				// While the timer is positive, pos.y is handed by reference to H_math.Flow with
				// -41.
				H_math.Flow(ref pos.y, -41, 1, 2, false);
				Notify[i].rectTransform.anchoredPosition = pos;
			}else
			{
				if(singletone.NotifyIcon[i].sprite != null)
				{
					Vector3 pos = Notify[i].rectTransform.anchoredPosition;
					float endPos = 46;
					bool IfMore = false;
					H_math.Flow(ref pos.y, endPos + 1, 1, 2, IfMore);
					// Once the timer has run out, Flow is given 47. When y passes 46, the icon is
					// cleared and the slot counts as free again.
					if(pos.y > endPos) singletone.NotifyIcon[i].sprite = null;
					Notify[i].rectTransform.anchoredPosition = pos;
				}
			}
		}
	}
}
