using UnityEngine;
using Soomla.Store;

/// <summary>
/// This is a very simple example of how to interact with the Soomla Store 
/// from your game.
/// </summary>
public class StoreController : MonoBehaviour
{
    public void Buy(string itemId)
    {
        StoreInventory.BuyItem(itemId);
        
    }
}
