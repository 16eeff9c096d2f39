/*
 * Every 0.3 seconds of fixed time, damages each ship near this object whose FracIndex is 1, 101 or
 * 201, using fixed damage values.
 */
using UnityEngine;

public class BurnReturners : MonoBehaviour
{
	private float fracDmg;

	private void Start()
	{
	}

	private void FixedUpdate()
	{
		fracDmg += Time.fixedDeltaTime;
		if (fracDmg > 0.3f)
		{
			fracDmg = 0f;
			int num = Ship.ShipsArray.Length;
			for (int i = 0; i < num; i++)
			{
				// Comparing squared distance avoids a square root; 20 matches a radius of about
				// 4.47 units.
				if (!((Ship.ShipsArray[i].transform.position - base.transform.position).sqrMagnitude >= 20f))
				{
					switch (Ship.ShipsArray[i].FracIndex)
					{
					case 1:
					case 101:
					case 201:
						Ship.ShipsArray[i].DamageShip(20, 12, 9, 3, false, false);
						break;
					}
				}
			}
		}
	}
}
