/*
 * On each enable, shows a random sprite from the array; the exclusive maximum of Range keeps the
 * index valid.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour {

    public Sprite[] sprites;

    private void OnEnable() {
        int index = Random.Range(0, sprites.Length);
        transform.GetComponent<SpriteRenderer>().sprite = sprites[index];
    }
}
