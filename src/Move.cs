/*
 * Each physics step passes its transform and the SetSpeed value, which is zero until set, to
 * FrogsPhysics.Move.
 */
using UnityEngine;

public class Move : MonoBehaviour {

    private float speed;

    private void FixedUpdate() {
        FrogsPhysics.Instance.Move(this.transform, speed);
    }

    public void SetSpeed(float _speed) {
        speed = _speed;
    }
}
