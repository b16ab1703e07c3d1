/*
 * Connects in-app billing between game code and the native layer, reached through
 * PluginManager.Call. Initialize stores the instance and the PluginManager, decodes the billing
 * key and initializes billing, and the static request methods depend on it having run. Replies
 * come back as string messages to the lowercase methods, which parse them into StoreKitProduct or
 * StoreKitTransaction objects and raise the matching static Action when it has a subscriber.
 * Product lists arrive either as JSON after an optional prefix or as a semicolon-separated record.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class StoreManager : UnityPlugin
{
    public string IABPublicKey;
    public string IABKey;
    public string IABEncrypted;

    /// <summary>
    /// Static so that the static request methods can reach native code; it is null until Initialize
    /// runs, and calls made before that throw.
    /// </summary>
    private static PluginManager plugin;
    private static StoreManager instance;

    public string[] productIdentifiers;

    /// <summary>
    /// Raised with the parsed list; when it is null the result is only logged.
    /// </summary>
    public static Action<List<StoreKitProduct>> ProductListReceived;
    public static Action<String> ProductListRequestFailed;

    public static Action<StoreKitTransaction> PurchaseSuccess;
    public static Action<String> PurchaseCancelled;
    public static Action<String> PurchaseFailed;

    // PLUGIN
    public override bool[] Available
    {
        get
        {
            return new bool[] { true, true, false };
        }
    }

    public override void Initialize()
    {
        instance = this;
        plugin = GetComponent<PluginManager>();

        // The key is stored encoded in the inspector and decoded here, before billing is
        // initialized.
        IABPublicKey = Decrypt(IABEncrypted, IABKey);

        plugin.Call("IAB_Init", new object[] { IABPublicKey });
    }

    /// <summary>
    /// Shifts each character back by the matching key character, cycling through the key, and wraps
    /// the result into the printable range. Example: 'B' (66) with key 'A' (65) gives 32 +
    /// Repeat(66 - 65 - 32, 94) = 32 + 63 = 95, which is '_'. An empty key throws on the modulo.
    /// </summary>
    public static string Decrypt(string encrypted, string key)
    {
        string decrypted = string.Empty;
        for (int i = 0; i < encrypted.Length; ++i)
        {
            char c = key[i % key.Length];

            // range is between 32 and 126, offset of 94 characters
            decrypted += (char)(32 + Mathf.Repeat(encrypted[i] - c - 32, 94));
        }

        return decrypted;
    }

    public static void RequestProductList()
    {
        // Uses the inspector list and throws if Initialize has not set instance.
        RequestProductList(instance.productIdentifiers);
    }

    public static void RequestProductList(String[] products)
    {
        PluginManager.Log("RequestProductList: Count:" + products.Length);

        // Joins the ids with ';', so {"a","b"} becomes "a;b"; an empty array sends an empty
        // string.
        String productString = String.Empty;
        for (int i = 0; i < products.Length; ++i)
        {
            if (i > 0)
            {
                productString += ";";
            }
            productString += products[i];
        }
        plugin.Call("IAB_RequestProductList", new object[] { productString });
    }

    void iab_productListReceived(String products)
    {
        // The 13-character prefix is matched without regard to case; what remains must be a JSON
        // array of objects with title, productId, description and price.
        if (products.ToLower().StartsWith("details_list:"))
        {
            products = products.Substring(13);
        }
        JsonData productdetails = JsonMapper.ToObject(products);

        int count = productdetails.Count;
        List<StoreKitProduct> productList = new List<StoreKitProduct>();

        for (int i = 0; i < count; i++)
        {
            JsonData details = productdetails[i];
            string title = details["title"].ToString();
            // Cuts the title at its first '(' and trims it, so "Gems (Game)" becomes "Gems"; a '('
            // at index 0 leaves the title unchanged.
            int parenIndex = title.IndexOf('(');

            if (parenIndex > 0)
            {
                title = title.Substring(0, parenIndex).Trim();
            }
            productList.Add(new StoreKitProduct());
            productList[i].productIdentifier = details["productId"].ToString();
            productList[i].title = title;
            productList[i].description = details["description"].ToString();
            productList[i].price = details["price"].ToString();
        }

        productListReceived(productList);
    }

    void productListReceived(String dataString)
    {
        // The record is the product count, then the unknown-product count, then five fields per
        // product starting at index 2 + 5*i.
        string[] data = dataString.Split(';');

        int count = int.Parse(data[0]);

        int unknowns = int.Parse(data[1]);
        if (unknowns > 0)
        {
            PluginManager.Log("Unknown products: " + unknowns);
        }

        List<StoreKitProduct> products = new List<StoreKitProduct>();

        for (int i = 0; i < count; ++i)
        {
            products.Add(new StoreKitProduct());
            products[i].productIdentifier = data[i * 5 + 2];
            products[i].title = data[i * 5 + 3];
            products[i].description = data[i * 5 + 6];
            products[i].price = data[i * 5 + 5];
        }

        productListReceived(products);
    }

    void productListReceived(List<StoreKitProduct> products)
    {
        PluginManager.Log("productListReceived: Count:" + products.Count);

        if (ProductListReceived != null)
        {
            ProductListReceived(products);
        }
    }

    void productListRequestFailed(String error)
    {
        PluginManager.Log("productListRequestFailed: " + error);

        if (ProductListRequestFailed != null)
        {
            ProductListRequestFailed(error);
        }
    }

    public static void PurchaseProduct(String product, int quantity)
    {
        PluginManager.Log("PurchaseProduct: " + product + "  Count:" + quantity);

        plugin.Call("IAB_PurchaseProduct", new object[] { product, quantity, true });
    }

    /// <summary>
    /// Expects "productId;quantity", with an optional third field that is only logged.
    /// </summary>
    void purchaseSuccess(String dataString)
    {
        StoreKitTransaction transaction = new StoreKitTransaction();
        string[] data = dataString.Split(';');
        transaction.productIdentifier = data[0];
        transaction.quantity = int.Parse(data[1]);

        if(data.Length > 2)
        {
            PluginManager.Log(data[2]);
        }

        purchaseSuccess(transaction);
    }

    void purchaseSuccess(StoreKitTransaction transaction)
    {
        PluginManager.Log("purchaseSuccess: " + transaction.productIdentifier);

        if (PurchaseSuccess != null)
        {
            PurchaseSuccess(transaction);
        }
    }

    void purchaseCancelled(String msg)
    {
        PluginManager.Log("purchaseCancelled: " + msg);

        if (PurchaseCancelled != null)
        {
            PurchaseCancelled(msg);
        }
    }

    void purchaseFailed(String error)
    {
        PluginManager.Log("purchaseFailed: " + error);

        if (PurchaseFailed != null)
        {
            PurchaseFailed(error);
        }
    }

    public static void RestorePurchases()
    {
    }

    void restorePurchasesSuccess(String products)
    {
        PluginManager.Log("restorePurchasesSuccess");
    }

    void restorePurchasesFailed(String error)
    {
        PluginManager.Log("restorePurchasesFailed: " + error);
    }
}
