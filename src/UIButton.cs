/*
 * Turns UITouchManager touches into per-button events. In Start a button subscribes to the
 * manager's singleton, then re-raises touch down, hold and up as OnClick, OnPressed and
 * OnReleased, but only when the touched object is its own GameObject. Subclasses override the
 * virtual handlers and SetState to add visuals.
 */
using UnityEngine;
using UnityEngine.Events;

public enum UIButtonState { Normal, Pressed }

public class UIButton : MonoBehaviour
{

	protected GameObject ownGameObject;
	protected Transform ownTransform;
	
	[SerializeField]
	protected UIButtonState state = UIButtonState.Normal;
	
	public int SortingOrder = 0;
	public string SortingLayer = "Default";
	/// <summary>
	/// Set to the finger of every touch-down, whether on this button or not, and reset to -1 by
	/// every touch-up; UIButtonColor compares it on release.
	/// </summary>
	protected int touchId = -1;
	
	public event System.Action<UIButton,Vector3,bool,int> OnClick;
	public event System.Action<UIButton,Vector3,bool,int> OnPressed;
	public event System.Action<UIButton,Vector3,bool,int> OnReleased;
	
	public GameObject OwnGameObject {
		get { 
			return ownGameObject; 
		}
	}
	
	public Transform OwnTransform {
		get { 
			return ownTransform; 
		}
	}
	
	protected virtual void Awake ()
	{
		ownGameObject = gameObject;
		ownTransform = transform;
	}
	
	protected virtual void Start ()
	{
		// Sorting is pushed once, in Start, to the active renderers on this object and its
		// children.
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderer in renderers) {
			renderer.sortingOrder = this.SortingOrder;
			renderer.sortingLayerName = SortingLayer;
		}
		// Without a manager in the scene, the button never receives touches.
		if (UITouchManager.Instance == null)
			return;
		
		UITouchManager.Instance.OnTouchDown += Instance_OnTouchDown;
		UITouchManager.Instance.OnTouch += Instance_OnTouch;
		UITouchManager.Instance.OnTouchUp += Instance_OnTouchUp;
	}
	
	protected virtual void OnDestroy ()
	{
		if (UITouchManager.Instance == null)
			return;
		
		UITouchManager.Instance.OnTouchDown -= Instance_OnTouchDown;
		UITouchManager.Instance.OnTouch -= Instance_OnTouch;
		UITouchManager.Instance.OnTouchUp -= Instance_OnTouchUp;
	}
	
	public virtual void SetState (UIButtonState state)
	{
		this.state = state;
	}
	
	protected virtual void Instance_OnTouchDown (GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
	{
		this.touchId = touchId;
		// OnClick fires on touch down, not on release.
		if (sender == ownGameObject && OnClick != null) {
			OnClick (this, touchPoint, isTouchOver, touchId);
			
		}
	}
	
	protected virtual void Instance_OnTouch (GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
	{
		if (sender == ownGameObject && OnPressed != null) {
			OnPressed (this, touchPoint, isTouchOver, touchId);
		}
	}
	
	protected virtual void Instance_OnTouchUp (GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0)
	{
		this.touchId = -1;
		if (sender == ownGameObject && OnReleased != null) {
			OnReleased (this, touchPoint, isTouchOver, touchId);
		}
	}
}
