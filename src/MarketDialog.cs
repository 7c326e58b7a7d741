/*
 * Confirmation dialog for shop purchases. Confirm either passes a store item's code to Core, or
 * pays for an in-game item from the user's coins and raises its level. When coins fall short it
 * switches to a no-coins message and remembers that, so the next show or hide refreshes the coin
 * display through MarketManager.setMoney. Outside the Market scene, Confirm defers to the current
 * manager.
 */
using UnityEngine;

public class MarketDialog : AbstractDialog {

    public UILabel message;
    public UISprite image;
    public GameObject confirm, cancel;
    public GameObject ok;
    /// <summary>
    /// Set after the insufficient-coins message and consumed by the next setActive call.
    /// </summary>
    bool vuoiComprareAltreMonete = false;
    public bool isClickedConfirm = false;
    
    public override void setActive(bool isTrue)
    {
        this.gameObject.SetActive(isTrue);
        // This runs when showing as well as when hiding. Cancel clears the flag first, so
        // cancelling skips the refresh.
        if (vuoiComprareAltreMonete)
            (Core.Instance.manager as MarketManager).setMoney();
        vuoiComprareAltreMonete = false;
    }
    public void setOkMessage(string text)
    {
        cancel.SetActive(false);
        confirm.SetActive(false);
        ok.SetActive(true);

        message.text = text;

        setActive(true);
    }

    public void setMessage(string title, string body, string image ,Vector2 pos)
    {
        this.image.spriteName = image;
        this.image.width = (int)pos.x;
        this.image.height = (int)pos.y;
        this.image.gameObject.SetActive(true);

        setMessage(title, body);
    }

    public override void setMessage(string title, string body)
    {
        ok.SetActive(false);
        message.text = body;
        confirm.SetActive(true);
        cancel.SetActive(true);

        setActive(true);
        
    }

    public override void Close()
    {
        ok.SetActive(false);
        confirm.SetActive(false);
        cancel.SetActive(false);
        setActive(false);

    }
    public override void Confirm()
    {
        if (Application.loadedLevelName.Equals("Market"))
        {
            if (!isClickedConfirm)
            {
                // Blocks a second confirmation while one is being handled; it is reset once the
                // handling ends.
                isClickedConfirm = true;
                if (vuoiComprareAltreMonete)
                {
                    setActive(false);
                }

                else
                {
                    MarketItem item = (Core.Instance.manager as MarketManager).item;

                    if (item.fromStore)
                        Core.Instance.purchaseFromStore(item.marketCode);
                        
                    
                    else
                    {
                        // Example: currentLevel 0 with price "100" and 250 coins leaves 150 coins
                        // and level 1. int.Parse throws if the price text is not an integer.
                        if (Core.Instance.utente.money >= int.Parse(item.levelPrices[item.currentLevel]))
                        {
                            Core.Instance.utente.money -= int.Parse(item.levelPrices[item.currentLevel]);
                            item.currentLevel++;
                            (Core.Instance.manager as MarketManager).itemPurchased(item);

                            setActive(false);
                        }
                        else
                        {
                            // This shows the dialog before the flag is set, so this setActive does
                            // not refresh coins. MakePixelPerfect then replaces the given size
                            // with the sprite's own.
                            setMessage("", Localization.Get("No_coins"), "tazza_monete_market", new Vector2(560, 310));
                            this.image.MakePixelPerfect();
                            vuoiComprareAltreMonete = true;

                        }
                    }
                }
                isClickedConfirm = false;
            }
        }
        else
        {
            Core.Instance.manager.compraBoostInGameplay();
        }
    }
    public override void Cancel()
    {
        vuoiComprareAltreMonete = false;
        setActive(false);
    }

}
