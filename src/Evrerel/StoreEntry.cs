using System;

namespace Evrerel
{
    /// <summary>
    /// An in-app item as the store reports it: whether it is bought, and its price once the store
    /// has sent one.
    /// </summary>
    public class StoreEntry
    {
        public enum ItemState
        {
            None,
            Purchased
        }

        public readonly string inappID;

        public StoreEntry(string inappID)
        {
            this.inappID = inappID;
            Billing.Instance.onItemPurchased += id =>
            {
                if (id == inappID && State != ItemState.Purchased)
                {
                    State = ItemState.Purchased;
                    if (StateChanged != null)
                    {
                        StateChanged(this);
                    }
                }
            };
            Billing.Instance.onPriceReceived += (id, price) =>
            {
                if (id == inappID)
                {
                    SellPrice = price;
                    if (SellPriceChanged != null)
                    {
                        SellPriceChanged(this);
                    }
                }
            };
        }

        public event Action<StoreEntry> StateChanged;

        public event Action<StoreEntry> SellPriceChanged;

        public ItemState State { get; private set; }

        public string SellPrice { get; private set; }

        public bool SellPriceAvailable
        {
            get { return !string.IsNullOrEmpty(SellPrice); }
        }

        /// <summary>
        /// Reads what the store knows now, without raising the events.
        /// </summary>
        public void LoadState()
        {
            State = Billing.Instance.isPurchased(inappID) ? ItemState.Purchased : ItemState.None;
            SellPrice = Billing.Instance.getPrice(inappID);
        }

        /// <summary>
        /// Buys the item when it is not bought yet.
        /// </summary>
        public void PerformBasicAction()
        {
            if (State == ItemState.None)
            {
                Billing.Instance.purchase(inappID);
            }
        }
    }
}
