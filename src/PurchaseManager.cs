/*
 * Runs in-app purchasing for a no-ads unlock. Awake restores the no-ads flag from PlayerPrefs, and
 * Start registers the catalog products and starts the store asynchronously. OnInitialized then
 * stores the controller and extension provider, and IsInitialized checks both before any purchase
 * or restore. OnPurchaseClicked shows the loading overlay and starts a purchase. ProcessPurchase
 * or OnPurchaseFailed hides that overlay again and shows a success or fail HUD. Every purchase
 * that completes turns on no-ads, hides the banner and saves the flag, whatever its product id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    #region 变量

    //定义控制器
    private IStoreController controller;
    //定义苹果客户端扩展
    private IExtensionProvider extension;

    //商品变量
    private string[] kProducts = {
        "No_Ads"
    };

    /// <summary>
    /// Static, so other scripts can read it without a reference to this component.
    /// </summary>
    public static bool isNoAds = false;
    #endregion
    #region 方法
    private void Awake()
    {
        string str = PlayerPrefs.GetString("noads");
        if (str != null)
        {
            // Only the exact text "true", as written by ProcessPurchase, turns the flag on; any
            // other stored value leaves it false.
            if (str == "true")
            {
                isNoAds = true;
            }
        }
    }
    // Use this for initialization
    private void Start()
    {
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        return controller != null && extension != null;
    }

    //a、这个方法是初始化方法，在IAP加载的时候就会直接调用
    private void InitializePurchasing()
    {
        // Once the controller and extension exist, this returns early so the store is not
        // initialized a second time.
        if (IsInitialized())
        {
            Debug.Log("初始化失败");
            return;
        }

        //b、我们会将商品的ID手动添加到builder中
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        // Sets how the module's fake store behaves where no real store is present.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        // Products are registered from the default product catalog, not from kProducts.
        var catalog = ProductCatalog.LoadDefaultCatalog();
        foreach (var item in catalog.allProducts)
        {
            // An item with store-specific IDs gets each one mapped to its store; otherwise it is
            // registered under its catalog id alone.
            if (item.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in item.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(item.id, item.type, ids);
            }
            else
            {
                builder.AddProduct(item.id, item.type);
            }
            Debug.Log("product:" + item.id);
        }


        // Initialization is asynchronous and reports back through OnInitialized or
        // OnInitializeFailed. Until it succeeds, purchase and restore calls only log.
        UnityPurchasing.Initialize(this, builder);
    }

    //初始化成功时调用
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("初始化成功");
        // These two references are what IsInitialized checks, so they gate every purchase and
        // restore.
        this.controller = controller;
        this.extension = extensions;
    }

    //初始化失败时调用
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("初始化失败");
    }
    //回调
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Hides the loading overlay that OnPurchaseClicked turned on.
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        Debug.Log("购买成功！");
        string payID = e.purchasedProduct.definition.id;
        AdsManager.Instance.SwitchBanner(false);

        // Written to PlayerPrefs so that Awake restores the flag on the next launch.
        isNoAds = true;
        PlayerPrefs.SetString("noads", "true");

        Dictionary<string, string> eventValue;
#pragma warning disable // Deprecated Method
        eventValue = new Dictionary<string, string>() { { "af_revenue", "1" }, { "af_currency", "USD" } };
#pragma warning restore // Deprecated Method
        AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, eventValue);
        StatServer.Instance.PaySucc(299, 1);
        // Complete tells the purchasing system the purchase is fully handled, so it is not held as
        // pending.
        return PurchaseProcessingResult.Complete;
    }

    //交易失败
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategoryFail);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        // These branches only choose the log text; the fail HUD is already shown above.
        if (failureReason == PurchaseFailureReason.UserCancelled)
        {
            Debug.Log("用户取消交易");
        }
        else if (failureReason == PurchaseFailureReason.ExistingPurchasePending)
        {
            Debug.Log("上一笔交易还未完成");
        }
        else if (failureReason == PurchaseFailureReason.PaymentDeclined)
        {
            Debug.Log("拒绝付款");
        }
        else if (failureReason == PurchaseFailureReason.ProductUnavailable)
        {
            Debug.Log("商品不可用");
        }
        else if (failureReason == PurchaseFailureReason.PurchasingUnavailable)
        {
            Debug.Log("支付不可用");
        }
        else
        {
            Debug.Log("位置错误");
        }
    }

    #region 外部调用
    /// <summary>
    /// Only hides the loading overlay and shows success; the no-ads flag is set in ProcessPurchase.
    /// </summary>
    public void OnPurchaseComplete(Product product)
    {
        UIManager.Instance.ToggleLoading(false);
        UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        
        Debug.Log("购买成功！手动回调");
    }
    public void OnPurchaseClicked(string productId)
    {
        Debug.Log("OnPurchaseClicked:::::" + productId);
        //商品点击事件
        if (IsInitialized())
        {
            Debug.Log("Buy ProductID: " + productId);

            Product product = controller.products.WithID(productId);
            // WithID gives null for an unknown id. In that case, or when the product cannot be
            // bought, nothing is purchased and the overlay stays hidden.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                UIManager.Instance.ToggleLoading(true);
                controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("没出初始化");
        }
    }
    /// <summary>
    /// 恢复购买
    /// </summary>
    public void OnRestore()
    {
        // In the editor, restore reports success at once without contacting any store.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            UIManager.Instance.ToggleLoading(false);
            UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
            Debug.Log("Restore success!");
        }
        else
        {
            RestorePurchases();
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("没出初始化");
            return;
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // Restoring on Apple platforms reports the overall result to HandleRestored, and
            // restored purchases are delivered again through ProcessPurchase.
            IAppleExtensions apple = extension.GetExtension<IAppleExtensions>();
            UIManager.Instance.ToggleLoading(true);
            apple.RestoreTransactions(HandleRestored);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Hides the overlay shown before RestoreTransactions, then shows a HUD that matches the
    /// result.
    /// </summary>
    private void HandleRestored(bool result)
    {
        UIManager.Instance.ToggleLoading(false);
        if (result)
        {
            Debug.Log("Restore success!");
            UIManager.Instance.ShowHud(HUDCategory.HUDCategorySuccess);
        }
        else
        {
            Debug.Log("Restore Failed!");
            UIManager.Instance.ShowHud(HUDCategory.HUDCategoryFail);
        }
    }
    #endregion
    public void ClosePanel_Shop()
    {
        // Hides the shop object and clears any loading overlay still showing.
        this.gameObject.SetActive(false);
        UIManager.Instance.ToggleLoading(false);
    }
    #endregion
}
