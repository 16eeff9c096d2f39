/// <summary>
/// Declares no members; everything it offers comes from Singleton&lt;FirebaseMessagingManager&gt;.
/// </summary>
public class FirebaseMessagingManager : Singleton<FirebaseMessagingManager>
{
}
