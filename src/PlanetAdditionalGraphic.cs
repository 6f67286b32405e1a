/*
 * On each enable, looks up a scale for the planet's current sprite name and applies it to every
 * child, and gives the child named Atmo a random atmosphere sprite.
 */
using System;
using UnityEngine;

public class PlanetAdditionalGraphic : MonoBehaviour
{
    public Sprite[] atmoSprites;

    [Serializable]
    public class GraphicBounds
    {
        public string planetSprite;
        public Vector2 spriteBounds;
    }
    public GraphicBounds[] graphicsBounds;

    Vector2 bounds;

	void OnEnable ()
	{
	    foreach (var graphicBounds in graphicsBounds)
	    {
	        if (graphicBounds.planetSprite.Equals(transform.GetComponent<SpriteRenderer>().sprite.name))
	        {
                // The last matching entry wins; with no match, bounds keeps its earlier value,
                // which is (0,0) on the first enable and flattens the children.
                bounds = graphicBounds.spriteBounds;
	        }
	    }
	    int randomGraphicIndex = UnityEngine.Random.Range(0, atmoSprites.Length);
        foreach (Transform child in transform)
        {
            if (child.transform.name == "Atmo")
                child.transform.GetComponent<SpriteRenderer>().sprite = atmoSprites[randomGraphicIndex];

            child.transform.localScale = new Vector3(bounds.x, bounds.y, 1f);
        }
    }
}
