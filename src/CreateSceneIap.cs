/*
 * Sells the locked animals of the creation scene. Start registers every product ID as
 * non-consumable and hands this listener to UnityPurchasing, and OnInitialized keeps the
 * controller. OnBuyAnimal starts a purchase and remembers its button. ProcessPurchase marks the
 * matching index unlocked in CreateManager and in the prefs, then sends SetColor to the button.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Buys a locked animal of the creation scene. productIds is indexed like CreateManager.unRockAnimal;
/// only a paid purchase (ProcessPurchase) unlocks the animal.
/// </summary>
public class CreateSceneIap : MonoBehaviour, IStoreListener {
	public static CreateSceneIap instance;
	public string[] productIds;

	IStoreController controller;
	GameObject buttonObj;

	void Awake() {
		instance = this;
	}

	void OnDestroy() {
		instance = null;
	}

	void Start() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < productIds.Length; i++) {
			builder.AddProduct(productIds[i], ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnBuyAnimal(int index, GameObject button) {
		// Before the store has initialized, a buy request does nothing.
		if (controller == null) {
			return;
		}
		// Only the latest button is kept, so a second purchase started before the first completes
		// changes which button is sent SetColor.
		buttonObj = button;
		controller.InitiatePurchase(productIds[index]);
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
				// CreateManager.instance has to exist when the purchase is processed.
				CreateManager.instance.unRockAnimal[i] = true;
				ObscuredPrefs.SetBool("UnRockAnimal" + i, true);
				if (buttonObj) {
					buttonObj.SendMessage("SetColor", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		// Returning Complete tells the store that the purchase has been handled.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		Debug.Log("OnPurchaseFailed: " + reason);
	}
}
