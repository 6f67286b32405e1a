/*
 * Recolours the background sprite and text between a normal and a pressed style as the button is
 * pressed and released; with ExecuteInEditMode, Start also applies the normal style in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIButtonColor : UIButton
{
	private CustomStyle currentStyle;

	public SpriteRenderer BGRender;
	public TextMesh TextRender;
	public CustomStyle NormalStateStyle;
	public CustomStyle PressedStateStyle;
	
	protected override void Start ()
	{
		base.Start ();
		currentStyle = NormalStateStyle;
		ApplyStyle ();
	}
	
	public override void SetState (UIButtonState state)
	{
		base.SetState (state);
		
		if (state == UIButtonState.Pressed) {
			currentStyle = PressedStateStyle;
		} else if (state == UIButtonState.Normal) {
			currentStyle = NormalStateStyle;
		}
		ApplyStyle ();
	}
	
	protected override void Instance_OnTouchDown (GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
	{
		if (sender == ownGameObject) {
			SetState (UIButtonState.Pressed);
		}
		base.Instance_OnTouchDown (sender, touchPoint, isTouchOver, touchId);
	}
	
	protected override void Instance_OnTouchUp (GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
	{	
		// A finger lifted over nothing arrives with a null sender, so the match on touchId still
		// resets the button; this check must run before base clears touchId to -1.
		if (sender == ownGameObject || (sender == null && this.touchId == touchId)) {
			SetState (UIButtonState.Normal);
			
		}
		base.Instance_OnTouchUp (sender, touchPoint, isTouchOver, touchId);
	}
	
	private void ApplyStyle ()
	{

		// Either renderer may be unassigned and is then skipped.
		if(BGRender){
				BGRender.color = currentStyle.BGColor;
		}
		
		if(TextRender){
			TextRender.color =currentStyle.TextColor;
		}
	}
	
	#region CustomStyleSubClass
	[System.Serializable]
	public class CustomStyle
	{
		public Color BGColor = Color.black;
		public Color TextColor = Color.white;
	}
	#endregion
	
}
