// Stand-in for the app-store billing plug-in. It answers unpaid: no item is owned, no purchase
// goes through, a restore brings nothing and no price is known. Only a test's own call to
// SetPaid or SetPrice changes that.
using System;
using System.Collections.Generic;

public class Billing
{
    static readonly Billing instance = new Billing();

    readonly HashSet<string> paid = new HashSet<string>();
    readonly Dictionary<string, string> prices = new Dictionary<string, string>();

    public static Billing Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Raised with the item's ID when its purchase or restore went through.
    /// </summary>
    public event Action<string> onItemPurchased;

    /// <summary>
    /// Raised with the item's ID and its localized price when the store sends one.
    /// </summary>
    public event Action<string, string> onPriceReceived;

    public bool isPurchased(string itemId)
    {
        return paid.Contains(itemId);
    }

    public string getPrice(string itemId)
    {
        string price;
        return prices.TryGetValue(itemId, out price) ? price : null;
    }

    public void purchase(string itemId)
    {
        Console.WriteLine("Billing: purchase " + itemId + (paid.Contains(itemId) ? " went through" : " was not paid"));
        if (paid.Contains(itemId) && onItemPurchased != null)
        {
            onItemPurchased(itemId);
        }
    }

    public void restoreItems()
    {
        Console.WriteLine("Billing: restore " + paid.Count + " items");
        foreach (var itemId in new List<string>(paid))
        {
            if (onItemPurchased != null)
            {
                onItemPurchased(itemId);
            }
        }
    }

    /// <summary>
    /// For tests only: the account owns the item, or no longer does.
    /// </summary>
    public void SetPaid(string itemId, bool isPaid)
    {
        if (isPaid)
        {
            paid.Add(itemId);
        }
        else
        {
            paid.Remove(itemId);
        }
    }

    /// <summary>
    /// For tests only: the store sends this price for the item.
    /// </summary>
    public void SetPrice(string itemId, string price)
    {
        prices[itemId] = price;
        if (onPriceReceived != null)
        {
            onPriceReceived(itemId, price);
        }
    }
}
