using Soomla.Store;

/// <summary>
/// RemoteStorageAsset holds the store's item ids; their balances are kept by VirtualCurrencyStorage.
/// </summary>
public static class RemoteStorageAsset
{
    public const string COIN_CURRENCY = "currency_coin";
    public const string SpecialGift = "special_gift";
    public const string Level = "level";
    public const string Experience = "experience";
    public const string TotalPlayTime = "total_play_time";
    public const string TotalGold = "total_gold";

    public const string SpeedCurrency0 = "speed_currency_0";
    public const string SpeedCurrency1 = "speed_currency_1";
    public const string SpeedCurrency2 = "speed_currency_2";
    public const string AccCurrency0 = "acc_currency_0";
    public const string AccCurrency1 = "acc_currency_1";
    public const string AccCurrency2 = "acc_currency_2";
    public const string BrakeCurrency0 = "brake_currency_0";
    public const string BrakeCurrency1 = "brake_currency_1";
    public const string BrakeCurrency2 = "brake_currency_2";

    /// <summary>
    /// SetCoin(int) adds the gold of a run to the coin balance.
    /// </summary>
    public static void SetCoin(int amount)
    {
        VirtualCurrencyStorage.Add(COIN_CURRENCY, amount);
    }
}
