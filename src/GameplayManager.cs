/*
 * Runs one play session. PreInitGame fills energy; InitGame then raises OnInit, finds the player
 * ship and its laser beam, and starts two repeating timers. TimeTicking adds score and drains
 * energy every TimeTick seconds, and IncreaseDifficulty speeds up planets and asteroids every
 * DifficultyTick seconds. Refresh redraws the score and both energy bars after each change and
 * ends the game when energy reaches zero. GameOver stores the scores, swaps the UI containers and
 * cancels every pending invoke, which stops both timers.
 */
using UnityEngine;

public class GameplayManager : MonoBehaviour {
	public delegate void GameplayAction();
    public static event GameplayAction OnInit;
	public static event GameplayAction OnGameOver;
    public static event GameplayAction OnNewHighScore;
	public static event DifficultyAction OnDifficultyChanged;
	public static event DifficultyAction OnInsaneDifficultyReached;

	public delegate void DifficultyAction();
	
	bool didFailToCacheVideoAd = false;

	Ship shipRef;
	ShipLaserBeam shipLaserBeamRef;

	public bool CheatMode = false;

	public GameObject InGameContainer;
	public GameObject GameOverContainer;

	public GameObject GameOverOutOfEnergyGraphic;
	public GameObject GameOverOutOfBoundsGraphic;

	public UIManager uiManagerRef;
	
	public GUIText FinalScoreGUI;
	public GUIText HighScoreGUI;

	public bool isGameOver;

	public GUIText guiTxScore;
	public GUIText guiTxHighScore;

	int score = 0;

	float step = 0;

	public float GlobalScoreTickMultiplier = 1;

	public float TimeTick = 1;
	int scoreTime = 5;

	public tk2dClippedSprite mainEnergyIndicator;
	public tk2dClippedSprite feedbackEnergyIndicator;
	public GameObject energyIndicatorTop;

	public GameObject FeedbackScore;

	bool isUpdatingFeedbackBar = false;

	public Color greenColor;
	public Color redColor;

	public float MaxEnergyBar = 100;
	public float InitialEnergy = 100;

	public float Energy;

	bool isInDanger = false;

	int energyNormalDepletionByTick = 2;
	int energyBeamDepletionByTick = 1;
	int energyJump = -8;

	public int EnergyJump {
		get {
			return energyJump;
		}
	}

	/// <summary>
	/// Below this energy the bar turns red. Refresh switches colours only when the danger state
	/// changes.
	/// </summary>
	int ENERGY_DANGER_VALUE = 40;

	int difficultyLevel = 0;
	public int DifficultyTick = 10;
	public int InsaneLevel = 6;
	
	public float PlanetSpeedFactorIncrease = 0.2f;
	public float AsteroidSpeedFactorIncrease = 0.2f;

	float asteroidRadius;
	float asteroidScoreMultiplier = 1f;
	float asteroidEnergyMultiplier = 1f;

	public float AsteroidScoreMultiplier {
		get {
			return asteroidScoreMultiplier;
		}
	}
	
	public float AsteroidEnergyMultiplier {
		get {
			return asteroidEnergyMultiplier;
		}
	}

	public GameObject JumpInitiatedPrefab;
	GameObject jumpInitiatedEffect;
	Move jumpInitiatedPhysics;

	private static GameplayManager _instance;
	public static GameplayManager Instance {
		get {
			if (_instance == null) {
				_instance = GameObject.FindObjectOfType<GameplayManager>();
			}
			return _instance;	
		}
	}
	
	// Use this for initialization
	public void PreInitGame() {
		Energy = InitialEnergy;
		Refresh ();
	}
	
	public void InitGame() {
		if (OnInit != null) {
			OnInit();
		}

		isGameOver = false;
		
		InGameContainer.SetActive(true);

		shipRef = GameObject.FindWithTag(TagManager.TAG_PLAYER).GetComponent<Ship>();
		shipLaserBeamRef = shipRef.transform.Find("LaserBeam").GetComponent<ShipLaserBeam>();

		// The first tick comes after 1 s. Both repeats run until GameOver's CancelInvoke.
		InvokeRepeating("TimeTicking", 1, TimeTick);
		InvokeRepeating("IncreaseDifficulty", DifficultyTick, DifficultyTick);
	}

	void TimeTicking() {
		ScoreTick ();
		EnergyTick ();

		Refresh ();
	}

	void ScoreTick() {
		//step up score
		if (Time.timeSinceLevelLoad > 0 && Time.timeSinceLevelLoad % 30 < TimeTick) {
			step += (15 * (Time.timeSinceLevelLoad / 45));
		}

		float increaseFactor = (1 + step / 100) * GlobalScoreTickMultiplier;

		// With scoreTime 5, step 0 gives +5 per tick and step 20 gives (int)(5*1.2) = 6.
		score += (int) (scoreTime * increaseFactor);
	}

	void EnergyTick() {
		Energy -= energyNormalDepletionByTick;

		if (shipRef.IsLaserActive) {
			Energy -= energyBeamDepletionByTick;

			// While this flag is set, Refresh does not move the feedback bar.
			isUpdatingFeedbackBar = true;

			// Refresh, called right after, skips the feedback bar because of the flag. The bar
			// keeps its old length for half a second, showing the drain, then catches up.
			Invoke("RefreshFeedbackBar", 0.5f);
		}
	}

	public void AddToEnergy(int energyToAdd) {
		AddToEnergy (energyToAdd, false);
	}
	
	public void AddToEnergy(int energyToAdd, bool isReplenishing) {
		// A change that would leave energy at zero or below is ignored entirely, so this method
		// never ends the game.
		if ((Energy + energyToAdd) > 0) {
			if (energyToAdd < 0) {
				isUpdatingFeedbackBar = true;

				Invoke("RefreshFeedbackBar", 0.5f);
			} else {
				// Low-energy bonus: at 12 energy a pickup of 10 becomes 30, giving 42.
				if (Energy <= 15 && !isReplenishing) {
					energyToAdd *= 3;
				}

				Vector3 targetPos = Camera.main.WorldToScreenPoint(shipRef.gameObject.transform.position);
				// GUIText positions are viewport fractions, so screen pixels are divided by the
				// screen size.
				float posX =  targetPos.x / Screen.width;
				float posY =  targetPos.y / Screen.height;

				FeedbackScore.transform.position = new Vector3(posX, posY, 1);
				FeedbackScore.guiText.text = "+ " + energyToAdd;
				FeedbackScore.SetActive(true);

				CancelInvoke("HideFeedbackScore");
				Invoke("HideFeedbackScore", 1);

				// Clears the lag flag so the Refresh below moves the feedback bar together with
				// the main bar.
				RefreshFeedbackBar();
			}

			// Only the upper clamp is needed, because the guard above keeps the sum positive.
			Energy = System.Math.Min(Energy + energyToAdd, MaxEnergyBar); //clamp value

			Refresh ();
		}
	}

	void HideFeedbackScore() {
		FeedbackScore.SetActive(false);
	}

	public void AddToScore(int scoreToAdd) {
		score += scoreToAdd;
		
		Refresh ();
	}

	void Refresh() {
		//Energy
		if (System.Math.Max(0, Energy) == 0 && !CheatMode) {
			// While the beam is firing and on reach, game over is held off and the rest of Refresh
			// is skipped.
			if (shipLaserBeamRef.isFiring && shipLaserBeamRef.isOnReach) {
				return;
			}

			Energy = 0;
			
			GameOver(GameoverTypes.OutOfEnergy);
		} else if (Energy >= ENERGY_DANGER_VALUE) {
			if (isInDanger) {
				isInDanger = false;
				mainEnergyIndicator.color = greenColor;
				energyIndicatorTop.GetComponent<tk2dSprite>().color = greenColor;
			}
		} else if (Energy < ENERGY_DANGER_VALUE && !isInDanger) {
			isInDanger = true;
			
			mainEnergyIndicator.color = redColor;
			energyIndicatorTop.GetComponent<tk2dSprite>().color = redColor;
		}

		//Score
		guiTxScore.text = "" + score;
		
		// The clip width is the energy fraction, so 30 of 100 shows 0.3 of the bar.
		mainEnergyIndicator.ClipRect = new Rect (0, 0, (Energy / MaxEnergyBar), 1);

		if (!isUpdatingFeedbackBar) {
			RefreshFeedbackBar();
		}
	}

	void RefreshFeedbackBar() {
		feedbackEnergyIndicator.ClipRect = new Rect (0, 0, (Energy / MaxEnergyBar), 1);
		isUpdatingFeedbackBar = false;

		float xPerEnergy = 3.75f / MaxEnergyBar;

		// Maps energy to x from -2.75 (empty) to 1 (full). For example, 40 of 100 gives -2.75 +
		// 1.5 = -1.25.
		float newPos = -2.75f + (xPerEnergy * Energy);

		newPos = Mathf.Min(newPos, 1);
		newPos = Mathf.Max(-2.75f, newPos);


		energyIndicatorTop.transform.position = new Vector3(newPos, 
		                                                    energyIndicatorTop.transform.position.y, 
		                                                    energyIndicatorTop.transform.position.z);
	}

	public void IncreaseDifficulty() {
		difficultyLevel++;

		// Raised on every step, including those past InsaneLevel.
		if (OnDifficultyChanged != null) {
			OnDifficultyChanged();
		}

		if (difficultyLevel < InsaneLevel) {
			// With InsaneLevel 6, levels 1 to 3 keep 1.4. Level 4 gives 1.4*1.167, about 1.63, and
			// level 5 about 1.87.
			asteroidRadius = 1.4f * Mathf.Max(1, 0.5f + ((float) difficultyLevel / InsaneLevel));

			GameObject[] planets = GameObject.FindGameObjectsWithTag(TagManager.TAG_PLANET);

			foreach (GameObject planet in planets) {
				planet.GetComponent<Planet>().speedFactor += PlanetSpeedFactorIncrease;
			}

			// Only objects active now are changed. Asteroids enabled later take the radius in
			// their own OnEnable.
			GameObject[] asteroidsLower = GameObject.FindGameObjectsWithTag(TagManager.TAG_ASTEROID1);

			foreach (GameObject asteroid in asteroidsLower) {
					asteroid.GetComponent<Asteroid>().MinSpeed += AsteroidSpeedFactorIncrease;
					asteroid.GetComponent<Asteroid>().MaxSpeed += AsteroidSpeedFactorIncrease / 3.0f;

					asteroid.GetComponent<CircleCollider2D>().radius = asteroidRadius;
			}

			GameObject[] asteroidsMajor = GameObject.FindGameObjectsWithTag(TagManager.TAG_ASTEROID2);
			
			foreach (GameObject asteroid in asteroidsMajor) {
					asteroid.GetComponent<Asteroid>().MinSpeed += AsteroidSpeedFactorIncrease;
					asteroid.GetComponent<Asteroid>().MaxSpeed += AsteroidSpeedFactorIncrease / 3.0f;

					asteroid.GetComponent<CircleCollider2D>().radius = asteroidRadius;
			}
		} else if (difficultyLevel == InsaneLevel) {
			if (OnInsaneDifficultyReached != null) {
				OnInsaneDifficultyReached();
			}
		}
	}

	public float GetRadius() {
		return asteroidRadius;
	}

	public enum GameoverTypes { OutOfEnergy, OutOfBounds };
	
	public void GameOver(GameoverTypes gameoverType) {
		if (OnGameOver != null) {
			OnGameOver();
		}

		if (gameoverType == GameoverTypes.OutOfEnergy) {
			// Turns off the graphic for the other cause, leaving the matching one.
			GameOverOutOfBoundsGraphic.SetActive(false);
		} else if (gameoverType == GameoverTypes.OutOfBounds) {
			GameOverOutOfEnergyGraphic.SetActive(false);
		}

		isGameOver = true;
		
		// The high score is settled before lastScore is written for the game-over scene.
		HighScoreGUI.text = "" + SetHighScore ();
		PlayerPrefs.SetInt("lastScore", score);
		FinalScoreGUI.text = "" + score;
		
		GameOverContainer.SetActive (true);
		InGameContainer.SetActive (false);
		
		uiManagerRef.AlternatePauseGame (false);
		
		// Stops TimeTicking, IncreaseDifficulty and any pending feedback refresh or hide.
		CancelInvoke ();
	}

	int SetHighScore() {
		int highScore = PlayerPrefs.GetInt(GameCenter.PLAYER_HIGH_SCORE);
		
		// Only a strictly higher score is saved and raises OnNewHighScore. The return value is the
		// larger of the two scores.
		if (score > highScore) {
			PlayerPrefs.SetInt(GameCenter.PLAYER_HIGH_SCORE, score);
			guiTxHighScore.text = "" + score;
			
			if (OnNewHighScore != null) {
				OnNewHighScore();
			}

			return score;
		} else {
			return highScore;
		}
	}

	public void JumpInitiatedEffect(bool show, Transform planet) {
		// The effect is created once on the first call and reused; hiding only deactivates it.
		if (jumpInitiatedEffect == null) {
			jumpInitiatedEffect = (GameObject)Instantiate(JumpInitiatedPrefab);

			jumpInitiatedPhysics = jumpInitiatedEffect.GetComponent<Move>();
		}

		if (show) {
			jumpInitiatedEffect.SetActive(true);
			
			jumpInitiatedEffect.transform.position = planet.position;

			jumpInitiatedPhysics.SetSpeed(planet.GetComponent<Planet>().GetSpeed());
		} else {
			jumpInitiatedEffect.SetActive(false);
		}
	}
	
	public bool GetDidFailToCacheVideoAds() {
		return didFailToCacheVideoAd;
	}
	
	public void SetDidFailToCacheVideoAds(bool didFail) {
		// Asteroid.OnEnable reads this flag to decide whether to request a rewarded video again.
		didFailToCacheVideoAd = didFail;
	}
}
