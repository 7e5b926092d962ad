using UnityEngine;

// Token: 0x020000E4 RID: 228
public class HelperAssigner : MonoBehaviour
{
	// Token: 0x1700011F RID: 287
	// (get) Token: 0x06000678 RID: 1656 RVA: 0x0126D5B4 File Offset: 0x0126D5B4
	public BehaviourBase.EBehaviour _pHelperBehaviour
	{
		get
		{
			return default(BehaviourBase.EBehaviour);
		}
	}

	// Token: 0x06000679 RID: 1657 RVA: 0x0126D5BC File Offset: 0x0126D5BC
	private void Awake()
	{
	}

	// Token: 0x0600067A RID: 1658 RVA: 0x0126D8B4 File Offset: 0x0126D8B4
	private void LateUpdate()
	{
	}

	// Token: 0x0600067B RID: 1659 RVA: 0x0126DB5C File Offset: 0x0126DB5C
	private void OnDestroy()
	{
	}

	// Token: 0x0600067C RID: 1660 RVA: 0x0126DC18 File Offset: 0x0126DC18
	private void OnTriggerStay(Collider other)
	{
	}

	// Token: 0x0600067D RID: 1661 RVA: 0x0126DF88 File Offset: 0x0126DF88
	private void OnTriggerExit(Collider other)
	{
	}

	// Token: 0x0600067E RID: 1662 RVA: 0x0126D954 File Offset: 0x0126D954
	public void AssignHelper()
	{
	}

	// Token: 0x0600067F RID: 1663 RVA: 0x0126E1E0 File Offset: 0x0126E1E0
	private void OnScreenOverlayAssignHelperExit()
	{
	}

	// Token: 0x06000680 RID: 1664 RVA: 0x0126E130 File Offset: 0x0126E130
	private void Save()
	{
	}

	// Token: 0x06000681 RID: 1665 RVA: 0x0126E310 File Offset: 0x0126E310
	private void OnGameStateChanged(GameManager.EGameState state)
	{
	}

	// Token: 0x0400052A RID: 1322
	private const string DEBUG_LOG_PREFIX = "[HelperAssigner] ";

	// Token: 0x0400052B RID: 1323
	[SerializeField]
	private BehaviourBase.EBehaviour _helperBehaviour;

	// Token: 0x0400052C RID: 1324
	[SerializeField]
	private ParticleSystem _assignPfx;

	// Token: 0x0400052D RID: 1325
	private Tile _tile;

	// Token: 0x0400052E RID: 1326
	private CharacterBase _asignedHelper;

	// Token: 0x0400052F RID: 1327
	private bool _hasHelperAssigned;

	// Token: 0x04000530 RID: 1328
	private float _triggerCooldown;

	// Token: 0x04000531 RID: 1329
	public bool _AutoAssign;
}
