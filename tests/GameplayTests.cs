/*
 * Plays the gameplay scene and checks its rules: the start countdown, pooling and spawning,
 * orbiting and jumping, laser pulls and misses, the score and energy tick, difficulty steps, and
 * the two ways a game ends. Tests start from Play.Game or Play.Boot, move objects next to the ship
 * or onto collectors, touch them through Host.Touch and advance time with Play.Run. Private fields
 * are read through Play.Field where no public member shows the result. TouchNearShip aims the
 * laser by placing a tagged object at an offset from the ship and touching it for a given number
 * of seconds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	/// <summary>
	/// Puts a drifting object at an offset from the ship, in front as spawned, and touches it.
	/// </summary>
	static GameObject TouchNearShip(string tag, Vector3 offset, float seconds = 0)
	{
		GameObject rock = GameObject.FindWithTag(tag);
		Vector3 ship = Play.Ship.transform.position;
		// Only the offset's x and y are used; z is fixed at -1.
		rock.transform.position = new Vector3(ship.x + offset.x, ship.y + offset.y, -1);
		Host.Touch(Play.Pixel(rock), seconds);
		return rock;
	}

	[Fact]
	public void StartOfPlayCountsDownThenMakesTheShipAndStartsTheTicks()
	{
		// The flag is static, so it is set to false here for this boot to run the countdown.
		Play.SetStatic(typeof(BootstrapGameplay), "hasCountedDown", false);
		Play.Boot();
		// The best score is stored after boot but before gameplay loads, and must show as 321 in
		// the high score label.
		PlayerPrefs.SetInt(GameCenter.PLAYER_HIGH_SCORE, 321);
		Play.Run("press MenuManager TapAnywhere", "wait 1");
		GameplayManager manager = GameplayManager.Instance;
		BootstrapGameplay bootstrap = Play.Get<BootstrapGameplay>("Bootstrap");
		Assert.Equal("321", manager.guiTxHighScore.text);
		Assert.Equal(manager.InitialEnergy, manager.Energy);
		Vector3 first = GameObject.Find("FirstPlanet").transform.position;
		Assert.Equal(0, first.x);
		Assert.InRange(first.y, 7.99f, 8);
		Assert.False(bootstrap.guiTxtCountdown.gameObject.activeSelf);

		// Timeline: the label is hidden at 1 s, shows 2 at 2.75 s, 1 at 3.5 s and GO at 4.25 s,
		// then is hidden again at 5 s; the ship appears only at GO, aimed at the first planet.
		Play.Run("wait 1.75");
		Assert.Equal("2", bootstrap.guiTxtCountdown.text);
		Play.Run("wait 0.75");
		Assert.Equal("1", bootstrap.guiTxtCountdown.text);
		Assert.Null(GameObject.FindWithTag("Player"));
		Play.Run("wait 0.75");
		Assert.Equal("GO", bootstrap.guiTxtCountdown.text);
		Assert.Equal("FirstPlanet", Play.Ship.TargetPlanet.name);
		Play.Run("wait 0.75");
		Assert.False(bootstrap.guiTxtCountdown.gameObject.activeSelf);
		Play.Run("wait 0.3");
		// 0.3 s after the countdown one tick has run, giving a score of 5 and energy down by 2.
		Assert.Equal("5", manager.guiTxScore.text);
		Assert.Equal(manager.InitialEnergy - 2, manager.Energy);
	}

	[Fact]
	public void ObjectTouchingACollectorGoesBackToThePoolAndIsHandedOutAgain()
	{
		Play.Game();
		SpawnerManager spawner = Play.Get<SpawnerManager>("SpawnerManager");
		OjectDataSpawner asteroids = spawner.ObjectsToSpawn[1];
		// The pool's active count must equal the number of active tagged rocks and lie between 1
		// and the cap.
		Assert.Equal(GameObject.FindGameObjectsWithTag("Asteroid1").Length, asteroids.CurrentActiveObjects);
		Assert.InRange(asteroids.CurrentActiveObjects, 1, asteroids.MaxActiveObjects);

		GameObject rock = GameObject.FindWithTag("Asteroid1");
		int active = asteroids.CurrentActiveObjects;
		// A rock moved onto the right collector is returned on the next physics step: it is
		// deactivated and the active count drops by one.
		rock.transform.position = GameObject.Find("SpawnCollectorRight").transform.position;
		Play.Run("wait 0.02");
		Assert.False(rock.activeSelf);
		Assert.Equal(active - 1, asteroids.CurrentActiveObjects);

		// Creating type 1 again hands out that same pooled rock and restores the count.
		spawner.CreateObject(1);
		Assert.True(rock.activeSelf);
		Assert.Equal(active, asteroids.CurrentActiveObjects);
	}

	[Fact]
	public void SpawnRulesKeepRegionsCapsAndFrequencies()
	{
		Play.Game();
		SpawnerManager spawner = Play.Get<SpawnerManager>("SpawnerManager");
		// Each type's next spawn time must lie ahead of the spawner's clock by no more than its
		// maximum frequency.
		float timer = (float)Play.Field(spawner, "_timer");
		foreach (OjectDataSpawner type in spawner.ObjectsToSpawn)
			Assert.InRange(type.TickTimer - timer, 0, type.MaxFrequency);

		var regions = new[] { spawner.SpawnRegionTop, spawner.SpawnRegionBottom, spawner.SpawnRegionLeft, spawner.SpawnRegionRight };
		var seen = new System.Collections.Generic.HashSet<BoxCollider2D>();
		for (int i = 0; i < 40; i++) {
			// Types 1 and 3 are each spawned 40 times, with the count reset to 0 so the cap never
			// blocks; each object made is taken as the last with its tag and returned to the pool
			// after the checks.
			foreach (int index in new[] { 1, 3 }) {
				OjectDataSpawner type = spawner.ObjectsToSpawn[index];
				type.CurrentActiveObjects = 0;
				spawner.CreateObject(index);
				GameObject made = GameObject.FindGameObjectsWithTag(type.Object.tag).Last();
				// The region is the collider whose bounds contain the object's position; type 3
				// may only come from the top, while type 1 must use all four over the run.
				BoxCollider2D region = regions.First(r => r.bounds.min.x <= made.transform.position.x && made.transform.position.x <= r.bounds.max.x
					&& r.bounds.min.y <= made.transform.position.y && made.transform.position.y <= r.bounds.max.y);
				Assert.True(index == 1 || region == spawner.SpawnRegionTop);
				if (index == 1) {
					seen.Add(region);
					Vector3 direction = (Vector3)Play.Field(made.GetComponent<Asteroid>(), "direction");
					// The region centre, normalized, points outward, so the negated dot product
					// must be between 0.5 and 1: a region centred at (0,10) gives (0,1), and a
					// direction of (0,-0.8) scores 0.8.
					Vector3 outward = region.bounds.center.normalized;
					Assert.InRange(-(direction.x * outward.x + direction.y * outward.y), 0.5f, 1);
				}
				PoolManager.Instance.Add(type.Object.tag, made);
			}
		}
		Assert.Equal(4, seen.Count);

		OjectDataSpawner crystals = spawner.ObjectsToSpawn[3];
		// At the cap, creating a crystal must make nothing.
		crystals.CurrentActiveObjects = crystals.MaxActiveObjects;
		spawner.CreateObject(3);
		Assert.Empty(GameObject.FindGameObjectsWithTag("MagicCristal"));
	}

	[Fact]
	public void ShipOrbitsAndJumpsToATouchedPlanet()
	{
		GameplayManager manager = Play.Game();
		Ship ship = Play.Ship;
		Transform first = ship.TargetPlanet;
		// The orbit radius is the planet's radius plus OrbitDistance; touching the current planet
		// must keep the ship on that circle within 0.1, let it move 0.3 to 2 units, and make no
		// jump.
		float orbit = (float)Play.Field(ship, "_planetRadius") + ship.OrbitDistance;
		Vector3 before = ship.transform.position - first.position;
		Play.Run("touch FirstPlanet", "wait 0.5");
		Vector3 after = ship.transform.position - first.position;
		Assert.InRange(after.magnitude, orbit - 0.1f, orbit + 0.1f);
		Assert.InRange(Vector3.Distance(before, after), 0.3f, 2);
		Assert.DoesNotContain("plays jump", Play.Printed);

		GameObject planet = GameObject.Find("Planet");
		GameObject other = GameObject.FindGameObjectsWithTag("Planet").Last(p => p != planet && p.transform != first);
		float energy = manager.Energy;
		// The first touch starts a jump to the planet named Planet, and the target changes only
		// 0.3 s later; the second touch, on another planet, must not change it.
		Host.Touch(Play.Pixel(planet), 0);
		Host.Touch(Play.Pixel(other), 0);
		GameObject effect = GameObject.Find("JumpEffect(Clone)");
		Assert.Contains("Sound: AudioCenter plays jump once", Play.Printed);
		Assert.True(ship.transform.Find("Ship_Jump").GetComponent<ParticleSystem>().isPlaying);
		Assert.InRange(Vector3.Distance(effect.transform.position, planet.transform.position), 0, 0.01f);
		Assert.Equal(first, ship.TargetPlanet);

		Play.Run("wait 0.3");
		Assert.Equal(planet.transform, ship.TargetPlanet);
		Assert.False(effect.activeSelf);
		// The test accepts 8 or 10, which differ by one tick's drain of 2, depending on whether a
		// tick falls within the 0.3 s.
		Assert.Contains(energy - manager.Energy, new[] { 8f, 10f });
		Play.Run("wait 2");
		orbit = (float)Play.Field(ship, "_planetRadius") + ship.OrbitDistance;
		Assert.InRange(Vector3.Distance(ship.transform.position, planet.transform.position), orbit - 0.1f, orbit + 0.1f);
	}

	[Fact]
	public void LaserInReachPullsTheAsteroidInForScoreAndEnergy()
	{
		GameplayManager manager = Play.Game();
		Play.Run("wait 0.1");
		// Energy is set to a known 50 after the first tick, so the pull's gain can be measured
		// exactly.
		manager.Energy = 50;
		int score = int.Parse(manager.guiTxScore.text);
		Asteroid rock = GameObject.FindWithTag("Asteroid1").GetComponent<Asteroid>();
		// An offset of (3,-3) is within reach, so the success sound plays as soon as the touch
		// lands.
		TouchNearShip("Asteroid1", new Vector3(3, -3, 0));
		Assert.Contains("plays beam_success once", Play.Printed);
		Play.Run("wait 0.8");

		Assert.False(rock.gameObject.activeSelf);
		// After 0.8 s the rock is gone, the score has risen by its Minerals and the energy by its
		// Energy, which is shown as "+ " and the amount for one second.
		Assert.Equal(score + rock.Minerals, int.Parse(manager.guiTxScore.text));
		Assert.Equal(50 + rock.Energy, manager.Energy);
		Assert.Equal("+ " + rock.Energy, manager.FeedbackScore.guiText.text);
		Assert.True(manager.FeedbackScore.activeSelf);
		Assert.Contains("plays score_gain once", Play.Printed);
		Play.Run("wait 1");
		Assert.False(manager.FeedbackScore.activeSelf);
	}

	[Fact]
	public void EnergyRulesOfPickups()
	{
		GameplayManager manager = Play.Game();
		Play.Run("wait 0.1");
		// At energy 15 an asteroid gives three times its Energy, as the feedback text shows.
		manager.Energy = 15;
		Asteroid rock = TouchNearShip("Asteroid1", new Vector3(2, 0, 0)).GetComponent<Asteroid>();
		Play.Run("wait 0.8");
		Assert.Equal("+ " + 3 * rock.Energy, manager.FeedbackScore.guiText.text);

		// Type 3 spawns the crystal; pulling it in at 30 energy resets energy to the initial value
		// and uses the crystal up.
		Play.Get<SpawnerManager>("SpawnerManager").CreateObject(3);
		manager.Energy = 30;
		TouchNearShip("MagicCristal", new Vector3(2, 0, 0));
		Play.Run("wait 0.8");
		Assert.Equal(manager.InitialEnergy, manager.Energy);
		Assert.Empty(GameObject.FindGameObjectsWithTag("MagicCristal"));

		manager.Energy = 8;
		manager.AddToEnergy(-8);
		Assert.Equal(8, manager.Energy);
	}

	[Fact]
	public void LaserOutOfReachFailsAndStopsHalfASecondAfterTheFingerLifts()
	{
		Play.Game();
		ShipLaserBeam laser = Play.Ship.LaserBeam;
		// Fourteen units below the ship is out of reach: the beam shows and fails, and the rock
		// stays active.
		GameObject rock = TouchNearShip("Asteroid2", new Vector3(0, -14, 0));
		Assert.Contains("plays beam_failed once", Play.Printed);
		Assert.True(laser.Laser1.enabled);
		Assert.True(rock.activeSelf);
		// With a zero-second touch the beam is still on at 0.46 s and off by 0.52 s, about half a
		// second after the finger lifts.
		Play.Run("wait 0.46");
		Assert.True(laser.Laser1.enabled);
		Play.Run("wait 0.06");
		Assert.False(laser.Laser1.enabled);
		Assert.False(Play.Ship.IsLaserActive);
	}

	[Fact]
	public void BackgroundTouchFiresABeamThatLocksNothing()
	{
		Play.Game();
		Ship ship = Play.Ship;
		// Pixel (240,200) hits no object, yet the beam still fires, locks nothing and aims at the
		// stored point (0,-5,-1).
		Host.Touch(new Vector2(240, 200), 0);

		Assert.True(ship.LaserBeam.Laser1.enabled);
		Assert.Null(ship.LaserBeam.GetObjectLocked());
		Assert.Equal(new Vector3(0, -5, -1), (Vector3)Play.Field(ship.LaserBeam, "dummyPosition"));
	}

	[Fact]
	public void EveryTickAddsScoreAndDrainsEnergyShownOnTheBar()
	{
		GameplayManager manager = Play.Game();
		Play.Run("wait 0.1");
		int score = int.Parse(manager.guiTxScore.text);
		float energy = manager.Energy;
		Play.Run("wait 1");
		Assert.Equal(score + 5, int.Parse(manager.guiTxScore.text));
		Assert.Equal(energy - 2, manager.Energy);

		// A one-second out-of-reach touch takes 3 more energy, going from energy - 2 to energy -
		// 5.
		TouchNearShip("Asteroid2", new Vector3(0, -14, 0), 1);
		Assert.Equal(energy - 5, manager.Energy);

		// From 41, one tick leaves 39, so the bar's clip width is 0.39 and both bar parts turn
		// red; adding 1 to reach 40 turns the main bar green again.
		manager.Energy = 41;
		Play.Run("wait 1");
		Assert.Equal(new Rect(0, 0, 0.39f, 1).ToString(), manager.mainEnergyIndicator.ClipRect.ToString());
		Assert.Equal(manager.redColor, manager.mainEnergyIndicator.color);
		Assert.Equal(manager.redColor, manager.energyIndicatorTop.GetComponent<tk2dSprite>().color);
		// The top piece follows the bar's end, at an x between -1.29 and -1.28 for a width of
		// 0.39.
		Assert.InRange(manager.energyIndicatorTop.transform.position.x, -1.29f, -1.28f);
		manager.AddToEnergy(1);
		Assert.Equal(manager.greenColor, manager.mainEnergyIndicator.color);
	}

	[Fact]
	public void DifficultyRisesEveryTenSecondsUntilInsane()
	{
		GameplayManager manager = Play.Game();
		Ship ship = Play.Ship;
		Planet planet = GameObject.FindWithTag("Planet").GetComponent<Planet>();
		Asteroid rock = GameObject.FindWithTag("Asteroid1").GetComponent<Asteroid>();
		int insane = 0;
		GameplayManager.DifficultyAction onInsane = () => insane++;
		GameplayManager.OnInsaneDifficultyReached += onInsane;
		// Seven seconds in, the orbit speed, planet speed factor, asteroid minimum speed and
		// collider radius must show the values asserted below; seven more steps must then raise
		// the insane event exactly once.
		Play.Run("wait 7");
		GameplayManager.OnInsaneDifficultyReached -= onInsane;

		Assert.Equal(48, ship.OrbitSpeed);
		Assert.Equal(0.4f, planet.speedFactor, 3);
		Assert.Equal(0.8f, rock.MinSpeed, 3);
		Assert.Equal(1.4f, rock.GetComponent<CircleCollider2D>().radius, 3);
		GameplayManager.OnInsaneDifficultyReached += onInsane;
		for (int level = 2; level <= 8; level++)
			manager.IncreaseDifficulty();
		GameplayManager.OnInsaneDifficultyReached -= onInsane;

		Assert.Equal(1, insane);
		// At the top level GetRadius is 1.4 × (0.5 + 5/6), about 1.867.
		Assert.Equal(1.4f * (0.5f + 5 / 6f), manager.GetRadius(), 3);
		Assert.Equal(1.2f, planet.speedFactor, 3);
	}

	[Fact]
	public void OutOfEnergyEndsTheGameStoresTheBestAndStopsTheTimers()
	{
		GameplayManager manager = Play.Game();
		// Energy 2 is drained to 0 by the next tick within the second, which ends the game as out
		// of energy.
		manager.Energy = 2;
		Play.Run("wait 1");
		Assert.True(manager.isGameOver);
		Assert.True(manager.GameOverOutOfEnergyGraphic.activeInHierarchy);
		Assert.False(manager.GameOverOutOfBoundsGraphic.activeInHierarchy);
		Assert.False(manager.InGameContainer.activeSelf);
		string final = manager.FinalScoreGUI.text;
		Assert.Equal(final, manager.HighScoreGUI.text);
		Assert.Equal(int.Parse(final), PlayerPrefs.GetInt(GameCenter.PLAYER_HIGH_SCORE));
		Assert.Contains("plays high_score once", Play.Printed);
		Assert.Contains("Play Games: score " + final + " on YOUR_LEADERBOARD_ID", Play.Printed);
		Assert.Contains("plays game_over once", Play.Printed);
		Assert.Equal(0, Time.timeScale);

		// Game over freezes time; once time is restored, three seconds must leave the score
		// unchanged, so the ticks have stopped.
		Time.timeScale = 1;
		Play.Run("wait 3");
		Assert.Equal(final, manager.guiTxScore.text);
	}

	[Fact]
	public void OutOfEnergyEndsTheGameWhileTheBeamMisses()
	{
		GameplayManager manager = Play.Game();
		// Energy 3 with a one-second miss must end at exactly 0, not below, and end the game.
		manager.Energy = 3;
		TouchNearShip("Asteroid2", new Vector3(0, -14, 0), 1);
		Assert.True(manager.isGameOver);
		Assert.Equal(0, manager.Energy);
	}

	[Fact]
	public void LeavingTheViewEndsTheGameAndATieKeepsTheBest()
	{
		GameplayManager manager = Play.Game();
		int score = int.Parse(manager.guiTxScore.text);
		// Storing the current score as the best makes a tie: the final score is shown, but no
		// high_score sound plays.
		PlayerPrefs.SetInt(GameCenter.PLAYER_HIGH_SCORE, score);
		// Moving the ship onto the game-over collector ends the game as out of bounds on the next
		// physics step.
		Play.Ship.transform.position = GameObject.Find("GameOverCollector").transform.position;
		Play.Run("wait 0.02");

		Assert.True(manager.isGameOver);
		Assert.True(manager.GameOverOutOfBoundsGraphic.activeInHierarchy);
		Assert.False(manager.GameOverOutOfEnergyGraphic.activeInHierarchy);
		Assert.Equal(score.ToString(), manager.FinalScoreGUI.text);
		Assert.DoesNotContain("high_score", Play.Printed);
	}
}
