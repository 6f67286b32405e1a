/*
 * Plays a flipbook of meshes by swapping the MeshFilter's shared mesh while IsPlaying is true.
 * Start shows the first mesh and fixes the frame interval; Update adds up time and, once an
 * interval has passed, advances one frame and applies the AnimationType wrap rule.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshAnimator : MonoBehaviour
{
    public WrapMode AnimationType = WrapMode.Loop;
    public float FPS = 30f;

    public Mesh[] Meshs;

    [SerializeField]
    private bool _isPlaying;
    public bool IsPlaying
    {
        get { return _isPlaying; }
        set { _isPlaying = value; }
    }
    
    private MeshFilter _meshFilter;

    private float _timer;
    private float _timerChangeFrame;
    private int _currentFrame;
    private int _frameStep = 1;

    void Start ()
    {
        _meshFilter = GetComponent<MeshFilter>();
        _meshFilter.sharedMesh = Meshs[_currentFrame];
        // FPS is read only here, so later changes do not alter the rate; 30 gives about 0.033 s
        // per frame, and 0 gives an infinite interval, so no frame ever advances.
        _timerChangeFrame = 1f / FPS;
    }
	
	void Update ()
    {
        if (_isPlaying == false)
            return;
        _timer += Time.deltaTime;
        if (_timer >= _timerChangeFrame)
        {
            // Once, ClampForever and Default stop after a single step, so the second mesh is shown
            // and playback ends; PingPong turns back at either end.
            _currentFrame += _frameStep;
            switch (AnimationType)
            {
                case WrapMode.Default:
                case WrapMode.Once:
                case WrapMode.ClampForever:
                    _isPlaying = false;
                    break;
                case WrapMode.Loop:
                    if (_currentFrame > Meshs.Length - 1)
                        _currentFrame = 0;
                    break;
                case WrapMode.PingPong:
                    if (_currentFrame > Meshs.Length - 1 || _currentFrame < 0)
                    {
                        _frameStep = -_frameStep;
                        // With four meshes going up, frame 4 overshoots, the step becomes -1 and
                        // the frame becomes 4 - 2 = 2; going down, -1 becomes 1, so an end frame
                        // is not shown twice.
                        _currentFrame = Mathf.Clamp(_currentFrame + 2 * _frameStep, 0, Meshs.Length - 1);
                    }
                    break;
            }
            _timer = 0;
            _meshFilter.sharedMesh = Meshs[_currentFrame];            
        }
    }
}
