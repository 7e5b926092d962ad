using UnityEngine;

// Token: 0x020000E7 RID: 231
public class Indicator : MonoBehaviour
{
	// Token: 0x0600069D RID: 1693 RVA: 0x012792E0 File Offset: 0x012792E0
	private void Update()
	{
	}

	// Token: 0x04000540 RID: 1344
	private const string DEBUG_LOG_PREFIX = "[Indicator] ";

	// Token: 0x04000541 RID: 1345
	[SerializeField]
	private RectTransform _root;

	// Token: 0x04000542 RID: 1346
	[SerializeField]
	private RectTransform _mark;
}
