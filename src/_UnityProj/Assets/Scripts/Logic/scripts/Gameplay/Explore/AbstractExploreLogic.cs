/*
 * Base for explore modes: a subclass supplies the main land object, a coroutine that prepares it
 * from a TerrianIniter, and per-frame update hooks, including Unity's own Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractExploreLogic : MonoBehaviour
{
	public abstract GameObject GetMainLand();
	
	public abstract IEnumerator Prepare(TerrianIniter currentIsland_);

	public abstract void Update();

    public abstract void UpdateBackgroundMechanics();
}
