/*
 * Moves a drifting, often pooled object across the play area. Each enable rolls its mineral and
 * energy yield and its speed, then picks a straight heading from the side of the view it sits on.
 * Update moves it every frame through FrogsPhysics. After SetKeepTrajectory(false), Update rerolls
 * the heading once from the current position. Outside the editor, an object tagged as the ad sign
 * goes back to the pool when no rewarded video is ready.
 */
using UnityEngine;
using ChartboostSDK;

public class Asteroid : MonoBehaviour {
	Transform ownTransform;

	int minerals;
	int energy;

	public int MinMinerals = 20;
	public int MaxMinerals = 40;

	public int MinEnergy = 5;
	public int MaxEnergy = 35;
	
	public int Minerals {
		get {
			return minerals;
		}
	}
	
	public int Energy {
		get {
			return energy;
		}
	}

	float speed = 0.6f;
	float maxTopSpeed;

	int spawnPoint;
	bool keepTrajectory = true;
	Vector3 direction = Vector3.zero;

	public Vector3 DefaultScale = new Vector3(0.7f, 0.7f, 0.7f);
	
	public float Speed {
		get {
			return speed;
		}
		set {
			speed = value;

			// The setter clamps speed to 0..maxTopSpeed. maxTopSpeed is the speed rolled in
			// OnEnable, so Update's increment only regains speed that was lowered through this
			// setter.
			if (speed < 0f) {
				speed = 0f;
			} else if (speed > maxTopSpeed) {
				speed = maxTopSpeed;
			}
		}
	}

	public float MinSpeed = 0.6f;
	public float MaxSpeed = 5.0f;

	public Vector3 Direction {
		get {
			return direction;
		}
	}

	void Start() {
		transform.localScale = DefaultScale;
		ownTransform = transform;
	}

	void OnEnable() {
		keepTrajectory = true;

		if (CompareTag(TagManager.TAG_AD_SIGN)) {
			if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
				if (!Application.isEditor) {
					PoolManager.Instance.Add(tag, gameObject);
				}
				if (GameplayManager.Instance.GetDidFailToCacheVideoAds()) {
					Chartboost.cacheRewardedVideo (CBLocation.Default);
				}
			}
		}

		if (!transform.CompareTag(TagManager.TAG_AD_SIGN)) {
			GameplayManager gameplayManagerRef = GameObject.FindWithTag("GameplayManager").GetComponent<GameplayManager>();
			// The radius follows GameplayManager's difficulty radius, which is 0 until the first
			// difficulty step, hence the floor of 1.
			GetComponent<CircleCollider2D>().radius = Mathf.Max(gameplayManagerRef.GetRadius(), 1);
		}

		// Integer Random.Range excludes the upper bound, so with defaults minerals fall in 20..39
		// and energy in 5..34.
		minerals = Random.Range(MinMinerals, MaxMinerals);
		energy = Random.Range(MinEnergy, MaxEnergy);

		// With MinSpeed 0.6 and MaxSpeed 5 the roll gives 0.6..1.1. GameplayManager raises both
		// fields at each difficulty step.
		speed = maxTopSpeed = MinSpeed + (Random.Range(0f, MaxSpeed) / 10.0f);

		SetRandomTrajectory();
	}

	void SetRandomTrajectory() {
		// Beside the view (the side spawn regions) the trajectory is horizontal, else vertical.
		bool isBesideView = Mathf.Abs(transform.position.x) > Camera.main.orthographicSize * Screen.width / Screen.height;
		if (transform.position.y >= 0 && !isBesideView) {
			spawnPoint = 0;
		} else if (transform.position.y < 0 && !isBesideView) {
			spawnPoint = 1;
		} else if (transform.position.x >= 0) {
			spawnPoint = 2;
		} else if (transform.position.x < 0) {
			spawnPoint = 3;
		}

		// Each case heads away from its edge: top spawns move down, bottom up, right leftward and
		// left rightward, each with a random sideways part.
		switch(spawnPoint) {
		case 0: //monta
			direction.x = Random.Range(-0.75f, 0.75f);
			direction.y = Random.Range(-0.5f, -1.0f);
			break;
		case 1: //fundo
			direction.x = Random.Range(-0.75f, 0.75f);
			direction.y = Random.Range(0.5f, 1.0f);
			break;
		case 2: //direita
			direction.x = Random.Range(-0.5f, -1.0f);
			direction.y = Random.Range(-0.75f, 0.75f);
			break;
		case 3: //esquerda
			direction.x = Random.Range(0.5f, 1.0f);
			direction.y = Random.Range(-0.75f, 0.75f);
			break;
		}
	}

	// Update is called once per frame
	void Update () {
		FrogsPhysics.Instance.MoveToDirection(ownTransform, direction, speed);

		Speed += Time.deltaTime;
		
		if (!keepTrajectory) {
			SetRandomTrajectory();
			keepTrajectory = true;
		}
	}
	
	public void SetKeepTrajectory(bool arg) {
		keepTrajectory = arg;
		
	}
}
