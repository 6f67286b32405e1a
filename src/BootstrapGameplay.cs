/*
 * Starts a gameplay scene. It shows the stored high score and prepares the manager, pool and
 * spawner. One second later it runs a countdown, only the first time in the process because the
 * flag is static. It then places the player ship on a planet and calls GameplayManager.InitGame.
 */
using UnityEngine;

public class BootstrapGameplay : MonoBehaviour {
	public GameObject PlayerShip;

	int counter = 3;

	static bool hasCountedDown = false;

	public GUIText guiTxtCountdown;

	public GUIText guiTxtHighScore;

	public GameplayManager gameplayManager;
	public SpawnerManager SpawnManagerRef;

	void Start() {
		guiTxtHighScore.text = "" + PlayerPrefs.GetInt(GameCenter.PLAYER_HIGH_SCORE);
		PreInitGame ();
	}

	void SetCountdown() {
		if (!hasCountedDown) {
			guiTxtCountdown.gameObject.SetActive(true);
			InvokeRepeating("Countdown", 0.75f, 0.75f);
		} else {
			InitGame();
		}
	}

	void Countdown() {
		counter--;
		guiTxtCountdown.text = "" + counter;

		// Ticks every 0.75 s show 2, 1, then GO as the game starts. The following tick, at -1,
		// stops the repeat and hides the text.
		if (counter == 0) {
			guiTxtCountdown.text = "GO";
			hasCountedDown = true;

			InitGame();
		}

		if (counter == -1) {
			CancelInvoke();

			guiTxtCountdown.gameObject.SetActive(false);
		}
	}

	void PreInitGame() {
		gameplayManager.PreInitGame ();
		
		PoolManager.Instance.Init ();
		
		SpawnManagerRef.Initialize();

		Invoke ("SetCountdown", 1f);
	}

	void InitGame() {
		GameObject[] allPlanets = GameObject.FindGameObjectsWithTag(TagManager.TAG_PLANET);
		GameObject firstPlanet = null;

		foreach (GameObject item in allPlanets) {
			if (item.name == "FirstPlanet") {
				firstPlanet = item;
			}
		}

		PlayerShip = (GameObject)Instantiate(PlayerShip);

		CircleCollider2D planetCollider;

		if (firstPlanet != null) {
			planetCollider = firstPlanet.GetComponent<CircleCollider2D>();
		} else {
			planetCollider =  allPlanets[Random.Range(0, allPlanets.Length)].GetComponent<CircleCollider2D>();
		}

		Ship ship = PlayerShip.GetComponent<Ship>();

		// Posicionar a nave na orbita inicial
		ship.TargetPlanet = planetCollider.transform;
		// The ship starts above the planet along the planet's up axis, at the collider radius plus
		// the ship's orbit distance from its centre.
		PlayerShip.transform.position = planetCollider.transform.position + planetCollider.transform.up * (planetCollider.radius + ship.OrbitDistance);

		gameplayManager.InitGame();
	}
}
