/*
 * Frame-rate independent movement helpers, shared through a singleton that creates its own
 * GameObject on first use. Every method scales by Time.deltaTime.
 */
using UnityEngine;

public class FrogsPhysics : MonoBehaviour {
	static FrogsPhysics instance = null;
	public static FrogsPhysics Instance {
		get {
			if (instance == null) {
				instance = new GameObject("-FrogsPhysics").AddComponent<FrogsPhysics>();
			}
			return instance;
		}
	}

	float orbitDegrees = 10.0f;

	public void Move(Transform own, float speed) {
		own.position += Vector3.down * speed * Time.deltaTime;
	}

	public void MoveToDirection(Transform own, Vector3 dir, float speed) {
		own.position += dir * speed * Time.deltaTime;
	}

	/// <summary>
	/// When own and target coincide, the normalized vector is zero, so nothing moves.
	/// </summary>
	public void MoveTo(Transform own, Transform target, float speed) {
		own.position += (target.position - own.position).normalized * speed * Time.deltaTime;
	}

	public void Orbit(Transform own, Transform target) {
		own.RotateAround(target.position, Vector3.forward, orbitDegrees * Time.deltaTime);
	}
	
	public void Orbit(Transform own, Transform target, float orbitDistance, float orbitSpeed, float fixPositionSpeed) {
		own.RotateAround(target.position, Vector3.forward, orbitSpeed * Time.deltaTime);

		// After rotating, the position is eased toward the point at orbitDistance along the
		// current radius, so drift off that ring is corrected gradually rather than snapped.
		Vector3 newPosition = (own.position -  target.position).normalized * orbitDistance + target.position;
		own.position = Vector3.Lerp(own.position, newPosition, fixPositionSpeed * Time.deltaTime);

		Vector3 directionVector = own.position-target.position;
		float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;
		// Adding 90 degrees turns the transform so its local up axis points at the target.
		own.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);
	}
}
