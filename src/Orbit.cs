/*
 * Turns its object around the target's position about the world z axis at ten degrees per second.
 */
using UnityEngine;

public class Orbit : MonoBehaviour {

    public Transform target;
    private float degrees = 10f;

    private void FixedUpdate() {
        transform.RotateAround(target.position, Vector3.forward, degrees * Time.deltaTime);
    }
}
