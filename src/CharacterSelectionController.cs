using UnityEngine;

public class CharacterSelectionController : MonoBehaviour
{
	// Product id of the balloon chosen to buy; RestorePurchasesManager.TryPurchase buys it.
	public static string selectedIAP;

	public void SelectIAP(string productId)
	{
		selectedIAP = productId;
	}
}
