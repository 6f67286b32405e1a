/*
 * Copies the sprite's texture into its renderer's material on wake, when a SpriteRenderer is
 * present.
 */
using UnityEngine;

public class AndroidSpriteFix : MonoBehaviour {
	void Awake () {
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr != null) {
			sr.material.mainTexture = sr.sprite.texture;
		}
	}
}
