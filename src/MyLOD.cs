/*
 * Cross-fades a detailed mesh and a camera-facing billboard by squared camera distance, using
 * alpha cutoffs in shader property blocks. Start runs it once, and CallUpdate is public for
 * further refreshes.
 */
using UnityEngine;

public class MyLOD : MonoBehaviour
{
	public float LOD_jump;

	public GameObject NotLOLDED;

	public Renderer BBoard;

	public MeshRenderer GetFadeInMtrl;

	public float oldCutoffMesh = 0.5f;

	public float oldCutoffBillboard = 0.5f;

	private Material FadeIn;

	private Material FadeOut;

	private MaterialPropertyBlock fadeInProps;

	private MaterialPropertyBlock fadeOutProps;

	private float cutoff;

	private void Start()
	{
		fadeInProps = new MaterialPropertyBlock();
		fadeOutProps = new MaterialPropertyBlock();
		CallUpdate();
	}

	public void CallUpdate()
	{
		// Take num = (sqrDist − LOD_jump) × 1.8. The mesh cutoff is 0.5 + num/2 and the billboard
		// cutoff is 1 − num/2, never below 0.5. For example, num = 0.4 gives a mesh cutoff of 0.7
		// and a billboard cutoff of 0.8.
		float num = (BBoard.transform.position - H_camera.CurCamera.transform.position).sqrMagnitude - LOD_jump;
		num *= 1.8f;
		cutoff = 0.5f + num * 0.5f;
		if (cutoff != oldCutoffMesh)
		{
			oldCutoffMesh = cutoff;
			if ((bool)GetFadeInMtrl && cutoff >= 0.5f && cutoff <= 1f)
			{
				fadeInProps.SetFloat("_ICutoff", cutoff);
				GetFadeInMtrl.SetPropertyBlock(fadeInProps);
			}
			// The mesh is hidden once num reaches 1, and the billboard once num is 0 or less.
			if (cutoff < 1f && !NotLOLDED.activeSelf)
			{
				NotLOLDED.SetActive(value: true);
			}
			if (cutoff >= 1f && NotLOLDED.activeSelf)
			{
				NotLOLDED.SetActive(value: false);
			}
		}
		cutoff = 1f - num * 0.5f;
		if (cutoff < 0.5f)
		{
			cutoff = 0.5f;
		}
		if (cutoff != oldCutoffBillboard)
		{
			oldCutoffBillboard = cutoff;
			if (cutoff >= 0.5f && cutoff <= 1f)
			{
				fadeOutProps.SetFloat("_ICutoff", cutoff);
				BBoard.SetPropertyBlock(fadeOutProps);
			}
			if (cutoff < 1f && !BBoard.enabled)
			{
				BBoard.enabled = true;
			}
			if (cutoff >= 1f && BBoard.enabled)
			{
				BBoard.enabled = false;
			}
		}
		if (BBoard.enabled)
		{
			// The billboard turns only around the vertical axis, matching the camera's yaw.
			BBoard.transform.rotation = Quaternion.Euler(0f, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0f);
		}
	}
}
