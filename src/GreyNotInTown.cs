using UnityEngine;
using UnityEngine.UI;

public class GreyNotInTown : MonoBehaviour
{
	public Image myIcon;
	Color startColor;

	// Start is called before the first frame update
	void Start()
	{
		startColor = myIcon.color;
	}


	private void FixedUpdate()
	{
		if(Events.InTown)
        {
			myIcon.color = startColor;
        }
        else
        {
			// (1,1,1,1) + 2 × (0,0,0,1) = (1,1,1,3); scaled by 0.333 this gives grey 0.333 at
			// alpha 0.999.
			myIcon.color = (Color.white + Color.black * 2) * 0.333f;
        }
	}
}
