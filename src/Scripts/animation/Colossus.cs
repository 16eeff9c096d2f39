using System.Collections;
using UnityEngine;

// The sea colossus that ColossusAttack keeps hidden and sends at a point.
public class Colossus : MonoBehaviour
{
	public bool attacking;

	// How long one attack lasts; assumed, nothing in the callers says.
	[SerializeField]
	private float attackSeconds = 5f;

	// enemy: the attacked ship is the player's own.
	public void Atack(bool enemy, Vector3 coord)
	{
		gameObject.SetActive(true);
		transform.position = coord;
		attacking = true;
		StartCoroutine(Attacking());
	}

	private IEnumerator Attacking()
	{
		yield return new WaitForSeconds(attackSeconds);
		ColossusAttack.Instance.OnAttackFinish();
		Hide();
	}

	public void Hide()
	{
		attacking = false;
		StopAllCoroutines();
		gameObject.SetActive(false);
	}
}
