using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's purchases. Its products (store id, shown price, the language id of the product's
/// name) are its own serialized data, registered with the store in Awake. hasReceipt is only ever
/// read from the store, and the products are reported to GameController.UpdateIAP on Awake and
/// after every purchase and restore. The store answers one frame after a request, as a real store
/// answers later, so a state that listens after starting the request still hears the answer.
/// </summary>
public class IAPController : MonoBehaviour
{
	[System.Serializable]
	public class ADITWProduct
	{
		public IAPItem item;
		public string productId;
		public string Price;
		public string purchaseI18nId;
		[System.NonSerialized]
		public bool hasReceipt;
	}

	[System.Serializable]
	public class ProductEvent : UnityEvent<ADITWProduct> { }

	/// <summary>
	/// Carries true when the restore brought back at least one of the products.
	/// </summary>
	[System.Serializable]
	public class RestoreEvent : UnityEvent<bool> { }

	public static ProductEvent onPurchaseComplete = new ProductEvent();
	public static ProductEvent onPurchaseFailed = new ProductEvent();
	public static RestoreEvent onRestoreComplete = new RestoreEvent();

	public static IAPController Instance { get; private set; }

	public List<ADITWProduct> products;

	void Awake()
	{
		Instance = this;
		foreach (ADITWProduct product in products)
		{
			product.hasReceipt = Store.HasReceipt(product.productId);
		}
		GameController.UpdateIAP(products);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public static void BuyPremium()
	{
		Instance.Purchase(IAPItem.Premium);
	}

	public static void BuyWorld02()
	{
		Instance.Purchase(IAPItem.World02);
	}

	public static void BuyWorld03()
	{
		Instance.Purchase(IAPItem.World03);
	}

	public static void BuyWorld04()
	{
		Instance.Purchase(IAPItem.World04);
	}

	public ADITWProduct GetProduct(IAPItem item)
	{
		return products.Find(p => p.item == item);
	}

	public void RestorePurchases()
	{
		List<string> restored = Store.Restore();
		StartCoroutine(AnswerRestore(restored));
	}

	void Purchase(IAPItem item)
	{
		ADITWProduct product = GetProduct(item);
		bool paid = Store.Purchase(product.productId);
		StartCoroutine(AnswerPurchase(product, paid));
	}

	IEnumerator AnswerPurchase(ADITWProduct product, bool paid)
	{
		yield return null;

		if (paid)
		{
			product.hasReceipt = Store.HasReceipt(product.productId);
			GameController.UpdateIAP(products);
			onPurchaseComplete.Invoke(product);
		}
		else
		{
			onPurchaseFailed.Invoke(product);
		}
	}

	IEnumerator AnswerRestore(List<string> restored)
	{
		yield return null;

		foreach (ADITWProduct product in products)
		{
			product.hasReceipt = Store.HasReceipt(product.productId);
		}
		GameController.UpdateIAP(products);
		onRestoreComplete.Invoke(products.Exists(p => restored.Contains(p.productId)));
	}
}
