/*
 * Scene singleton built on SingletonMonoBehaviour that declares no members of its own.
 */
using UnityEngine;

public class InternetChecker : SingletonMonoBehaviour<InternetChecker>
{
}
