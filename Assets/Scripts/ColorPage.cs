/*
 * Previews and buys paint colours for the bike shown in the garage. InitColor reads the swatch
 * tints into the static cols table, and InitPaintMaterals collects the materials of the bike's
 * "paint" renderers. A swatch click tints them without saving, while the purchase button saves the
 * colour, either for free if the bike owns it or for upgradeprice cash. ResetPaintMaterials
 * restores the saved colour when the page hides or the arrows switch bikes, unless a purchase
 * press has just set comfirmColored. Update rebuilds all of this whenever the selected bike index
 * changes.
 */
using UnityEngine;
using galmetra.SDK;
using wh.Utility;
using jalriNor.Cs;
using System.Collections.Generic;

public class ColorPage : TTUIPage
{
    class ColorSelectInfo
    {
        public int index;
        public UIButton btn;
        public Color col;
        public UISprite selected;
    }

    /// <summary>
    /// Built in swatch order, so each entry's index equals its position in the list.
    /// </summary>
    List<ColorSelectInfo> selectColors = new List<ColorSelectInfo>();
    UIButton rightBtn;
    UIButton leftBtn;
    Transform colorTsf;
    /// <summary>
    /// A placeholder until InitColor or a swatch click assigns a real swatch.
    /// </summary>
    ColorSelectInfo selectColor = new ColorSelectInfo();
    UIButton colorBuyBtn;

    UISprite colorBuyIconSp;
    UILabel colorBuyText;

    CommonTopPage commonTopPage;
	CommonDownPage commonDownPage;

	/// <summary>
	/// Set by the purchase button. It makes the next ResetPaintMaterials skip the revert once, then
	/// it is cleared, as it is by the next swatch click.
	/// </summary>
	bool comfirmColored;

    /// <summary>
    /// -1 never matches a bike index, so the first Update after Active always rebuilds materials
    /// and buttons.
    /// </summary>
    int curMotoIndex = -1;

    /// <summary>
    /// Static and indexed by colour number; InitColor must fill it before any MotoPaintMaterialInfo
    /// is made, because the constructor reads it.
    /// </summary>
    static Color[] cols;
    static List<MotoPaintMaterialInfo> paintMatInfo = new List<MotoPaintMaterialInfo>();

    class MotoPaintMaterialInfo
    {
        public Material mat;
        public Color srcCol;

        /// <summary>
        /// Paints the bike's saved colour straight away; Reset paints the colour saved at that time.
        /// </summary>
        public MotoPaintMaterialInfo(Material _mat)
        {
            mat = _mat;
            srcCol = cols[TUSingleton<MotorParse>.Singleton.curMotor.color.Get()];
            Modify(srcCol);
        }

        public void Modify(Color _col)
        {
            mat.SetColor("_MainTint", _col);
        }

        /// <summary>
        /// Reads the saved colour at call time, so after a purchase it restores the newly saved
        /// colour.
        /// </summary>
        public void Reset()
        {
            mat.SetColor("_MainTint", cols[TUSingleton<MotorParse>.Singleton.curMotor.color.Get()]);
        }
    }
    public ColorPage()
        : base(UIType.Normal, UIMode.HideOther, UILife.UnGlobal, UILayer.LAYER1)
    {
        prefabName = "UI/colorpanel";
    }

    public override void Awake()
    {
        base.Awake();

        InitColor();
        InitArrrow();

    }

    public override void Active()
    {
        base.Active();

        TUSingleton<GarageControllor>.Singleton.ChangeMotoCenter(true, true);

        curMotoIndex = -1;
        commonTopPage = GetPageInstance<CommonTopPage>();
        if(commonTopPage != null)
        {
            commonTopPage.HideSetBackMoreGameBtn(true);
            commonTopPage.FreshPageName("COLOR");
            commonTopPage.FreshMoney();
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Leaving the page drops any preview that was not bought.
        ResetPaintMaterials();
    }

    public override void Update()
    {
        base.Update();

        if (curMotoIndex != TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex)
        {
            // The bike changed, so the previous bike's materials, highlight and price no longer
            // apply.
            InitPaintMaterals(TUSingleton<GarageControllor>.Singleton.curMotor);
            FreshSelectedColor();
            FreshColor();
            commonDownPage = TUSingleton<UICommon>.Singleton.ShowCommonDownPage();
            commonDownPage.FreshTip(2);
            curMotoIndex = TUGlobalSingleton<GameGlobalData>.Singleton.userMotoIndex;
        }
    }

    void InitArrrow()
    {
        rightBtn = MonoUtility.AddButton(transformCached.FindChild("color_features/color_arrow_right").gameObject);
        leftBtn = MonoUtility.AddButton(transformCached.FindChild("color_features/color_arrow_left").gameObject);

        EventDelegate.Set(rightBtn.onClick, () =>
        {
            // The preview is reverted before switching, since the material list still belongs to
            // the outgoing bike.
            ResetPaintMaterials();
            TUSingleton<UICommon>.Singleton.MotoArrowChange(false, true);
        });

        EventDelegate.Set(leftBtn.onClick, () =>
        {
            ResetPaintMaterials();
            TUSingleton<UICommon>.Singleton.MotoArrowChange(false, false);
        });
    }

    void FreshSelectedColor()
    {
        if (selectColor != null)
        {
            selectColor.selected.enabled = false;
        }

        // Highlights the swatch matching the saved colour; if none matches, the previous selection
        // is highlighted again.
        for (int i = 0; i < selectColors.Count; i++)
        {
            if (selectColors[i].index == TUSingleton<MotorParse>.Singleton.curMotor.color.Get())
            {
                selectColor = selectColors[i];
            }
        }

        selectColors[selectColor.index].selected.enabled = true;
    }

    void InitColor()
    {
        colorTsf = transformCached.FindChild(string.Format("color_features/color_color/color_colors"));

        cols = new Color[colorTsf.childCount];

        selectColors.Clear();

        for (int i = 0; i < colorTsf.childCount; i++)
        {
            ColorSelectInfo csi = new ColorSelectInfo();
            csi.btn = MonoUtility.AddButton(colorTsf.FindChild(string.Format("color_{0}", i)).gameObject);

            // Each swatch's colour is its sprite tint, so recolouring a swatch in the prefab
            // changes the paint it applies.
            csi.col = csi.btn.GetComponent<UISprite>().color;

            cols[i] = csi.col;

            csi.selected = csi.btn.transform.FindChild("color_selected").GetComponent<UISprite>();

            csi.selected.enabled = false;

            csi.index = i;

            // A swatch click only previews. Clearing comfirmColored lets a later Hide or arrow
            // press revert it.
            EventDelegate.Set(csi.btn.onClick, () =>
            {
                selectColor.selected.enabled = false;
                csi.selected.enabled = true;

                selectColor = csi;
                comfirmColored = false;

                FreshColor();

                Paint();
            });

            selectColors.Add(csi);

            if (csi.index == TUSingleton<MotorParse>.Singleton.curMotor.color.Get())
            {
                selectColor = csi;
            }
        }

        colorBuyBtn = MonoUtility.AddButton(transformCached.FindChild("color_features/color_purchase").gameObject);

        colorBuyIconSp = colorBuyBtn.transform.FindChild("color_cash_button2").GetComponent<UISprite>();
        colorBuyText = colorBuyBtn.transform.FindChild("color_cash_number").GetComponent<UILabel>();

        EventDelegate.Set(colorBuyBtn.onClick, () => 
        {
           
			// Set on every press, including the case that only opens the shop.
			comfirmColored = true;
            // An owned colour is saved for free; otherwise upgradeprice is charged.
            if (IsColorHaved())
            {
                TUSingleton<MotorParse>.Singleton.curMotor.color.Save(selectColor.index);

                Paint();
            }
            else
            {
                int currentPrice = TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice;
                if (TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= currentPrice)
                {
                   
					TUSingleton<UICommon>.Singleton.SpendCash("Upgrade", currentPrice);
					commonTopPage.FreshMoney();
					Singleton<GameContext>.Instance.color_times++;

                    TUSingleton<MotorParse>.Singleton.curMotor.color.Save(selectColor.index);

                    Paint();

                    // FreshColor runs again because the colour is now owned, so the button changes
                    // to "SET".
                    FreshColor();
                    TUSingleton<GarageControllor>.Singleton.ShowUpgradeEffect();
                }
                else
                {
                    
					TUSingleton<UICommon>.Singleton.ShowShopPage(true);
                }
            }
        });
    }

    void FreshColor()
    {
        bool ishaveColor = IsColorHaved();

        if (ishaveColor)
        {
            colorBuyText.text = "SET";
        }
        else
        {
            colorBuyIconSp.spriteName = "icon_cash";
            colorBuyText.text = TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice.ToString();
        }

        // The cash icon appears only with a price.
        colorBuyIconSp.enabled = !ishaveColor;
    }

    bool IsColorHaved()
    {
        bool ishaveColor = false;
        for (int i = 0; i < TUSingleton<MotorParse>.Singleton.curMotor.color.colors.Length; i++)
        {
            // A linear search of the bike's owned colour indices for the selected swatch's index.
            if (selectColor.index == TUSingleton<MotorParse>.Singleton.curMotor.color.colors[i])
            {
                ishaveColor = true;
                break;
            }
        }

        return ishaveColor;
    }

    public static void InitPaintMaterals(GameObject moto)
    {

        if (moto == null)
        {
            // With no bike, the list from the previous bike stays in place.
            return;
        }
        // Cleared first so that only the current bike's materials are tinted.
        paintMatInfo.Clear();

        Renderer[] renders = moto.transform.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renders.Length; i++)
        {
            // Only renderers whose object name contains "paint" are recoloured.
            if (renders[i].gameObject.name.Contains("paint"))
            {
                Material mat = MonoUtility.GetMaterial(renders[i]);
                paintMatInfo.Add(new MotoPaintMaterialInfo(mat));
            }
        }
    }

    void ResetPaintMaterials()
    {
		if (!comfirmColored)
		{
			// Each MotoPaintMaterialInfo.Reset reapplies the saved colour; when the flag is set it
			// is only cleared instead.
			for (int i = 0; i < paintMatInfo.Count; i++)
			{
				paintMatInfo[i].Reset();
			}
		}
		else
		{
			comfirmColored = false;
		}
    }

    void Paint()
    {
        for (int i = 0; i < paintMatInfo.Count; i++)
        {
            paintMatInfo[i].Modify(cols[selectColor.index]);
        }
    }
    
	public static bool CanPurcharse()
	{
		// True when colours remain unowned and cash covers the price: with 8 swatches, 3 owned, a
		// price of 500 and 600 cash, this returns true.
		if(TUSingleton<MotorParse>.Singleton.curMotor.color.colors.Length < cols.Length
		   && TUGlobalSingleton<GameGlobalData>.Singleton.userCash >= TUSingleton<MotorParse>.Singleton.curMotor.upgradeprice)
		{
        	return true;
		}
		return false;
	}
}
