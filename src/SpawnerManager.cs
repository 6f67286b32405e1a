/*
 * Spawns pooled copies of each configured prefab at random points inside edge regions, with the
 * opening set spread over the camera's height. Initialize must be called first. It seeds each
 * entry's first spawn time, subscribes to the pool's add event and places the StartWith objects,
 * and only then does Update begin spawning on a timer. Each entry's CurrentActiveObjects goes up
 * when a copy is created and down when the pool takes back an object with the same tag. The
 * four-argument CreateObject refuses to spawn once MaxActiveObjects is reached.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Data for a spawned GameObject type
/// </summary>
[System.Serializable]
public class OjectDataSpawner
{
	public GameObject Object;
	public float MinFrequency = 1;
	public float MaxFrequency = 5;
	public int StartWith = 4;
	public int MaxActiveObjects = 5;
	public int MinActiveObjects = 3;
	public bool HasDifficultyInterference = false;
	public bool UseDefaltsRandomYPosition = false;
	/// <summary>
	/// Used only for the opening set when UseDefaltsRandomYPosition is set; each initial spawn
	/// removes the value it takes, so the list needs at least StartWith entries.
	/// </summary>
	public List<float> RandomYPositions;
	
	[HideInInspector]
	public float TickTimer = 0;
	/// <summary>
	/// Raised by each successful spawn and lowered when the pool receives an object with this
	/// prefab's tag; compared to MaxActiveObjects before every spawn.
	/// </summary>
	public int CurrentActiveObjects = 0;
}

/// <summary>
/// Spawn manager allows the spawn of GameObjects into specified bounds.
/// GameObjects start the frequnecy spawn once activated
/// GameObjects are spawned through the PoolManager.
/// </summary>
public class SpawnerManager : MonoBehaviour
{

	private BoxCollider2D spawnRegion;
	public BoxCollider2D SpawnRegionTop;
	public BoxCollider2D SpawnRegionBottom;
	public BoxCollider2D SpawnRegionLeft;
	public BoxCollider2D SpawnRegionRight;
	
	public OjectDataSpawner[] ObjectsToSpawn;
	private float _timer = 0f;
	
	private bool canStartSpawning = false;

	/// <summary>
	/// Every prefab tag followed by a semicolon, built in Initialize as a quick filter before the
	/// per-entry search.
	/// </summary>
	private string _simpleTagChecker = string.Empty;
	private Vector2 firstPlaneXY = new Vector2 (0, 8);

	void OnEnable ()
	{
		//Observer Defaults Registration
		
		GameplayManager.OnInsaneDifficultyReached += HandleOnInsaneDifficultyReached;	
	}
	
	void OnDisable ()
	{
		//Observer UnRegistration
		GameplayManager.OnInsaneDifficultyReached -= HandleOnInsaneDifficultyReached;
	}

	/// <summary>
	/// Initialize the Spawn Manager, caching first tick timer for each spawned object (for 1st spawn) and registering events
	/// </summary>
	public void Initialize ()
	{
		for (int i = 0; i < ObjectsToSpawn.Length; i++) {
			// Because _timer starts at zero, the first spawn falls between MinFrequency and
			// MaxFrequency seconds after Initialize.
			ObjectsToSpawn [i].TickTimer = Random.Range (ObjectsToSpawn [i].MinFrequency, ObjectsToSpawn [i].MaxFrequency);
			_simpleTagChecker += ObjectsToSpawn [i].Object.tag + ";";

		}
		PoolManager.Instance.OnAddedObjet += Instance_OnAddedObjet;
		SpawnRandomObjects ();
		canStartSpawning = true;
	}
    					
	// An object returned to the pool frees a slot for its spawned type
	void Instance_OnAddedObjet (string key)
	{
		// Because of the break, only the first entry whose prefab tag equals the key is
		// decremented.
		if (_simpleTagChecker.Contains (key)) {
			for (int i = 0; i < ObjectsToSpawn.Length; i++) {
				if (ObjectsToSpawn [i].Object.CompareTag (key)) {
					ObjectsToSpawn [i].CurrentActiveObjects--;
					break;
				}
			}
		}
	}
	
	void Update ()
	{
		if (!canStartSpawning)
			return;

		_timer += Time.deltaTime;

		for (int i = 0; i < ObjectsToSpawn.Length; i++) {
			if (_timer >= ObjectsToSpawn [i].TickTimer) {
				// The next time is counted from the current clock, not from the old TickTimer; for
				// example, _timer 10.2 with a range of 1 to 5 gives a time between 11.2 and 15.2,
				// and an entry spawns at most once per frame.
				ObjectsToSpawn [i].TickTimer = _timer + Random.Range (ObjectsToSpawn [i].MinFrequency, ObjectsToSpawn [i].MaxFrequency);
				CreateObject (i);
			}
		}
	}
	
	/// <summary>
	/// Creates an object.
	/// </summary>
	/// <param name="Index">Index.</param>
	public void CreateObject (int index)
	{

		if (ObjectsToSpawn [index].Object.transform.CompareTag (TagManager.TAG_ASTEROID1) || ObjectsToSpawn [index].Object.transform.CompareTag (TagManager.TAG_ASTEROID2)) {
			// Asteroids pick one of the four edge regions with equal chance, since the integer
			// Range excludes 4; every other prefab spawns in the top region.
			int randomIndex = Random.Range (0, 4);
			
			switch (randomIndex) {
			case 0:
				spawnRegion = SpawnRegionTop;
				break;
			case 1:
				spawnRegion = SpawnRegionBottom;
				break;
			case 2:
				spawnRegion = SpawnRegionRight;
				break;
			case 3:
				spawnRegion = SpawnRegionLeft;
				break;
			default:
				spawnRegion = SpawnRegionTop;
				break;
				
				
			}

		} else {
			spawnRegion = SpawnRegionTop;
		}

		CreateObject (false, index, Random.Range (spawnRegion.bounds.min.x, spawnRegion.bounds.max.x), Random.Range (spawnRegion.bounds.min.y, spawnRegion.bounds.max.y));
		
	}
	
	/// <summary>
	/// Creates an object at specified custom spwan position
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="posX">position x</param>
	/// <param name="posY">position y</param>
	public void CreateObject (bool isFirstPlanet, int index, float posX, float posY)
	{
		// At the cap the call does nothing, so no pooled object is taken and the counter is
		// unchanged.
		if (ObjectsToSpawn [index].CurrentActiveObjects >= ObjectsToSpawn [index].MaxActiveObjects)
			return;
		
		GameObject newObject = PoolManager.Instance.Get (ObjectsToSpawn [index].Object.tag, ObjectsToSpawn [index].Object); 
		float newZ = 0;
		if (newObject.transform.CompareTag (TagManager.TAG_ASTEROID1) || newObject.transform.CompareTag (TagManager.TAG_ASTEROID2)) {
			newZ = -1;
		}
		newObject.transform.position = new Vector3 (posX, posY, newZ);
		
		
		if (ObjectsToSpawn [index].Object.CompareTag (TagManager.TAG_PLANET)) {
			// Planets spawned right of x 0 get InvertXAxis; the first planet sits at x 0 and does
			// not.
			if (posX > 0) {
				newObject.GetComponent<Planet> ().InvertXAxis ();
			}				
			
			if (isFirstPlanet) {
				newObject.transform.name = "FirstPlanet";
			} else {
				newObject.transform.name = TagManager.TAG_PLANET;
			}
		}
		
		// Activated only after position, axis and name are set, so the object appears already
		// placed.
		newObject.SetActive (true);
		
		ObjectsToSpawn [index].CurrentActiveObjects++;		
	}
	
	/// <summary>
	/// Creates random objects based on the respective ObjectDataSpawner.StartWith count properties
	/// </summary>
	private void SpawnRandomObjects ()
	{
		for (int i = 0; i < ObjectsToSpawn.Length; i++) {
			for (int j = 0; j < ObjectsToSpawn [i].StartWith; j++) {
				// The default Y lies within 80% of the camera's half height around its centre;
				// with the camera at y 0 and orthographicSize 5, that is -4 to 4.
				float newRandomPosY = Random.Range ((Camera.main.transform.position.y - Camera.main.orthographicSize * 0.8f), (Camera.main.transform.position.y + Camera.main.orthographicSize * 0.8f));
				if (ObjectsToSpawn [i].UseDefaltsRandomYPosition) {
					int randomIndex = Random.Range (0, ObjectsToSpawn [i].RandomYPositions.Count);
					newRandomPosY = ObjectsToSpawn [i].RandomYPositions [randomIndex];
					ObjectsToSpawn [i].RandomYPositions.RemoveAt (randomIndex);
				}
				
				float multiplier = 1f;
				if (ObjectsToSpawn [i].Object.CompareTag (TagManager.TAG_ASTEROID1) || ObjectsToSpawn [i].Object.CompareTag (TagManager.TAG_ASTEROID2)) {
					// Asteroids scatter over twice the top region's x bounds; a region from -3 to
					// 3 gives -6 to 6.
					multiplier = 2f;
				} 
				float newRandomX = Random.Range ((SpawnRegionTop.bounds.min.x) * multiplier, (SpawnRegionTop.bounds.max.x) * multiplier);
				bool isFirs = false;
				
				// The first copy of the planet prefab replaces the random point with firstPlaneXY
				// and is named FirstPlanet.
				if (ObjectsToSpawn [i].Object.CompareTag (TagManager.TAG_PLANET) && j == 0) {
					newRandomX = firstPlaneXY.x;				
					newRandomPosY = firstPlaneXY.y;	
					isFirs = true;
				}
				CreateObject (isFirs, i, newRandomX, newRandomPosY);
			}
		}
	}

	
	#region Events
	private void HandleOnInsaneDifficultyReached ()
	{
	}
	#endregion
	
}
