// Stand-in for 2D Toolkit (tk2d), the sprite renderer of the game's UI. It draws nothing: a sprite
// keeps its sprite name, colour and clip rectangle so that the host can show them.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName;
	public Color color = Color.white;

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}
