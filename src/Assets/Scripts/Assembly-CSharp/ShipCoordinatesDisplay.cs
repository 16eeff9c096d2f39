using UnityEngine;

// Cheat overlay: the player's ship position in world map coordinates.
public class ShipCoordinatesDisplay : MonoBehaviour
{
	private void OnGUI()
	{
		if (T_Core.MyShip == null)
		{
			return;
		}
		Vector3 position = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
		GUI.Label(new Rect(10f, 30f, 300f, 20f), "x: " + position.x.ToString("0.0") + "  z: " + position.z.ToString("0.0"));
	}
}
