/*
 * Draws the ship's laser as two LineRenderers and, while the locked object is within reach, lowers
 * its Asteroid speed and passes it and this transform to FrogsPhysics.MoveTo. StartLaser locks
 * onto an object and tests range, StartDummyLaser aims at a fixed point when nothing is locked,
 * OnStoppedTracking schedules a shutdown for an out-of-reach target, and StopLaser clears every
 * state flag. While firing, Update fades the colors in, cycles the beam texture and repositions
 * the lines each frame.
 */
using UnityEngine;

public class ShipLaserBeam : MonoBehaviour
{
    public LineRenderer Laser1;
    public LineRenderer Laser2;
    public AnimationCurve LaserEffectCurve;
    public Color StartColor1;
	public Color StartColor2;
	public Color EndColor1;
	public Color EndColor2;

    public Texture[] LaserTexture;
    /// <summary>
    /// Holds the inspector LaserForce, which each StartLaser restores after Update has raised it.
    /// </summary>
    private float initialLaserForce;
    private float FPS = 30f;
    private float timer;

    public float LaserForce = 2f;
    public int LaserForceIncrement = 10;
    public int LaserMaxReach = 10;
    public float LaserInitialWidth = 0.6f;
    public float LaserFinalWidth = 0.6f;
    public float FailedToReachAsteroidLaserTime = 0.5f;

    /// <summary>
    /// The working colors start black and are lerped toward the public ones; StartLaser zeroes only
    /// their alpha, so the RGB values carry over between shots.
    /// </summary>
    private Color startColor1 = Color.black;
	private Color startColor2 = Color.black;
	private Color endColor1 = Color.black;
	private Color endColor2 = Color.black;

	private Transform target;
    private Vector3 dummyPosition;
	
	private Asteroid asteroidRef;
	private Ship shipRef;
    private Transform ownTransform;
	
	private int laserLength;
	[HideInInspector]
	public bool isFiring;
    private bool isDummyFiring;
	[HideInInspector]
	public bool isOnReach;
    private float _timer;
    private float _timerChangeFrame;
    private int textureIndex;

    public delegate void ShipAction(Transform transform);
    public static event ShipAction OnLaserSuccess;
    public static event ShipAction OnLaserFailed;

    void Start() {
		shipRef = transform.parent.gameObject.GetComponent<Ship>();
        
		ownTransform = transform;
        initialLaserForce = LaserForce;
		laserLength = 2;
        Laser1.SetVertexCount(laserLength);
		Laser1.SetWidth (LaserInitialWidth, LaserFinalWidth);
        
		Laser2.SetVertexCount(laserLength);
		Laser2.SetWidth (LaserInitialWidth, LaserFinalWidth);
        _timerChangeFrame = 1f / FPS;
	}

    void Update() {
        if(!isFiring && !isDummyFiring) return;

        // Force builds by LaserForceIncrement per second while in reach, so the default 2 becomes
        // 12 after one second.
        if(isOnReach)
			LaserForce += Time.deltaTime * LaserForceIncrement;

		// Lerp moves a fraction t of the remaining gap: at 60 fps with force 2, t is about 0.033
		// per frame, and the end colors move at half that.
		startColor1 = Color.Lerp (startColor1, StartColor1, Time.deltaTime * LaserForce);
		endColor1 = Color.Lerp (endColor1, EndColor1, (Time.deltaTime * LaserForce) / 2);
		
		startColor2 = Color.Lerp (startColor2, StartColor2, Time.deltaTime * LaserForce);
		endColor2 = Color.Lerp (endColor2, EndColor2, (Time.deltaTime * LaserForce) / 2);
		
		Laser1.SetColors (startColor1, endColor1);
		Laser2.SetColors (startColor2, endColor2);

        _timer += Time.deltaTime;
        if (_timer >= _timerChangeFrame)
        {
            renderer.material.mainTexture = LaserTexture[textureIndex];
            textureIndex++;
            if (textureIndex >= LaserTexture.Length)
                textureIndex = 0;
            _timer = 0;
        }

        if (target != null)
        {
            Laser1.SetPosition(0, ownTransform.position);
            // Laser1 runs from the ship to a point at most LaserMaxReach toward the target and
            // Laser2 covers the rest, so a target within reach leaves Laser2 with zero length.
            Laser1.SetPosition(1, Vector3.MoveTowards(ownTransform.position, target.position, LaserMaxReach));

            Laser2.SetPosition(0, Vector3.MoveTowards(ownTransform.position, target.position, LaserMaxReach));
            Laser2.SetPosition(1, target.position);
        }
        else
        {
            Laser1.SetPosition(0, ownTransform.position);
            // Without a lock, only Laser1 is positioned, toward the fixed dummy point.
            Laser1.SetPosition(1, Vector3.MoveTowards(ownTransform.position, dummyPosition, LaserMaxReach));
        }
			
		if (isOnReach) {
			// Each second in reach lowers the asteroid's speed by 1/LaserForce, so the slowdown
			// eases as the force grows.
			asteroidRef.Speed -= Time.deltaTime/LaserForce;
            FrogsPhysics.Instance.MoveTo(target, ownTransform, LaserForce);
		}
	}

	private void CheckLaserLength(Vector3 startPos, Vector3 endPos) {
		Vector3 differencePosition = endPos - startPos;
		// Reach has a 10% margin: with LaserMaxReach 10, a distance of 10.5 is in reach and 11 is
		// not.
		if (differencePosition.magnitude >= 1.1f*LaserMaxReach)
			isOnReach = false;
		else
			isOnReach = true;

        if (!isOnReach)
        {
            if (OnLaserFailed != null)
                OnLaserFailed(transform.parent.transform);
        }
        else
        {
            if (OnLaserSuccess != null)
                OnLaserSuccess(transform.parent.transform);
        }
	}
	
	public void StartLaser(Transform target) {
        isDummyFiring = false;
		/* cancels the StopLaser invoke in case the user fires at 
		 * another asteroid before the timing for failing the
		 laser beam takes effect  * */
		CancelInvoke("StopLaser");

		shipRef.IsLaserActive = true;
        // The effect is switched off on the previously locked object before the lock moves.
        if (this.target != null)
        {
            /* removes the visual effects on the asteroid close to the ship */
            foreach (Transform child in this.target)
            {
                if (child.transform.name == "Asteroid_FX")
                    child.gameObject.SetActive(false);
            }
        }
		this.target = target;
		LaserForce = initialLaserForce;
        // A null target only clears the lock and the force; the lines keep their current state.
        isFiring = target != null;
        if (isFiring)
        {		
			/* resets the laser alfa value for smooth visual effect */
			endColor1.a = startColor1.a = endColor2.a = startColor2.a = 0f;

			Laser1.SetWidth (LaserInitialWidth, LaserFinalWidth);
			Laser1.SetColors (startColor1, endColor1);
			Laser2.SetWidth (LaserInitialWidth, LaserFinalWidth);
			Laser2.SetColors (startColor2, endColor2);

            Laser1.enabled = true;
			Laser2.enabled = true;

            asteroidRef = target.GetComponent<Asteroid>();

            if(ownTransform != null && target != null)
                CheckLaserLength(ownTransform.position, target.position);

			if (isOnReach) {
				// Only a target in reach gets SetKeepTrajectory(false) and its effect shown; one
				// out of reach stays locked but Update neither slows nor moves it.
				asteroidRef.SetKeepTrajectory(false);
                /* show visual effect when the player focus the asteroid at the ship's reach */
                foreach (Transform child in target)
                {
                    if (child.transform.name == "Asteroid_FX")
                        child.gameObject.SetActive(true);
                }
			}
        }

    }

    public void StartDummyLaser(Transform target)
    {
        // Ignored while a real target is locked; only Laser1 is turned on.
        if (!isFiring)
        {
            dummyPosition = target.position;
            this.target = null;
            Laser1.enabled = true;
            isDummyFiring = target != null;
        }
    }
	
	public void OnStoppedTracking() {
		/* if the player loses the focus of the asteroid, the laser
		 *beam will turn off */
		if(!isOnReach)
			Invoke("StopLaser", FailedToReachAsteroidLaserTime);
	}
	
	public void StopLaser() {
		/* removes the visual effects on the asteroid close to the ship */ 
		if(target != null) {
			// Searches every object with the effect tag rather than only the target's children, so
			// all asteroid effects in the scene are turned off.
			GameObject[] FXAsteroidsGO = GameObject.FindGameObjectsWithTag(TagManager.TAG_ASTEROID_FX);
			foreach(GameObject go in FXAsteroidsGO) {
                if(go.transform.name == "Asteroid_FX")
					go.SetActive(false);
			}
		}
		
		shipRef.IsLaserActive = false;
        isFiring = false;
        isDummyFiring = false;
        isOnReach = false;
		target = null;
		asteroidRef = null;
		Laser1.enabled = false;
		Laser2.enabled = false;
	}
	
	public Transform GetObjectLocked() {
		// Ship compares trigger contacts with this value to decide what to collect.
		return target;
	}
}
