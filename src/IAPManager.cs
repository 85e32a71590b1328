/*
 * The store for the point shop. Awake sizes priceLabels to productIds, registers every ID as a
 * consumable and starts UnityPurchasing with this listener, and OnInitialized keeps the
 * controller. OnPoint1 through OnPoint7 buy packs 0 to 6 through Buy, which does nothing until the
 * store is ready. ProcessPurchase passes the index of the bought pack to
 * PointShopManager.SetPoint.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The point shop's store: productIds are the seven point packs in PointShopManager's order; a
/// paid purchase hands the pack's index to PointShopManager.SetPoint.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener {
	public static IAPManager instance;
	public string[] productIds = { "point_1", "point_2", "point_3", "point_4", "point_5", "point_6", "point_7" };
	public string[] priceLabels;

	IStoreController controller;

	void Awake() {
		instance = this;
		// priceLabels gets one entry per product and stays empty until OnSetPrice fills it.
		priceLabels = new string[productIds.Length];
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIds.Length; i++) {
			builder.AddProduct(productIds[i], ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	void OnDestroy() {
		instance = null;
	}

	public void OnSetPrice() {
		for (int i = 0; i < productIds.Length; i++) {
			// Without a controller every label is set to the empty string; otherwise each label
			// takes the store's localized price for its product.
			priceLabels[i] = controller == null ? string.Empty : controller.products.WithID(productIds[i]).metadata.localizedPriceString;
		}
	}

	public void OnPoint1() { Buy(0); }
	public void OnPoint2() { Buy(1); }
	public void OnPoint3() { Buy(2); }
	public void OnPoint4() { Buy(3); }
	public void OnPoint5() { Buy(4); }
	public void OnPoint6() { Buy(5); }
	public void OnPoint7() { Buy(6); }

	/// <summary>
	/// The index is between 0 and 6, in the same order as productIds.
	/// </summary>
	void Buy(int index) {
		if (controller != null) {
			controller.InitiatePurchase(productIds[index]);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		this.controller = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("OnInitializeFailed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		for (int i = 0; i < productIds.Length; i++) {
			if (productIds[i] == e.purchasedProduct.definition.id) {
				// PointShopManager.instance has to exist when a purchase completes.
				PointShopManager.instance.SetPoint(i);
			}
		}
		// Returning Complete marks the consumable as delivered, so it can be bought again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log("OnPurchaseFailed: " + reason);
	}
}
