// Stand-in for the Soomla store plug-in: balances by item id, kept in PlayerPrefs as the plug-in keeps
// them on the phone. StoreInventory.BuyItem stands in for the billing service: it answers unpaid.
using UnityEngine;

namespace Soomla.Store
{
    public static class VirtualCurrencyStorage
    {
        const string KeyPrefix = "soomla.balance.";

        public static int GetBalance(string itemId) { return PlayerPrefs.GetInt(KeyPrefix + itemId); }

        public static int SetBalance(string itemId, int balance)
        {
            PlayerPrefs.SetInt(KeyPrefix + itemId, balance);
            return balance;
        }

        public static int Add(string itemId, int amount) { return SetBalance(itemId, GetBalance(itemId) + amount); }
    }

    public static class StoreInventory
    {
        // No billing service here: every purchase is unpaid, and nothing is bought.
        public static void BuyItem(string itemId)
        {
            // Unknown ids are only logged here; Soomla throws VirtualItemNotFoundException for
            // them.
            Debug.Log("Store: the purchase of " + itemId + " was not paid; nothing was bought");
        }
    }
}
