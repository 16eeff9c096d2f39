using UnityEngine;


/// <summary>
/// Values spaced 250 apart, from -1000 up to 750, with 0 as neutral.
/// </summary>
public class Fractions : MonoBehaviour
{

	public const int _enem = -1000; //Enemies
	public const int _izgo = -750; //Corsairs
	public const int _otst = -500; //Separatists
	public const int _naru = -250; //Outgoers
	public const int _neut = 0; //Neutral region
	public const int _blag = 250; //Friends
	public const int _dowe = 500; //NewLegends
	public const int _drug = 750; //Comrades
}
