/*
 * Holds plain data types for products and purchase transactions, which StoreManager fills, plus an
 * empty MonoBehaviour.
 */
using UnityEngine;

public class StoreKitManager : MonoBehaviour {
}

public class StoreKitProduct {
	public string productIdentifier;
	public string title;
	public string description;
	public string price;
	public string currencySymbol;
	public string currencyCode;
	/// <summary>
	/// StoreManager's parsers fill only the id, title, description and price.
	/// </summary>
	public string formattedPrice;
}

public class StoreKitTransaction {
	public string productIdentifier;
	public string base64EncodedTransactionReceipt;
	public int quantity;
}
