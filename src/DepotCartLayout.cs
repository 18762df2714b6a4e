/*
 * Rebuilds the depot cart panel from the pending purchases and sales held by the injected
 * CubeSaleController. Two hidden template widgets, one for a cart row and one for a totals line,
 * are cloned by the factory for each entry and stacked downward from the row template's position.
 * UpdateCartLayout clears earlier clones and hands BuildCartLayout to
 * DepotData.RunWhenCatalogLoaded. BuildCartLayout then lays out soft-currency buy rows, sell rows
 * and one shared soft total, followed by hard-currency rows and their total. The same pass grows
 * the scrolling panel when the list is tall and enables the buy button only when the cart has
 * rows.
 */
using UnityEngine;
using Svelto.Factories;
using Svelto.IoC;

public sealed class DepotCartLayout : MonoBehaviour 
{
    [Inject] internal CubeSaleController Depot { private get; set; }
    [Inject] internal ICubeCatalog Catalog { private get; set; }
    [Inject] internal IGameObjectFactory Factory { private get; set; }
    [Inject] internal ICubeDepotData DepotData { private get; set; }

    /// <summary>
    /// Template widgets stay hidden in the panel. Clones are built from them, and
    /// DestroyInstantiated leaves these two in place.
    /// </summary>
    public GameObject cartWidget;
    public GameObject totalsWidget;
    public UIButton buyButton;
    public Transform panel;
    /// <summary>
    /// height plus spacing is the vertical pitch between items, and totalTopBorder is added to that
    /// pitch only for totals lines.
    /// </summary>
    public float height;
    public float spacing;
    public float totalTopBorder;

    /// <summary>
    /// Local position of the row template, captured in Start before any clone exists; every row and
    /// total is offset from it.
    /// </summary>
    Vector3 baseLocation;
    UISliderPanelMover panelMover;
    private void Start () 
    {
        this.baseLocation = this.cartWidget.transform.localPosition;
        // The templates are hidden so that only clones show, so each clone comes out inactive and
        // is switched on explicitly after it is built.
        this.cartWidget.SetActive(false);
        this.totalsWidget.SetActive(false);
        this.panelMover = this.panel.GetComponent<UISliderPanelMover>();

        this.UpdateCartLayout();
    }

    /// <summary>
    /// Clears the current clones at once, but new ones appear only when DepotData invokes the
    /// assigned callback.
    /// </summary>
    public void UpdateCartLayout()
    {
        this.DestroyInstantiated();

        // This is an assignment, not a call, so the layout is built whenever DepotData runs the
        // callback.
        this.DepotData.RunWhenCatalogLoaded = this.BuildCartLayout;
    }

    void DestroyInstantiated()
    {
        foreach(Transform child in this.panel.transform)
        {
            // Every other child is a clone from an earlier build. Unity defers Destroy to the end
            // of the frame, so removing children while walking the transform does not skip any.
            if(child.gameObject != this.cartWidget && child.gameObject != this.totalsWidget)
            {
                GameObject.Destroy(child.gameObject);
            }
        }
    }
	
    /// <summary>
    /// Fills one cloned row, with quantity and unit price chosen by currencyType. SellSC uses the
    /// sale's FirstId and the controller's sell price. SC uses the purchase's FirstId and the depot
    /// soft price, and HC uses the purchase's SecondId and the depot hard price. Example: buying 3
    /// at 25 shows 3 and 75, while selling 3 at 10 shows -3 and +30.
    /// </summary>
    private void BuildCartRow(Vector3 baseLocation, CubeTypeID carrierType, CurrencyType currencyType)
    {
        CubeTypeData data = this.Catalog.CubeTypeDataOf(carrierType);
        
        GameObject widget = this.Factory.Build(this.cartWidget);
        widget.transform.parent = this.panel.transform;
        widget.transform.localScale = Vector3.one;
        widget.transform.localPosition = baseLocation;
        widget.name = data.name;
        // The clone comes from the hidden template, so it starts inactive.
        widget.SetActive(true);

        UIAddToCartButton button = widget.GetComponentInChildren<UIAddToCartButton>();
        button.currencyType = currencyType;

        CartCubeWidget cartWidget = widget.GetComponent<CartCubeWidget>();
        if(cartWidget != null)
        {
            cartWidget.type = carrierType;
            cartWidget.currencyType = currencyType;
            cartWidget.cubeName.text = data.name;
            cartWidget.cubeSprite.spriteName = data.spriteName;

            // These stay zero when the cart has no entry for this type, so such a row shows 0 and
            // 0.
            uint value = 0;
            uint quantity = 0;
            uint total = 0;
            if(currencyType == CurrencyType.SellSC)
            {
                if(Depot.HasSale(carrierType))
                {
                    quantity = Depot.GetSale(carrierType).FirstId;
                    value = Depot.GetSellPrice(carrierType);

                    cartWidget.cubeTotal.color = cartWidget.sellTextColor;
                    cartWidget.currencyTotal.color = cartWidget.sellTextColor;
                }
            }
            else
            {
                if(Depot.HasPurchase(carrierType))
                {
                    if(currencyType == CurrencyType.SC)
                    {
                        quantity = Depot.GetPurchase(carrierType).FirstId;
                        value = this.DepotData.GetDepotData(carrierType).softCurrency;

                        cartWidget.currencyTotal.color = cartWidget.scTextColor;
                    }
                    else if(currencyType == CurrencyType.HC)
                    {
                        quantity = Depot.GetPurchase(carrierType).SecondId;
                        value = this.DepotData.GetDepotData(carrierType).hardCurrency;

                        cartWidget.currencyTotal.color = cartWidget.hcTextColor;
                    }
                }
            }
            
            total = value * quantity;
            
            cartWidget.cubeTotal.text = quantity.ToString();
            cartWidget.currencyTotal.text = total.ToString();

            // Sale rows are signed to show cubes leaving and currency coming in.
            if(currencyType == CurrencyType.SellSC)
            {
                cartWidget.cubeTotal.text = "-" + cartWidget.cubeTotal.text;
                cartWidget.currencyTotal.text = "+" + cartWidget.currencyTotal.text;
            }
            
            if(currencyType == CurrencyType.SC || currencyType == CurrencyType.SellSC)
            {
                cartWidget.currencySprite.spriteName = "I_reward_soft_norm";
            }
            else if(currencyType == CurrencyType.HC)
            {
                cartWidget.currencySprite.spriteName = "I_reward_hard_norm";
            }
        }
    }

    /// <summary>
    /// Builds one totals line. SC shows purchase soft balance minus sale total, SellSC shows sale
    /// total minus purchase soft balance with a leading plus, and HC shows the hard balance alone.
    /// BuildCartLayout picks SC or SellSC by comparing those same two amounts, so the subtraction
    /// taken starts from the larger one. Example: buying 120 and selling 45 gives 75, while buying
    /// 30 and selling 100 gives +70.
    /// </summary>
    private void BuildCartTotals(Vector3 baseLocation, CurrencyType currencyType, bool buyTypeLayout)
    {
        GameObject totalObject = this.Factory.Build(this.totalsWidget);
        totalObject.transform.parent = this.panel.transform;
        totalObject.transform.localScale = Vector3.one;
        totalObject.transform.localPosition = baseLocation;

        if(currencyType == CurrencyType.SC)
        {
            totalObject.name = "Gold Cart Total";
        }
        else if(currencyType == CurrencyType.HC)
        {
            totalObject.name = "Jewels Cart Total";
        }
        else if(currencyType == CurrencyType.SellSC)
        {
            totalObject.name = "Sell Cart Total";
        }

        totalObject.SetActive(true);

        CartTotalWidget totalsWidget = totalObject.GetComponent<CartTotalWidget>();
        if(totalsWidget != null)
        {
            uint totalDisplay = 0;
            if(currencyType == CurrencyType.SC)
            {
                totalDisplay = this.Depot.GetPurchaseBalance().softCurrency - this.Depot.GetSaleTotal();

                totalsWidget.totalLabel.color = totalsWidget.scTextColor;
                totalsWidget.titleLabel.color = totalsWidget.scTextColor;

                // The soft totals also write the controller's PrimaryColor as the buy or sell
                // colour; the HC total leaves it unchanged.
                this.Depot.PrimaryColor = totalsWidget.scTextColor;
            }
            else if (currencyType == CurrencyType.HC)
            {
                totalDisplay = this.Depot.GetPurchaseBalance().hardCurrency;
                    
                totalsWidget.totalLabel.color = totalsWidget.hcTextColor;
                totalsWidget.titleLabel.color = totalsWidget.hcTextColor;
            }
            else if (currencyType == CurrencyType.SellSC)
            {
                totalDisplay = this.Depot.GetSaleTotal() - this.Depot.GetPurchaseBalance().softCurrency;

                totalsWidget.totalLabel.color = totalsWidget.sellTextColor;
                totalsWidget.titleLabel.color = totalsWidget.sellTextColor;
                
                this.Depot.PrimaryColor = totalsWidget.sellTextColor;
            }

            totalsWidget.totalLabel.text = totalDisplay.ToString();
            if(currencyType == CurrencyType.SellSC)
            {
                totalsWidget.totalLabel.text = "+" + totalsWidget.totalLabel.text;
            }

            if(currencyType == CurrencyType.SC || currencyType == CurrencyType.SellSC)
            {
                totalsWidget.currencySprite.spriteName = "I_reward_soft_norm";

                // buyTypeLayout only chooses SecondaryColor, while label colours follow
                // currencyType.
                if(buyTypeLayout)
                {
                    this.Depot.SecondaryColor = totalsWidget.scTextColor;
                }
                else
                {
                    this.Depot.SecondaryColor = totalsWidget.sellTextColor;
                }
            }
            else if(currencyType == CurrencyType.HC)
            {
                totalsWidget.currencySprite.spriteName = "I_reward_hard_norm";
            }
        }
    }

    /// <summary>
    /// rowCount starts at 0 and drops by one for each row or total, and each item sits rowCount
    /// times (height + spacing) from the base, so the list grows downward. Example: with height 40
    /// and spacing 10, three rows sit at 0, -50 and -100, and a total after them sits at -150 +
    /// totalTopBorder.
    /// </summary>
    private void BuildCartLayout()
    {
        Vector3 baseLocation;

        int rowCount = 0;
        int buyRows = 0;
        int jewelRows = 0;
        int sellRows = 0;

        baseLocation = Vector3.zero;

        //Buy Region here
        foreach(CubeTypeID id in this.Depot.GetBoughtCubeTypes())
        {
            NetworkIdPair ctBuy = this.Depot.GetPurchase(id);
            // Only the soft-currency count makes a row here, because SecondId is laid out later in
            // the hard-currency region.
            if(ctBuy.FirstId > 0)
            {
                baseLocation = this.baseLocation;
                baseLocation += new Vector3(0f, (rowCount) * (this.height + this.spacing), 0);

                this.BuildCartRow(baseLocation, id, CurrencyType.SC);

                buyRows++;
                rowCount--;
            }
        }

        //Sell Region here
        foreach(CubeTypeID id in this.Depot.GetSoldCubeTypes())
        {
            NetworkIdPair ctSell = this.Depot.GetSale(id);
            if(ctSell.FirstId > 0)
            {
                baseLocation = this.baseLocation;
                baseLocation += new Vector3(0f, (rowCount) * (this.height + this.spacing), 0);

                this.BuildCartRow(baseLocation, id, CurrencyType.SellSC);

                sellRows++;
                rowCount--;
            }
        }

        // One shared soft total covers buy and sell rows, and it is placed only when at least one
        // of them exists.
        if(sellRows > 0 || buyRows > 0)
        {
            //build total
            baseLocation = this.baseLocation;
            baseLocation += new Vector3(0f, (rowCount) * (this.height + this.spacing) + this.totalTopBorder, 0);

            bool buyType = false;
            // This compares pending totals, a separate test from the one below, and only decides
            // SecondaryColor.
            if(this.Depot.GetPendingTotal(CurrencyType.SC) >= this.Depot.GetPendingTotal(CurrencyType.SellSC))
            {
                buyType = true;
            }
            
            // The larger of purchase soft balance and sale total decides whether the net is shown
            // as a spend or a gain; a tie shows as a spend of 0.
            if(this.Depot.GetPurchaseBalance().softCurrency >= this.Depot.GetSaleTotal())
            {
                this.BuildCartTotals(baseLocation, CurrencyType.SC, buyType);
            }
            else
            {
                this.BuildCartTotals(baseLocation, CurrencyType.SellSC, buyType);
            }

            rowCount--;
        }
        
        //Jewel Region
        foreach(CubeTypeID id in this.Depot.GetBoughtCubeTypes())
        {
            // A second walk over the bought types reads the hard-currency count, so these rows sit
            // below the soft total.
            NetworkIdPair ctJewel = this.Depot.GetPurchase(id);
            if(ctJewel.SecondId > 0)
            {
                baseLocation = this.baseLocation;
                baseLocation += new Vector3(0f, (rowCount) * (this.height + this.spacing), 0);

                this.BuildCartRow(baseLocation, id, CurrencyType.HC);

                jewelRows++;
                rowCount--;
            }
        }
        
        if(jewelRows > 0)
        {
            //build total
            baseLocation = this.baseLocation;
            baseLocation += new Vector3(0f, (rowCount) * (this.height + this.spacing) + this.totalTopBorder, 0);
            // The true passed here has no effect, because BuildCartTotals reads buyTypeLayout only
            // for soft currencies.
            this.BuildCartTotals(baseLocation, CurrencyType.HC, true);

            rowCount--;
        }

        // The height is raised only past 600; shorter lists keep the existing panelSize.y.
        // Example: 13 items at a pitch of 50 give 650.
        if(Mathf.Abs(rowCount) * (this.height+this.spacing) > 600)
        {
            this.panelMover.panelSize.y = Mathf.Abs(rowCount) * (this.height+this.spacing);
        }

        //disable buy button
        if(buyRows == 0 && jewelRows == 0 && sellRows == 0)
        {
            // With no rows of any kind there is nothing to confirm.
            this.buyButton.isEnabled = false;
        }
        else
        {
            this.buyButton.isEnabled = true;
        }
	}
}
