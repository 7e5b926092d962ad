using UnityEngine;

// Token: 0x020000E2 RID: 226
public class Helicopter : MonoBehaviour
{
	// Token: 0x17000119 RID: 281
	// (get) Token: 0x06000654 RID: 1620 RVA: 0x0126C07C File Offset: 0x0126C07C
	public Transform _pJumpToPoint
	{
		get
		{
			return _jumpToPoint;
		}
	}

	// Token: 0x1700011A RID: 282
	// (get) Token: 0x06000655 RID: 1621 RVA: 0x0126C084 File Offset: 0x0126C084
	public Transform _pVisual
	{
		get
		{
			return _visual;
		}
	}

	// Token: 0x06000656 RID: 1622 RVA: 0x0126C08C File Offset: 0x0126C08C
	private void Update()
	{
		_dust.position = new Vector3(_visual.position.x, GlobalDefines.GROUND_LEVEL, _visual.position.z);
		_dust.gameObject.SetActive(_visual.position.y - GlobalDefines.GROUND_LEVEL < DUST_HEIGHT);
	}

	// Token: 0x06000657 RID: 1623 RVA: 0x0126C194 File Offset: 0x0126C194
	public void AnimateIn()
	{
		Animate("AnimateIn");
	}

	// Token: 0x06000658 RID: 1624 RVA: 0x0126C23C File Offset: 0x0126C23C
	public void AnimateInShort()
	{
		Animate("AnimateInShort");
	}

	// Token: 0x06000659 RID: 1625 RVA: 0x0126C2E4 File Offset: 0x0126C2E4
	public void AnimateOut()
	{
		Animate("AnimateOut");
	}

	// Token: 0x0600065A RID: 1626 RVA: 0x0126C38C File Offset: 0x0126C38C
	public void Reset(bool active = false)
	{
		_visual.localPosition = Vector3.zero;
		_visual.localRotation = Quaternion.identity;
		gameObject.SetActive(active);
	}

	// Token: 0x0600065B RID: 1627 RVA: 0x0126C460 File Offset: 0x0126C460
	public bool IsVisible()
	{
		return _visual.gameObject.activeInHierarchy;
	}

	// Token: 0x04000516 RID: 1302
	/// <summary> Shows the helicopter and starts the animator's trigger, with the rotor sound. </summary>
	private void Animate(string trigger)
	{
		gameObject.SetActive(true);
		_animator.SetTrigger(trigger);
		AudioHelper.PlaySfxFollowTarget(GlobalDefines.AUDIO_SFX_HELICOPTER, _visual);
	}

	private const string DEBUG_LOG_PREFIX = "[Helicopter] ";

	/// <summary> The rotor dust shows while the helicopter is lower than this above the ground. </summary>
	private const float DUST_HEIGHT = 15f;

	// Token: 0x04000517 RID: 1303
	[SerializeField]
	private Animator _animator;

	// Token: 0x04000518 RID: 1304
	[SerializeField]
	private Transform _visual;

	// Token: 0x04000519 RID: 1305
	[SerializeField]
	private Transform _dust;

	// Token: 0x0400051A RID: 1306
	[SerializeField]
	private Transform _jumpToPoint;
}
