/*
 * Reacts to gameplay events with sound, particles and spawn changes. OnEnable subscribes handlers
 * to events on Ship, ShipLaserBeam, GameplayManager and UIManager, and OnDisable removes the same
 * set. The jump handlers mute and restore the engine source around a jump. The asteroid frenzy
 * handler rescales asteroid caps in the referenced SpawnerManager.
 */
using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Registers SFX/music and other triggers all across the game
/// </summary>
public class Triggers : MonoBehaviour
{

	public AudioSource audioCenter;			//generic Audi Center which will be used for all SFX.
	public AudioSource sourceEngine;		//ship engine sound
	public AudioClip clipBeamFailed;		//SFX samples
	public AudioClip clipBeamSuccess;		//SFX samples
	public AudioClip clipJump;			//SFX samples
	public AudioClip clipGameOver;		//SFX samples
	public AudioClip clipScoreGain;		//SFX samples
	public AudioClip clipHighScore;		//SFX samples
	
	public SpawnerManager SpawnManagerRef;

	/// <summary>
	/// Engine volume as set in the scene, read in Awake so DidJumpToNextPlanet can restore it after
	/// WillJumpToNextPlanet sets it to zero.
	/// </summary>
	private float initialEngineSoundVol;

	void Awake ()
	{
		initialEngineSoundVol = sourceEngine.volume;
	}

	void OnEnable ()
	{
		//Observer Defaults Registration
		Ship.OnAsteroidCollected += HandleOnAsteroidCollected;
		Ship.WillJumpToNextPlanet += WillJumpToNextPlanet;
		Ship.DidJumpToNextPlanet += DidJumpToNextPlanet;
		Ship.OnAsteroidFrenzy += HandleOnAsteroidFrenzy; 
		
		ShipLaserBeam.OnLaserSuccess += HandleOnLaserSuccess;
		ShipLaserBeam.OnLaserFailed += HandleOnLaserFailed;

		GameplayManager.OnInit += HandleOnInit;
		GameplayManager.OnGameOver += HandleOnGameOver;
		GameplayManager.OnNewHighScore += HandleOnNewHighScore;
		UIManager.OnPause += HandleOnPause;

	}
	
	/// <summary>
	/// These events are reached through their types, so they are static; without removal they would
	/// keep calling this component after it is disabled or destroyed.
	/// </summary>
	void OnDisable ()
	{	
		//Observer UnRegistration
		Ship.OnAsteroidCollected -= HandleOnAsteroidCollected;
		Ship.WillJumpToNextPlanet -= WillJumpToNextPlanet;
		Ship.DidJumpToNextPlanet -= DidJumpToNextPlanet;
		Ship.OnAsteroidFrenzy -= HandleOnAsteroidFrenzy;
		
		ShipLaserBeam.OnLaserSuccess -= HandleOnLaserSuccess;
		ShipLaserBeam.OnLaserFailed -= HandleOnLaserFailed;
		
		GameplayManager.OnInit -= HandleOnInit;
		GameplayManager.OnGameOver -= HandleOnGameOver;
		GameplayManager.OnNewHighScore -= HandleOnNewHighScore;
		
		UIManager.OnPause -= HandleOnPause;
	}
	
	public void HandleOnAsteroidCollected (Transform ship, Transform asteroid, bool dummy)
	{
		audioCenter.PlayOneShot (clipScoreGain, .1f);
	}
	
	public void WillJumpToNextPlanet (Transform ship, Transform planet, bool dummy)
	{	
		sourceEngine.volume = 0;
		audioCenter.PlayOneShot (clipJump, .15f);
		// Iterating a Transform visits only direct children, so only a child named Ship_Jump
		// directly under the ship plays its particles.
		foreach (Transform childTransform in ship.transform) {
			if (childTransform.transform.name == "Ship_Jump") {
				childTransform.GetComponent<ParticleSystem> ().Play ();
			}	
		}
		// Passes the target planet to GameplayManager when the jump starts; DidJumpToNextPlanet
		// clears it with false and null.
		GameplayManager.Instance.JumpInitiatedEffect (true, planet.transform);
	}
	
	
	public void DidJumpToNextPlanet (Transform ship, Transform planet, bool dummy)
	{
		sourceEngine.volume = initialEngineSoundVol;
		audioCenter.PlayOneShot (clipJump, .15f);
		foreach (Transform childTransform in ship.transform) {
			if (childTransform.transform.name == "Ship_Jump") {
				childTransform.GetComponent<ParticleSystem> ().Play ();
			}	
		}
		
		GameplayManager.Instance.JumpInitiatedEffect (false, null);
	}

	public void HandleOnAsteroidFrenzy (Transform dummy1, Transform dummy2, bool status)
	{
		// Changes the shared spawn data read by CreateObject's cap check, so the effect is
		// immediate; turning frenzy on and then off takes a cap of 5 to 20 and back to 5.
		foreach (OjectDataSpawner obj in SpawnManagerRef.ObjectsToSpawn) {

			if (obj.Object.CompareTag (TagManager.TAG_ASTEROID1) || obj.Object.CompareTag (TagManager.TAG_ASTEROID2)) {
				if (status) {
					obj.MaxActiveObjects *= 4;
				} else {
					obj.MaxActiveObjects /= 4;
				}		
				
			}
		}
	}
	#region Laser
	private void HandleOnLaserSuccess (Transform ship)
	{
		audioCenter.PlayOneShot (clipBeamSuccess, 0.75f);
	}
	
	private void HandleOnLaserFailed (Transform ship)
	{
		audioCenter.PlayOneShot (clipBeamFailed, 1);
	}
	#endregion
	
	
	#region GameFlow
	
	private void HandleOnInit ()
	{
		sourceEngine.Play ();
		// Chartboost interstitial and rewarded video ads for the default location are cached when
		// a game starts, so they can be shown later.
		Chartboost.cacheInterstitial (CBLocation.Default);
		Chartboost.cacheRewardedVideo (CBLocation.Default);
	}
	
	private void HandleOnGameOver ()
	{
		audioCenter.PlayOneShot (clipGameOver);

		//Log
		FlurryManagerOpen.logEvent ("GameOver");

		//Ads
		ExternalManagers.Instance.IncrementAndCheckInterstitial ();

	}
	
	private void HandleOnNewHighScore ()
	{
		audioCenter.PlayOneShot (clipHighScore);
	}
	
	private void HandleOnPause (bool isPaused)
	{
		//stop the engine
		if (!isPaused) {
			sourceEngine.Stop ();
		} else {
			sourceEngine.Play ();
		}
	}
	
	#endregion
}
