public class ProfileTovarData
{
	// Values of SaveDataProfile.itemWhere; a town's storage is its event SaveIndex.
	public enum UniversalTowarPlaces : byte
	{
		/// <summary>
		/// The ship's hold, and the default place of AddTovarUNIVERSAL.
		/// </summary>
		InStock = 0
	}
}
