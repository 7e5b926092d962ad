using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

public class UIFromToMover : MonoBehaviour, PrefabPool.IPoolCallbacks
{
    private const string DEBUG_LOG_PREFIX = "[UIFromToMover] ";
    private const float MOVE_TO_OBJ_TIME = 0.5f;

    [SerializeField] Image _image;
    [SerializeField] ParticleSystem _pfx;
    private RectTransform _rect;
    private Sequence _sequence;
    private float _rightAmount;
    private WaitForSeconds _moveDelay;

    private void Awake()
    {
        // Default to 200 pixels to the right
        _rightAmount = 200;
    }

    /// <summary>
    /// Two phases: a per-frame nudge up and to the right, then a tween to destination.
    /// </summary>
    public void Begin(ScreenLayerEffects.EMoverType type, Vector3 origin, Vector3 destination, float speed, float delay, float initialUpVelocity, float initialUpDuration, System.Action onComplete = null)
    {
        IEnumerator Delay()
        {
            float upTime = Time.time;
            // This is added every frame and is not scaled by deltaTime, so a velocity of 2 over 30
            // frames moves the rect by (60, 60, 0).
            Vector3 upDirection = (Vector3.up + Vector3.right) * initialUpVelocity;

            while (Time.time - upTime < initialUpDuration)
            {
                _rect.position += upDirection;
                yield return null;
            }

            // Give it a moment to actually stick in the slot
            // Move at `speed` to destination
            _sequence?.Kill();
            _sequence = DOTween.Sequence();
            _sequence
                .OnComplete(() => onComplete?.Invoke())
                .SetSpeedBased()
                .AppendInterval(delay)
                .Append(_rect.DOMove(destination, Vector3.Distance(_rect.position, destination) / speed))
                .Play();
        }

        StartCoroutine(Delay());
    }

    /// <summary>
    /// Moves the icon to the target's position; the task completes when it gets there. The
    /// requester is the object that sent the icon.
    /// </summary>
    public Task MoveToObj(Transform target, MonoBehaviour requester)
    {
        var arrived = new TaskCompletionSource<bool>();
        _sequence?.Kill();
        _sequence = DOTween.Sequence();
        _sequence
            .OnComplete(() => arrived.TrySetResult(true))
            .Append(transform.DOMove(target.position, MOVE_TO_OBJ_TIME))
            .Play();
        return arrived.Task;
    }

    public void SetImage(Sprite sprite)
    {
        _image.sprite = sprite;
        _image.SetNativeSize();
    }

    public void OnInstantiated(PrefabPool pool)
    {
        _rect = GetComponent<RectTransform>();
    }

    public void OnAllocatedFromPool()
    {
    }

    public void OnReturnToPool()
    {
        // Kill all and existing tweens and fx on this gameobject
        _sequence?.Kill();

        if(_pfx != null)
        {
            _pfx.Stop();
            _pfx.Clear(true);
        }
    }
}
