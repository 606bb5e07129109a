/*
 * Runs the panel that offers the full-version purchases. It has a navigation bar with back and
 * restore buttons, the nag list, and two purchase buttons, each bound to a store entry through the
 * nested Unlock helper. Awake wires the bar, and Start finds the PanelManager, lays out and binds
 * both entries. OnDestroy's Unbind calls therefore rely on Start having run. When an entry leaves
 * its None state, Unlock queues OnPurchaseComplete on the Dispatcher, which shows a
 * congratulations alert. The alert's callback sets a flag that Update polls, and the screen closes
 * once that alert is no longer open.
 */
using System;
using Evrerel.Interface;
using Evrerel.Sky;

using UnityEngine;

namespace Evrerel.StarWalk
{
    public class NagScreen : Panel
    {
        private PanelManager _panelManager;

        public NagList list;
        public ClippingPanel listClippingPanel;

        public Control buttons;

        public NavigationBar navigationBar;

        private Unlock unlock1;
        private Unlock unlock2;

        private NagProvider provider;

        /// <summary>
        /// Set by the alert callback; Update closes the screen only when this is true and the OK
        /// alert has closed.
        /// </summary>
        private bool needCloseAfterAlert = false;

        public override void Awake()
        {
            base.Awake();

            // This local hides the navigationBar field, which OnLayout uses for sizing.
            var navigationBar = this.GetChild<NavigationBar>("NavigationBar");
            navigationBar.ForceInit();
            var backButton = navigationBar.GetChild<Button>("BackButton");
            // The bar's back button uses the same close path as the hardware back key.
            backButton.OnButtonClick = _ => CloseNagScreen();

            var title = navigationBar.GetChild<SpriteText>("Title");
            title.Text = Localization.Localize("UNLOCK_FULL_VERSION");

            var restoreButton = navigationBar.GetChild<Button>("RestoreButton");
            restoreButton.OnButtonClick = _ => RestorePurchases();
            var restoreTextNormal = restoreButton.GetChild<SpriteText>("RestoreTextNormal");
            var restoreTextPressed = restoreButton.GetChild<SpriteText>("RestoreTextPressed");
            // The button swaps between the normal and pressed label transforms, and both labels
            // get the same size and localized text.
            restoreButton.SetButtonStates(restoreTextNormal.transform, restoreTextPressed.transform);
            restoreTextNormal.SetExpectedWidthAndHeight(64, 64);
            restoreTextNormal.Text = Localization.Localize("Restore", "store");
            restoreTextPressed.SetExpectedWidthAndHeight(64, 64);
            restoreTextPressed.Text = Localization.Localize("Restore", "store");
        }

        // Use this for initialization
        private void Start()
        {
            _panelManager = GameObject.Find("PanelManager").GetComponent<PanelManager>();

            this.Layout(this.parent);

            provider = SkyCore.interfaceScript.nagProvider;

            // The child paths put the two purchase buttons in the part2 and part3 columns of the
            // Buttons control.
            unlock1 = new Unlock(this.GetChild<TextButton>("Buttons/part2/Button1"),
                                 StoreProvider.Instance.GetStoreEntryByInAppID("SWStore.Unlock"),
                                 OnPurchaseComplete);

            unlock2 = new Unlock(this.GetChild<TextButton>("Buttons/part3/Button2"),
                                 StoreProvider.Instance.GetStoreEntryByInAppID("SWStore.UnlockAndSkypack"),
                                 OnPurchaseComplete);
        }

        // Update is called once per frame
        private void Update()
        {
            // Polled each frame instead of closing inside the alert callback, so the screen closes
            // only after the alert panel is gone.
            if (needCloseAfterAlert && !_panelManager.IsOpen(PanelType.AlertOk))
            {
                CloseNagScreen();
            }
        }

        public override void OnLayout()
        {
            // The list height is the shorter screen side in design units minus the bar and button
            // heights; for example, a 640-pixel side at pixel scale 2 with a 44 bar and 100 for
            // the buttons gives 320 - 144 = 176.
            var listHeight = Mathf.Min(Screen.width, Screen.height) / Utils.PixelScale() 
                      - navigationBar.DesignSize.y - buttons.DesignSize.y;

            // The list plus buttons is centred vertically, but its top offset never falls below
            // the bar height; a panel height of 480 with the numbers above gives (480 - 276) / 2 =
            // 102.
            var indent = Mathf.Max(navigationBar.DesignSize.y, (this.size.y - (listHeight + buttons.DesignSize.y)) /2);
            list.DesignSize = new Vector2(0, listHeight);
            listClippingPanel.DesignSize = list.DesignSize;

            list.BorderMax = new Vector2(0, indent);
            listClippingPanel.BorderMax = list.BorderMax;

            // The buttons start right after the list because their top border is the list height
            // plus the list's own offset; their x border is kept.
            buttons.BorderMax = new Vector2(buttons.BorderMax.x, listHeight + list.BorderMax.y);

            // Base layout runs last so it sees the sizes and borders set above.
            base.OnLayout();
        }

        private void CloseNagScreen()
        {
            // Cleared first so Update does not close the screen again on a later frame.
            needCloseAfterAlert = false;
            Audio.PlayClick();
            _panelManager.Close(PanelType.NagScreen);
            Sky.InfoState.infoFade = 1;
        }

        private void OnPurchaseComplete()
        {
            _panelManager.ShowAlertOk(
                Localization.Localize("NAG_SCREEN_CONGRATS_TITLE"),
                Localization.Localize("NAG_SCREEN_CONGRATS_TEXT"),
                _ => {
                    // Only sets the flag; the actual close waits for Update.
                    needCloseAfterAlert = true;
                });

            FlurryAgent.Instance.logEvent ("Unlocked from nagscreen");
        }

        private void RestorePurchases() {
            Audio.PlayClick();
            
            Billing.Instance.restoreItems();
        }

        public override void DidOpen()
        {
            base.DidOpen();

            // The back-key subscription lasts only while the panel is open, and DidClose removes
            // the same handler.
            HardwareInputManager.BackPressed += CloseNagScreen;
        }

        public override void DidClose()
        {
            HardwareInputManager.BackPressed -= CloseNagScreen;

            base.DidClose();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            // Detaches store event handlers so the destroyed panel stops receiving price and state
            // updates.
            unlock1.Unbind();
            unlock2.Unbind();
        }

        /// <summary>
        /// Binds one purchase button to one store entry. The label shows the sell price or a
        /// localized Buy, and a click starts the entry's basic action. The first state change away
        /// from None reports completion once.
        /// </summary>
        private class Unlock
        {

            public TextButton Button { get; private set; }
            public StoreEntry Entry { get; private set; }

            private Action OnPurchaseComplete;

            public Unlock(TextButton button, StoreEntry se, Action OnPurchaseComplete)
            {
                Button = button;
                this.OnPurchaseComplete = OnPurchaseComplete;
                Bind(se);

                // The click handler uses the entry captured from the constructor, not the Entry
                // property.
                Button.OnButtonClick = _ => {
                    se.PerformBasicAction();
                    FlurryAgent.Instance.logEvent("Nag Unlock Click", 
                                                  new System.Collections.Generic.Dictionary<string, string>{{"ItemId", se.inappID}});
                };
            }

            public void Bind(StoreEntry entry)
            {
                Entry = entry;
                // State is loaded before subscribing, and the price label is set right away so the
                // button has text before any event fires.
                Entry.LoadState();

                SellPriceChanged(entry);

                Entry.StateChanged += StateChanged;
                Entry.SellPriceChanged += SellPriceChanged;
            }

            public void Unbind()
            {
                if (Entry != null)
                {
                    Entry.StateChanged -= StateChanged;
                    Entry.SellPriceChanged -= SellPriceChanged;
                }

                // Unbind can be called more than once, because Entry is null-checked and then
                // cleared.
                Entry = null;
            }

            private void StateChanged(StoreEntry entry)
            {
                if (entry.State != StoreEntry.ItemState.None)
                {
                    if (OnPurchaseComplete != null)
                    {
                        // Completion is queued on the Dispatcher, and the callback is then nulled,
                        // so later state changes neither show another alert nor log again.
                        Dispatcher.Add(OnPurchaseComplete);
                        FlurryAgent.Instance.logEvent(
                            "Nag Unlock Complete", 
                            new System.Collections.Generic.Dictionary<string, string>{{"ItemId", entry.inappID}});
                        OnPurchaseComplete = null;
                    }
                }
            }

            private void SellPriceChanged(StoreEntry entry)
            {
                // Falls back to a localized Buy label while no sell price is available.
                if (entry.SellPriceAvailable)
                {
                    Button.Text = entry.SellPrice;
                }
                else
                {
                    Button.Text = Localization.Localize("Buy");
                }
            }
        }
    }
}
