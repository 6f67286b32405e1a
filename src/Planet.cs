/*
 * Shows a random planet sprite at a random depth between 0 and 1, picks a random drift speed and
 * passes it to FrogsPhysics each physics step. Enabling subscribes to difficulty changes, which
 * pick the speed again; disabling unsubscribes and restores the default scale, which undoes
 * InvertXAxis.
 */
using UnityEngine;

public class Planet : MonoBehaviour 
{
    public Sprite[] planetSprites;
	
	public Vector3 defaultScale = new Vector3(0.7f, 0.7f, 0.7f);
	
    private float speed;
    public float speedFactor = 0.2f;
    public int speedVariation = 5;
    public float speedVariationFactor = 0.05f;
    
	private void OnEnable() {
		GameplayManager.OnDifficultyChanged += HandleOnDifficultyChanged;
        InitRandomPlanet();
		SetUpProperties();
	}
	
	private void OnDisable() {
		GameplayManager.OnDifficultyChanged -= HandleOnDifficultyChanged;
		ResetProperties();
	}

    private void InitRandomPlanet()
    {
        int randomPlanetIndex = Random.Range(0, planetSprites.Length);
        GetComponent<SpriteRenderer>().sprite = planetSprites[randomPlanetIndex];
        transform.position = new Vector3(transform.position.x, transform.position.y, Random.value);
    }
    private void SetUpProperties() {
        CalculateSpeed();

        // A zero direction makes this an overlap test at the current position, which also finds
        // this planet; another overlapping planet's speed is copied so the two drift together.
        foreach (RaycastHit2D hit in Physics2D.BoxCastAll(transform.position, collider2D.bounds.size, 0, Vector3.zero))
        {
            Planet planet = hit.transform.GetComponent<Planet>();
            if(planet != null && planet != this)
                speed = planet.GetSpeed();
        }
    }
	
	public void ResetProperties() {
		transform.localScale = defaultScale;
	}

    private void FixedUpdate() {
        FrogsPhysics.Instance.Move(this.transform, speed);
    }

	private void HandleOnDifficultyChanged() {
		CalculateSpeed();
	}

    private void CalculateSpeed()
    {
        int randomFactor = Random.Range(0, speedVariation);
        // Random.Range with ints excludes the maximum, so with the defaults randomFactor is 0 to 4
        // and speed runs from 0.2 to 0.4 in 0.05 steps; a factor of 3 gives 0.35.
        speed = speedFactor + (randomFactor * speedVariationFactor);
    }

    public void InvertXAxis()
    {
        // Uses the absolute x, so repeated calls keep the planet mirrored rather than flipping it
        // back.
        transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
    }

    public float GetSpeed()
    {
        return speed;
    }
}
