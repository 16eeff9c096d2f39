/*
 * Removes this component from its GameObject as soon as Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;


public class GameLife : MonoBehaviour
{

	public void Awake()
	{
		Destroy(this);
	}

#pragma warning disable 649
	[SerializeField] GameObject exitMessage;
	[SerializeField] Text messageElement;
#pragma warning restore 649

}
