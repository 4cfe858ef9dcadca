/*
 * Listens to HyperStoreManager's static success event while this object lives, starts purchases
 * for the product chosen on the character selection screen, and records a completed product by its
 * store index as a PlayerPrefs flag.
 */
using HyperStore;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class RestorePurchasesManager : MonoBehaviour 
{
    void Awake()
    {
        HyperStoreManager.successCall += OnPurchaseSucesfull;
        HyperStoreManager.successCall += OnPurchaseFailed;
    }

    void OnDestroy()
    {
        // Removing the handlers stops the static event from calling into this object after it is
        // destroyed.
        HyperStoreManager.successCall -= OnPurchaseSucesfull;
        HyperStoreManager.successCall -= OnPurchaseFailed;
    }

    public void TryPurchase()
    {
        HyperStoreManager.instance.BuyProductID(CharacterSelectionController.selectedIAP);
    }

    void OnPurchaseSucesfull(Product product)
    {
        int index = HyperStoreManager.instance.GetIndexWithID(product);

        // Index 0 and 1 each set their own key to 1; any other index writes nothing.
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("999SUPER COIN", 1);
                break; 
            case 1:
                PlayerPrefs.SetInt("996GOLDEN GIFTY", 1);
                break;
        }
    }
    
    void OnPurchaseFailed(Product product)
    {
        
    }
}
