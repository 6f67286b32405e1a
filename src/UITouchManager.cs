/*
 * Hit-tests each touch every frame against colliders in Layers, then raises down, hold and up
 * events carrying the object under the finger. The object hit when a finger touched down is kept
 * per finger, so hold and up events can report whether the finger is still over it. The first
 * instance becomes the shared Instance; with KeepAliveInSceneLoad it also survives scene loads,
 * and later copies destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void UITouchManagerEvent(GameObject sender, Vector3 touchPoint, bool isTouchOver, int touchId = 0);

/// <summary>
/// Simple touch manager to be used with the UIButton class
/// </summary>
public class UITouchManager : MonoBehaviour
{
	private static UITouchManager _instance;

	public Camera CameraRaycast;
	public LayerMask Layers;
	public bool IsEnabled = true;	
	public bool KeepAliveInSceneLoad = true;

	/// <summary>
	/// The object hit at touch begin for each fingerId, possibly null; removed after the up event.
	/// </summary>
	Dictionary<int, GameObject> _touchSenders = new Dictionary<int, GameObject> ();
	
	public event UITouchManagerEvent OnTouchDown;
	public event UITouchManagerEvent OnTouch;
	public event UITouchManagerEvent OnTouchUp;
	
	public static UITouchManager Instance {
		get {
			if (_instance == null)
				_instance = FindObjectOfType (typeof(UITouchManager)) as UITouchManager;
			return _instance;
		}
	}
	
	void Awake ()
	{

		if (KeepAliveInSceneLoad) {
			// A second manager, such as one in a reloaded scene, destroys itself and leaves the
			// first in place.
			if (_instance != null && _instance != this) {
				Destroy (this.gameObject);
				return;
			} 
			DontDestroyOnLoad (this.gameObject);
		}

		if (_instance == null)
			_instance = this;

	}

	void Start ()
	{

		if (CameraRaycast == null) {
			CameraRaycast = Camera.main;
		}
	}
	
	void Update ()
	{
		// No events are sent while disabled or while time is paused at timeScale 0.
		if (!IsEnabled || Time.timeScale == 0)
			return;	

		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++) {
				Touch t = Input.GetTouch (i);
				GameObject touchSender = Raycast (CameraRaycast.ScreenToWorldPoint (t.position));
				
				if (t.phase == TouchPhase.Began) {
					_touchSenders [t.fingerId] = touchSender;
					if (OnTouchDown != null)
						OnTouchDown (touchSender, CameraRaycast.ScreenToWorldPoint (t.position), true, t.fingerId);
				} else if (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) {
					if (OnTouch != null)
						OnTouch (touchSender, CameraRaycast.ScreenToWorldPoint (t.position),
						        (_touchSenders.ContainsKey (t.fingerId) && _touchSenders [t.fingerId] == touchSender), t.fingerId);
				} else {
					// This branch handles both the Ended and Canceled phases.
					if (OnTouchUp != null)
						OnTouchUp (touchSender, CameraRaycast.ScreenToWorldPoint (t.position),
						          (_touchSenders.ContainsKey (t.fingerId) && _touchSenders [t.fingerId] == touchSender), t.fingerId);
					_touchSenders.Remove (t.fingerId);
				}
			}
		}
	}

	void OnLevelWasLoaded (int level)
	{
		IsEnabled = true;
	}
	
	private GameObject Raycast (Vector3 position)
	{
		// Returns the object of one collider at the point, or null when no collider in Layers is
		// there.
		Collider2D col = Physics2D.OverlapPoint (position, Layers.value);
		return col == null ? null : col.gameObject;
	}
}
