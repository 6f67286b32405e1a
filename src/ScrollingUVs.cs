/*
 * Scrolls a material's texture offset by uvAnimationRate per second; the default (1,0) moves it
 * one unit along u each second.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
    private Vector2 uvOffset = Vector2.zero;
    public Vector2 uvAnimationRate = new Vector2( 1.0f, 0.0f );
    public string textureName = "_MainTex";
    public int materialIndex;

    void LateUpdate()
    {
        // The offset keeps growing while the renderer is hidden, so scrolling resumes further
        // along.
        uvOffset += ( uvAnimationRate * Time.deltaTime );
        if(renderer.enabled)
        {
            renderer.materials[materialIndex].SetTextureOffset( textureName, uvOffset );
        }
    }
}
