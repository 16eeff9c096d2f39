/*
 * Fades the map title background and text by 0.18 and 0.20 alpha per second, deactivating this
 * object once the background reaches zero.
 */
using UnityEngine;

public class Map_title_hider : MonoBehaviour {


	void Update () {
		Color c = NEW_UI_aditional.singletne.Map_title_bg.color; 
		c.a -= 0.18f * Time.deltaTime;
		NEW_UI_aditional.singletne.Map_title_bg.color = c;
		if (c.a <= 0) {
			gameObject.SetActive(false);
		}
		c = NEW_UI_aditional.singletne.Map_title_text.color; 
		c.a -= 0.20f * Time.deltaTime;
		NEW_UI_aditional.singletne.Map_title_text.color = c;
	}
}
