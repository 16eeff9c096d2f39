/// <summary>
/// Town price offer checked by IfVisitTownWithOffer (param_int[0] of the command).
/// </summary>
public enum TownOfferType
{
	/// <summary>
	/// Lower is 0 and Higher is 1, as read from param_int[0].
	/// </summary>
	Lower,
	Higher
}
