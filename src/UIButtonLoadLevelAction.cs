/*
 * Loads the scene named LevelName when the chosen event of a button fires while the touch is still
 * over it.
 */
using UnityEngine;

public enum UIButtonEvents { OnClick, OnPressed, OnReleased }

public class UIButtonLoadLevelAction : MonoBehaviour
{

	[SerializeField]
	private UIButton button;
	
	public string LevelName ="Menu";
	public UIButtonEvents EventExecuteAction = UIButtonEvents.OnReleased;
	
	// Use this for initialization
	void Start ()
	{
		// Falls back to a UIButton on the same GameObject when none is assigned.
		if (button == null) {
			button = GetComponent<UIButton> ();
		}
		
		button.OnClick += button_OnClick;
		button.OnPressed += button_OnPressed;
		button.OnReleased += button_OnReleased;
	}
	
	private void button_OnReleased (UIButton sender, Vector3 touchPoint, bool isTouchOver, int touchId)
	{
		// isTouchOver is true only if the finger is over the object it first touched, so sliding
		// off before release cancels the load.
		if (EventExecuteAction == UIButtonEvents.OnReleased && sender == button && isTouchOver) {
			Application.LoadLevel (LevelName);
		}
	}
	
	private void button_OnPressed (UIButton sender, Vector3 touchPoint, bool isTouchOver, int touchId)
	{
		if (EventExecuteAction == UIButtonEvents.OnPressed && sender == button && isTouchOver) {
			Application.LoadLevel (LevelName);
		}
	}
	
	private void button_OnClick (UIButton sender, Vector3 touchPoint, bool isTouchOver, int touchId)
	{
		if (EventExecuteAction == UIButtonEvents.OnClick && sender == button && isTouchOver) {
			Application.LoadLevel (LevelName);
		}
	}
}
