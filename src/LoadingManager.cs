using UnityEngine;

public class LoadingManager : MonoBehaviour {
	public float percentageLoaded = 0.0f;

	// Use this for initialization
	void Start () {
	}
}
