/*
 * Collects the Ship components among the fort's direct children and, about once a second, checks
 * how many are defeated. When more than 70 percent are defeated, it marks the fort destroyed, adds
 * to the forts achievement and advances matching fort conditions in enabled events.
 */
using UnityEngine;

public class FortDetector : MonoBehaviour
{
	public float timer;
	public int Fraction = -1;
	public bool Destroyed;
	private Ship[] ReqToKill = new Ship[0];

	void Start()
	{
		// Only direct children are scanned, and only once, so ships added later are not counted.
		for (int i = 0; i < transform.childCount; i++)
		{
			if (transform.GetChild(i).GetComponent<Ship>() != null)
			{
				int A = ReqToKill.Length;
				System.Array.Resize(ref ReqToKill, A + 1);
				ReqToKill[A] = transform.GetChild(i).GetComponent<Ship>();
			}
		}
	}

	void FixedUpdate()
	{
		if (!Destroyed && !NewGlobalMap.MapShowed && !H_blackScreen.singletone.gameObject.activeSelf)
		{
			timer += Time.fixedDeltaTime;
			if (timer > 1)
			{
				timer = 0;
				int counter = 0;
				for (int i = 0; i < ReqToKill.Length; i++)
				{
					if (ReqToKill[i].DEFEATED)
						counter++;
				}
				// The test is strictly greater: with 10 ships, 8 must be defeated, and a fort with
				// no ships never falls.
				if (!Destroyed && counter > ReqToKill.Length * 0.7f)
				{
					Destroyed = true;
					SavesManager.Profile.achievements.UpdateAchievement(Achievement.Forts, 1);
					foreach (NewEvent _curEvent in Events.Singletone.NewEventsList)
					{
						if (_curEvent.ENABLE.Get() == 1)
						{
							int currentCommand = _curEvent.EXE.Get();

							// Scans forward from the event's current command, skipping it if it is
							// a wait. It stops at the first action or wait, or after crediting one
							// IfDestroyedForts check whose first int parameter equals Fraction.
							for (int i = currentCommand; i < _curEvent.SCR.Count; i++)
							{
								if ((i == currentCommand && _curEvent.SCR[i].WAIT == false) ||
									(i != currentCommand))
								{
									if (_curEvent.SCR[i].DO || _curEvent.SCR[i].WAIT)
									{
										break;
									}
									else
									{
										if (_curEvent.SCR[i].type == CommandTypes.IfDestroyedForts &&
											Fraction == _curEvent.SCR[i].param_int[0])
										{
											_curEvent.SCR[i].param_int_save++;
											break;
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}
}
