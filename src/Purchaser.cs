// Stand-in for the billing service that the ads read: nothing is bought, so every product answers
// unpaid until the host (a test) grants it, as a completed purchase or one restored from the store.
using System;
using System.Collections.Generic;

public class Purchaser
{
	private const string LOG_TAG = "[Purchaser] ";

	public static Purchaser _pInstance { get; private set; } = new Purchaser();

	/// <summary>
	/// On while a purchase is being made.
	/// </summary>
	public static BooleanStateRequests purchaseStateRequests = new BooleanStateRequests();

	public static event Action<string> _OnPurchaseComplete;
	public static event Action<string> _OnPurchaseRestored;

	private readonly HashSet<string> _receivedProductIDs = new HashSet<string>();

	public bool IsProductReceived(string productID)
	{
		return _receivedProductIDs.Contains(productID);
	}

	/// <summary>
	/// The host's side: the store answers that the product is paid for.
	/// </summary>
	public void GrantProduct(string productID, bool isRestored = false)
	{
		_receivedProductIDs.Add(productID);
		if (isRestored)
			_OnPurchaseRestored?.Invoke(productID);
		else
			_OnPurchaseComplete?.Invoke(productID);
	}
}
