/*
 * On each IK pass, pulls the left hand to a point ahead and slightly right of the body, lowered as
 * Explore.RotCZ rises, and turns the head toward targ. Both are scaled by the shared static
 * WeightIK.
 */
using UnityEngine;

public class IK_hand : MonoBehaviour
{
	private Animator mySelf;

	public static float WeightIK;

	public Transform targ;

	private void Start()
	{
		mySelf = GetComponent<Animator>();
	}

	private void OnAnimatorIK()
	{
		mySelf.SetIKPosition(AvatarIKGoal.LeftHand, base.transform.position + new Vector3(base.transform.forward.x + base.transform.right.x * 0.15f, base.transform.forward.y - (Explore.RotCZ - 5f) * 0.035f, base.transform.forward.z + base.transform.right.z * 0.15f) * 2f * 0.238f);
		mySelf.SetIKPositionWeight(AvatarIKGoal.LeftHand, WeightIK);
		mySelf.SetLookAtPosition(targ.position + base.transform.right * 0.02f);
		mySelf.SetLookAtWeight(WeightIK * 0.55f);
	}
}
