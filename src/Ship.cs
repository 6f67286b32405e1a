/*
 * Drives the player ship: it orbits its target planet each physics step through FrogsPhysics,
 * jumps to another planet the player touches, and fires ShipLaserBeam at touched asteroids and
 * crystals, collecting the locked object it touches. Collected objects go back to PoolManager
 * under their tag after adding score or energy through GameplayManager, and static events announce
 * collections, jumps and the frenzy. isJumping and currentOrbitSpeed are shared by FixedUpdate,
 * the jump coroutine and OrbitPlanet, and a completed Chartboost rewarded video refills energy and
 * starts a five-second frenzy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

public class Ship : MonoBehaviour
{
    [SerializeField]
    private Transform _targetPlanet;
    public Transform TargetPlanet
    {
        get { return _targetPlanet; }
        set
        { 
            _targetPlanet = value;
            // Setting a planet also takes its CircleCollider2D radius; Start and OrbitPlanet then
            // replace it with the orbit radius for that sprite.
            _targetPlanetRef = _targetPlanet.GetComponent<Planet>();
            _planetRadius = _targetPlanet.GetComponent<CircleCollider2D>().radius;
        }
    }

    public GameObject LaserPoint;
    public ShipLaserBeam LaserBeam;

    [HideInInspector]
    public bool IsLaserActive;

    public delegate void AsteroidAction(Transform transform1, Transform transform2, bool status);
    public static event AsteroidAction OnAsteroidCollected;
    public static event AsteroidAction OnAsteroidFrenzy;
    public static event AsteroidAction WillJumpToNextPlanet;
    public static event AsteroidAction DidJumpToNextPlanet;
    
    public delegate void AdAction();
    public static event AdAction OnAdSignCollected;

    private float currentOrbitSpeed;
    private Transform _transform;
    private bool isJumping;
    private float _planetRadius;

    [Serializable]
    public class OrbitRadiusEntry
    {
        public string planetSprite;
        public float orbitRadius;
    }
    /// <summary>
    /// Orbit radius per planet sprite name; sprites without an entry use 3.
    /// </summary>
    public OrbitRadiusEntry[] orbitRadiusArray;
    public float FixOrbitpPositionSpeed = 2f;
    private bool isOrbiting = true;
    private Planet _targetPlanetRef;
    private Transform _lastTargetPlanet;
    public Vector3 DefaultScale = new Vector3(0.5f, 0.5f, 0.5f);
    public int OrbitSpeed = 40;    
    public float OrbitDistance = 1f;
    public float ShipTeleportSpeed = 0.3f;

    /// <summary>
    /// Difficulty and ad events follow the enabled state, while touch events are bound in Start and
    /// released in OnDestroy.
    /// </summary>
    private void OnEnable()
    {
        GameplayManager.OnDifficultyChanged += HandleOnDifficultyChanged;
        Chartboost.didCacheRewardedVideo += HandledidCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += HandledidFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo += HandledidCompleteRewardedVideo;
    }

    private void OnDisable()
    {
        GameplayManager.OnDifficultyChanged -= HandleOnDifficultyChanged;
        Chartboost.didCacheRewardedVideo -= HandledidCacheRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo -= HandledidFailToLoadRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= HandledidCompleteRewardedVideo;
    }

    private void Start()
    {
        _transform = transform;
        // Goes through the setter so the cached Planet reference is filled for a planet assigned
        // in the inspector.
        if(_targetPlanet != null)
            TargetPlanet = _targetPlanet;
        /* defines the radius value specific to the current planet  * */
        var radius = 3f;
        foreach (var data in orbitRadiusArray)
        {
            if (data.planetSprite.Equals(_targetPlanet.GetComponent<SpriteRenderer>().sprite.name))
            {
                radius = data.orbitRadius;
            }
        }
        _planetRadius = radius;
        currentOrbitSpeed = OrbitSpeed;
        transform.localScale = DefaultScale;

        // Calls GainedVelocity by name after one second to turn on trail emission, so renaming
        // that method breaks this call.
        Invoke("GainedVelocity", 1f);

        UITouchManager.Instance.OnTouch += Instance_OnTouch;
        UITouchManager.Instance.OnTouchDown += Instance_OnTouchDown;
        UITouchManager.Instance.OnTouchUp += Instance_OnTouchUp;
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when there is no touch manager instance left to unsubscribe from.
        if (UITouchManager.Instance == null)
            return;

        UITouchManager.Instance.OnTouch -= Instance_OnTouch;
        UITouchManager.Instance.OnTouchDown -= Instance_OnTouchDown;
        UITouchManager.Instance.OnTouchUp -= Instance_OnTouchUp;
    }

    private void FixedUpdate()
    {
        // Outside a jump the speed snaps back to OrbitSpeed every step, so the slowdown from
        // TeleportToPlanet lasts only while isJumping is true.
        if(!isJumping)
            currentOrbitSpeed = OrbitSpeed;
        if (isOrbiting)
            FrogsPhysics.Instance.Orbit(_transform, _targetPlanet, _planetRadius + OrbitDistance,
                currentOrbitSpeed, FixOrbitpPositionSpeed);
    }

    private void OnTriggerEnter2D(Collider2D obj)
    {
        // Reaching the atmosphere child of the current target ends the jump and sets the orbit
        // radius from the sprite table.
        if (obj.tag == TagManager.TAG_PLANET_ATMOSPHERE && obj.transform.parent == _targetPlanet && obj.transform.parent != _lastTargetPlanet)
        {
            OrbitPlanet();
            return;
        }
        // Other contacts count only when they are the object the laser is locked onto.
        if (obj.transform == LaserBeam.GetObjectLocked())
        {
            if (obj.tag == TagManager.TAG_ASTEROID1 || obj.tag == TagManager.TAG_ASTEROID2)
            {
                CollectAsteroid(obj);
            }
            else if (obj.tag == TagManager.TAG_MAGIC_CRISTAL)
            {
                ReplenishEnergy(obj);
            }
        }
    }

    void OnTriggerStay2D(Collider2D obj)
    {
        // Repeats the Enter check, so an object that was already overlapping when the laser locked
        // onto it is still collected.
        if (obj.transform == LaserBeam.GetObjectLocked())
        {
            if (obj.tag == TagManager.TAG_ASTEROID1 || obj.tag == TagManager.TAG_ASTEROID2)
            {
                CollectAsteroid(obj);
            }
            else if (obj.tag == TagManager.TAG_MAGIC_CRISTAL)
            {
                ReplenishEnergy(obj);
            }
        }
    }

    private void CollectAsteroid(Collider2D obj)
    {
        var minerals = obj.transform.GetComponent<Asteroid>().Minerals;
        var energy = obj.transform.GetComponent<Asteroid>().Energy;

        if(minerals > 0)
            GameplayManager.Instance.AddToScore((int) (minerals*GameplayManager.Instance.AsteroidScoreMultiplier));

        if (energy > 0)
            GameplayManager.Instance.AddToEnergy((int) (energy*GameplayManager.Instance.AsteroidEnergyMultiplier));

        // The laser lets go before the object is deactivated and queued in the pool under its tag.
        LaserBeam.StopLaser();
        PoolManager.Instance.Add(obj.tag, obj.gameObject);

        if (OnAsteroidCollected != null)
            OnAsteroidCollected(transform, obj.transform, false);
    }

    private void ReplenishEnergy(Collider2D obj)
    {
        // Tops energy up to InitialEnergy, for example 100 - 65 adds 35; at or above that level
        // nothing is added.
        var amount = GameplayManager.Instance.InitialEnergy - GameplayManager.Instance.Energy;
        if (amount > 0)
            GameplayManager.Instance.AddToEnergy((int)amount, true);
        LaserBeam.StopLaser();
        PoolManager.Instance.Add(obj.tag, obj.gameObject);

        // Crystals raise the same collection event as asteroids.
        if (OnAsteroidCollected != null)
            OnAsteroidCollected(transform, obj.transform, false);
    }

    private void Instance_OnTouch(GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
    {
        if (sender == null)
            return;

        if (sender.tag == TagManager.TAG_ASTEROID1 || sender.tag == TagManager.TAG_ASTEROID2 || sender.tag == TagManager.TAG_MAGIC_CRISTAL)
        {
            LaserBeam.StartLaser(sender.transform);
            return;
        }

        // There is no return here, but the background check below cannot match an ad sign's tag.
        if (sender.tag == TagManager.TAG_AD_SIGN)
        {
            if (OnAdSignCollected != null)
                OnAdSignCollected();
        }

        if (sender.tag == TagManager.TAG_BACKGROUND)
        {
            var point = new Vector3(touchPoint.x, touchPoint.y, -1f);
            LaserPoint.transform.position = point;
            LaserBeam.StartDummyLaser(LaserPoint.transform);
            return;
        }
    }

    void Instance_OnTouchDown(GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
    {
        if (sender == null)
            return;

        // Touching the current planet does nothing; another planet becomes the jump target, and
        // the old one is kept so its atmosphere trigger is ignored.
        if (sender.tag == TagManager.TAG_PLANET && _targetPlanet != sender.transform)
        {
            _lastTargetPlanet = _targetPlanet;
            JumpNextPlanet(sender.transform);
        }
    }

    void Instance_OnTouchUp(GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
    {
        // Releasing a touch lets the laser decide whether to shut off, depending on whether its
        // target is in reach.
        LaserBeam.OnStoppedTracking();
    }

    private void CallAd()
    {
        if (OnAdSignCollected != null)
            OnAdSignCollected();
    }

    private void GainedVelocity()
    {
        foreach (Transform child in transform)
        {
            if (child.transform.name == "Ship_Trails")
                child.transform.GetComponent<ParticleSystem>().enableEmission = true;
        }
    }

    private bool IsCloseToOrbit() {
        // True when the ship is no farther from the planet's center than the orbit distance used
        // in FixedUpdate.
        return Vector3.Distance(_transform.position, _targetPlanet.position) <= _planetRadius + OrbitDistance;
    }

    public void OrbitPlanet()
    {
        isOrbiting = true;
        isJumping = false;

        /* defines the radius value specific to the current planet  * */
        var radius = 3f;
        // Same lookup as in Start: the last matching entry wins, and 3 is used otherwise.
        foreach (var data in orbitRadiusArray)
        {
            if (data.planetSprite.Equals(_targetPlanet.GetComponent<SpriteRenderer>().sprite.name))
            {
                radius = data.orbitRadius;
            }
        }
        _planetRadius = radius;
        currentOrbitSpeed = OrbitSpeed;
    }

    public void JumpNextPlanet(Transform planet)
    {
        // Requests made during a jump are ignored until OrbitPlanet clears isJumping.
        if (!isJumping)
        {
            if(WillJumpToNextPlanet != null)
                WillJumpToNextPlanet(transform, planet.transform, false);
            isJumping = true;
            StartCoroutine(TeleportToPlanet(planet));
        }
    }

    private IEnumerator TeleportToPlanet(Transform planet)
    {
        var timer = 0f;
        while (timer < ShipTeleportSpeed)
        {
            timer += Time.deltaTime;
            // The cut is per frame, not per second: with OrbitSpeed 40 and 0.3 s, each frame
            // removes about 1.33, so at 60 fps roughly 18 frames lower the speed by about 24.
            currentOrbitSpeed -= OrbitSpeed/(ShipTeleportSpeed*100f);
            yield return null;
        }
        if (DidJumpToNextPlanet != null)
            DidJumpToNextPlanet(transform, planet.transform, false);
        GameplayManager.Instance.AddToEnergy(GameplayManager.Instance.EnergyJump);
        // The setter sets _planetRadius from the collider, so the placement below uses that
        // radius, and OrbitPlanet then swaps in the table radius.
        TargetPlanet = planet;
        // The direction runs from ship to planet, so the ship lands on the far side: a ship at
        // (0,0), a planet at (10,0) and a radius of 2 give (12,0).
        _transform.position = _targetPlanet.position + (_targetPlanet.position - _transform.position).normalized * (_planetRadius + OrbitDistance);

        OrbitPlanet();
    }

    private void HandleOnDifficultyChanged() {
        // The result is truncated to an int: a factor of 0.1 adds 4, while 0.02 adds nothing.
        OrbitSpeed += (int) (GameplayManager.Instance.PlanetSpeedFactorIncrease * 40f);
    }

    private void HandledidCacheRewardedVideo(CBLocation obj)
    {
        GameplayManager.Instance.SetDidFailToCacheVideoAds(false);
    }

    private void HandledidFailToLoadRewardedVideo(CBLocation arg1, CBImpressionError arg2)
    {
        GameplayManager.Instance.SetDidFailToCacheVideoAds(true);
    }

    private void HandledidCompleteRewardedVideo(CBLocation arg1, int arg2)
    {
        // Fills energy to MaxEnergyBar rather than to InitialEnergy.
        var amount = GameplayManager.Instance.MaxEnergyBar - GameplayManager.Instance.Energy;
        if (amount > 0)
            GameplayManager.Instance.AddToEnergy((int)amount, true);
        if (OnAsteroidFrenzy != null)
            OnAsteroidFrenzy(null, null, true);
        // After five seconds, onAsteroidFrenzyEnded, found by name, raises the frenzy event with
        // false.
        Invoke("onAsteroidFrenzyEnded", 5f);
    }

    void onAsteroidFrenzyEnded()
    {
        if (OnAsteroidFrenzy != null)
            OnAsteroidFrenzy(null, null, false);
    }
}
