/*
 * Pooled UI slot that shows one resource icon at its native size with a numeric amount; Setup sets
 * both, and Refresh updates only the number.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class ResourceSlot : MonoBehaviour, PrefabPool.IPoolCallbacks
{
    private const string DEBUG_LOG_PREFIX = "[ResourceSlot] ";

    [SerializeField] Image _img;
    [SerializeField] TMP_Text _amountText;
    private RectTransform _rect;
    /// <summary>
    /// Reads the RectTransform cached in OnInstantiated, so the pool must have instantiated this
    /// slot first.
    /// </summary>
    public Vector3 _pPosition => _rect.position;

    public void Setup(Sprite icon, int amount)
    {
        _img.sprite = icon;
        _img.SetNativeSize();
        Refresh(amount);
    }

    public void Refresh(int amount)
    {
        _amountText.text = $"{amount}";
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
    }
}
