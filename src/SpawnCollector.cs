using UnityEngine;

/// <summary>
/// Spawn collector (or game over collector) that deactivates (add to pooler) anything that collides with only itself. Great for removing objects in off the screen (outside the camera viewport)
/// </summary>
public class SpawnCollector : MonoBehaviour
{
	void OnBecameInvisible ()
	{
	}

	/// <summary>
	/// Pooled objects return to the pool when they touch the spawn collector; the player never
	/// does, and instead triggers an out-of-bounds game over on the game over collector.
	/// </summary>
	void OnTriggerEnter2D (Collider2D obj)
	{
		if ((obj.CompareTag (TagManager.TAG_SPAWN_COLLECTOR)) && !transform.CompareTag (TagManager.TAG_PLAYER)) {
			PoolManager.Instance.Add (tag, gameObject);
		} else if (obj.CompareTag (TagManager.TAG_GAMEOVER_COLLECTOR) && transform.CompareTag (TagManager.TAG_PLAYER)) {
			GameObject.Find ("GameplayManager").GetComponent<GameplayManager> ().GameOver (GameplayManager.GameoverTypes.OutOfBounds);
		}
	}

}
