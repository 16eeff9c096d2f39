/*
 * Lays a localized word along an arc. Each letter object is turned LettersAngleMul × its index
 * about the word's pivot and holds two TextMesh children, with child 1 shifted by BoldOffset.
 * Start sets the layout, and OnEnable fills letters from H_Localization, hiding spare objects and
 * cutting words longer than Letters. The layout also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapText : MonoBehaviour {
	public string LocaCode;
	public Transform[] Letters;
	public float CentreOffset;
	public float LettersAngleMul;
	public float wholeWordRot;
	public float CharSize = 0.016f;
	public float BoldOffset;

	void Start () {
		transform.localRotation = Quaternion.Euler (0, 0, wholeWordRot);
		for (int i = 0; i < Letters.Length; i++) {
			Letters [i].localPosition = new Vector3 (0, 0, 0);
			Letters [i].localRotation = Quaternion.Euler (0, 0, LettersAngleMul * i);
			Letters [i].GetChild (0).GetComponent<TextMesh> ().characterSize = Letters [i].GetChild (1).GetComponent<TextMesh> ().characterSize = CharSize;
			Letters [i].GetChild (1).localPosition = new Vector3 (BoldOffset, CentreOffset, 0);
			Letters [i].GetChild (0).localPosition = new Vector3 (0, CentreOffset, 0);
		}
	}
		
	void OnEnable () {
		string w = H_Localization.GetTextLang (LocaCode, "");
		transform.localRotation = Quaternion.Euler (0, 0, wholeWordRot);
		for (int i = 0; i < Letters.Length; i++) {
			if (i < w.Length) {
				Letters [i].gameObject.SetActive (true);
				TextMesh letter = Letters [i].GetChild (0).GetComponent<TextMesh> ();
				string s;
				Letters [i].GetChild (1).GetComponent<TextMesh> ().text = s = w [i].ToString();
				letter.text = s;
			} else
				Letters [i].gameObject.SetActive (false);
		}
	}
}
