using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using UnityEngine.Networking;
using DG.Tweening;
using System.Text;

/// <summary>
/// Store front base for premium currency packs. Subclasses override the render and payment hooks at
/// the bottom; this class owns store setup, receipt checks and the server confirmation round trips.
/// </summary>
public class IAPController : BaseController, IStoreListener
{

	protected string referral;
	protected bool is_fb_canvas_app;

	protected IStoreController store_controller;
	protected IExtensionProvider store_extension_provider;

	/// <summary>
	/// Set when a store purchase starts and cleared in ProcessPurchase or OnPurchaseFailed, so a
	/// second buy request is ignored while one is open.
	/// </summary>
	protected bool purchase_in_progress = false;
	protected string base_price_product_id;
	protected float base_price_product_quantity = 0.0f;

	/// <summary>
	/// Registers every configured hard currency pack as a consumable and starts the store. Calling
	/// it again after the store is ready does nothing.
	/// </summary>
	public void initializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if (isInitialized())
		{
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Add a product to sell.
		foreach (HardCurrency package in GameManager.instance.hard_currency_package)
		{
			// Each sku must match a product id set up in the app stores; an id the store does not
			// know is left out of store_controller.products.
			builder.AddProduct(package.sku, ProductType.Consumable);
		}

		// Asynchronous: OnInitialized or OnInitializeFailed is called later, and until then
		// isInitialized stays false.
		UnityPurchasing.Initialize(this, builder);
	}

	protected bool isInitialized()
	{
		return store_controller != null && store_extension_provider != null;
	}

	/// <summary>
	/// Ignored while a purchase is open. An unknown or unavailable id only logs and leaves
	/// purchase_in_progress false, so a later attempt is allowed.
	/// </summary>
	public void buyProductID(string product_id)
	{

		if (purchase_in_progress == true)
		{
			return;
		}

		// If Purchasing has been initialized ...
		if (isInitialized())
		{

			Product product = store_controller.products.WithID(product_id);

			if (product != null && product.availableToPurchase)
			{
				purchase_in_progress = true;
				store_controller.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			GameManager.instance.showToast("Store is loading.. Please wait!");
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.

	public void restorePurchases()
	{

		// If Purchasing has not yet been set up ...
		if (!isInitialized())
		{

			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			GameManager.instance.showToast("Store is loading.. Please wait!");
			return;
		}

		// If we are running on an Apple device ...
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{

			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = store_extension_provider.GetExtension<IAppleExtensions>();

			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((bool result) =>
			{
				// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
	}

	//  
	// --- IStoreListener
	//

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		// Overall Purchasing system, configured with products for this application.
		store_controller = controller;
		// Store specific subsystem, for accessing device-specific store features.
		store_extension_provider = extensions;

		renderUnityStoreProductCards();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Called by Unity IAP for new purchases and for restored or unfinished ones at startup.
	/// Returning Pending keeps the transaction open until ConfirmPendingPurchase is called after
	/// the server accepts it, so the store redelivers it if the game closes before then.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		purchase_in_progress = false;
		// Stays true when Validate returns, so only an IAPSecurityException blocks the server
		// call.
		bool validPurchase = true; // Presume valid for platforms with no R.V.       

		// Prepare the validator with the secrets we prepared in the Editor
		// obfuscation window.

		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

		try
		{
			// On Google Play, result has a single product ID.
			// On Apple stores, receipts contain multiple products.
			var result = validator.Validate(args.purchasedProduct.receipt);
		}
		catch (IAPSecurityException)
		{
			Debug.Log("Invalid receipt, not unlocking content");
			validPurchase = false;
		}

		if (validPurchase)
		{
			// Unlock the appropriate content here.
			GameManager.instance.executeCouroutine(informServerForPaymentSuccess(args.purchasedProduct));
			// Not Complete here: completing before the server grants the currency could lose a
			// paid purchase if the request fails.
			return PurchaseProcessingResult.Pending;
		}

		Debug.Log("Invalid receipt, not unlocking content");
		// Complete for a receipt that fails validation, so the store stops redelivering it.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.

		purchase_in_progress = false;
		Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
			product.definition.storeSpecificId, failureReason));
	}

	// Iniform server API for purchased product
	IEnumerator informServerForPaymentSuccess(Product purchased_product)
	{

		RequestDataModel call_data = new RequestDataModel();
		call_data.addField("receipt", purchased_product.receipt);
		call_data.addField("currency_code", purchased_product.metadata.isoCurrencyCode);
		// The empty string concatenation turns the decimal price into its text form.
		call_data.addField("amount_paid", purchased_product.metadata.localizedPrice + "");

		UnityWebRequest www = new UnityWebRequest(ApiHelper.unityInAppPurchase(), "POST");
		byte[] jsonToSend = new UTF8Encoding().GetBytes(call_data.getRequestData());
		www.uploadHandler = (UploadHandler)new UploadHandlerRaw(jsonToSend);
		www.downloadHandler = new DownloadHandlerBuffer();

		//setting Headers
		www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();

		if (checkServerResponseAndHandleErrors(www))
		{

			UnityInAppPurchaseResponse response = UnityInAppPurchaseResponse.createFromJSON(www.downloadHandler.text);
			if (response.status == "PROCESSED")
			{
				store_controller.ConfirmPendingPurchase(purchased_product);
				onPaymentSuccess(purchased_product.definition.storeSpecificId);
			}
			else if (response.status == "WAITING_FOR_PROCESSING")
			{
				// Waits before polling so the server has time to finish processing.
				yield return new WaitForSeconds(1.5f);
				GameManager.instance.executeCouroutine(checkIfPaymentProcessed(response.google_iab_order_id, purchased_product));
			}
			else if (response.status == "ERROR")
			{
				GameManager.instance.showToast(response.getErrorMessage());
				onPaymentFailure();
			}
		}
	}

	// Check if pyment is processed
	IEnumerator checkIfPaymentProcessed(string google_iab_order_id, Product purchased_product)
	{

		RequestDataModel call_data = new RequestDataModel();
		call_data.addField("google_iab_order_id", google_iab_order_id);

		UnityWebRequest www = new UnityWebRequest(ApiHelper.checkIfPurchaseRequestProcessed(), "POST");
		byte[] jsonToSend = new UTF8Encoding().GetBytes(call_data.getRequestData());
		www.uploadHandler = (UploadHandler)new UploadHandlerRaw(jsonToSend);
		www.downloadHandler = new DownloadHandlerBuffer();

		//setting Headers
		www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();

		if (checkServerResponseAndHandleErrors(www))
		{

			UnityInAppPurchaseResponse response = UnityInAppPurchaseResponse.createFromJSON(www.downloadHandler.text);
			if (response.status == "PROCESSED")
			{
				store_controller.ConfirmPendingPurchase(purchased_product);
				onPaymentSuccess(purchased_product.definition.storeSpecificId);

				// Unlike the first response, this path also closes the shop, shows a toast and
				// applies the returned user data.
				GameManager.instance.closeShopPopup();
				GameManager.instance.showToast("Your Payement was successful");
				processServerResponse(response);
			}
			else if (response.status == "WAITING_FOR_PROCESSING")
			{
				yield return new WaitForSeconds(1.5f);
				GameManager.instance.executeCouroutine(checkIfPaymentProcessed(response.google_iab_order_id, purchased_product));
			}
		}
	}

	// Iniform server API for purchased product and get request data to make a FB payment
	protected IEnumerator checkoutFBPayment(string url, string fb_product_url)
	{

		WWW www = new WWW(url);
		yield return www;

		if (checkServerResponseAndHandleErrors(www))
		{
			UnityInAppPurchaseResponse facebook_checkout_data = UnityInAppPurchaseResponse.createFromJSON(www.text);

			if (processServerResponse(facebook_checkout_data))
			{

				FB.Canvas.Pay(fb_product_url, "purchaseitem", 1, null, null, null, null, null, delegate (IPayResult response)
				{
					// The pay callback runs outside this coroutine, so recording the result starts
					// a new one on this component.
					StartCoroutine(recordFBPaymentResponse(facebook_checkout_data.order_id, response));
				});
			}
		}
	}

	/// <summary>
	/// Sends Facebook's raw result to the server. Polling starts only when the server records it
	/// and Facebook reports the purchase as completed; other states end here.
	/// </summary>
	protected IEnumerator recordFBPaymentResponse(int order_id, IPayResult response)
	{

		RequestDataModel call_data = new RequestDataModel();
		call_data.addField("order_id", order_id);
		call_data.addField("returned_params", response.RawResult);

		UnityWebRequest www = new UnityWebRequest(ApiHelper.recordPaymentResponse(), "POST");
		byte[] jsonToSend = new UTF8Encoding().GetBytes(call_data.getRequestData());
		www.uploadHandler = (UploadHandler)new UploadHandlerRaw(jsonToSend);
		www.downloadHandler = new DownloadHandlerBuffer();

		//setting Headers
		www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();

		if (checkServerResponseAndHandleErrors(www))
		{
			_ResponseDataModel basic_response = _ResponseDataModel.createFromJSON(www.downloadHandler.text);
			if (basic_response.status == "SUCCESS")
			{
				FBPurchaseResponse facebook_response = FBPurchaseResponse.createFromJSON(response.RawResult);

				// Compared case-insensitively; a null status counts as not completed.
				if (facebook_response.purchase_status_data.status != null && facebook_response.purchase_status_data.status.ToLower() == "completed")
				{
					StartCoroutine(checkIfFBPaymentSuccessful(order_id));
				}
			}
		}
	}

	/// <summary>
	/// Polls every 3 seconds while the server answers WAITING_FOR_PROCESSING. There is no store
	/// product here, so the success hook gets an empty id.
	/// </summary>
	protected IEnumerator checkIfFBPaymentSuccessful(int order_id)
	{

		RequestDataModel call_data = new RequestDataModel();
		call_data.addField("order_id", order_id);

		UnityWebRequest www = new UnityWebRequest(ApiHelper.checkIfPurchaseRequestProcessed(), "POST");
		byte[] jsonToSend = new UTF8Encoding().GetBytes(call_data.getRequestData());
		www.uploadHandler = (UploadHandler)new UploadHandlerRaw(jsonToSend);
		www.downloadHandler = new DownloadHandlerBuffer();

		//setting Headers
		www.SetRequestHeader("x-auth-token", GameManager.instance.getExistingAuthToken());
		www.SetRequestHeader("Content-Type", "application/json");

		yield return www.SendWebRequest();

		if (checkServerResponseAndHandleErrors(www))
		{

			UnityInAppPurchaseResponse response = UnityInAppPurchaseResponse.createFromJSON(www.downloadHandler.text);
			if (response.status == "PROCESSED")
			{
				onPaymentSuccess("");
			}
			else if (response.status == "WAITING_FOR_PROCESSING")
			{
				yield return new WaitForSeconds(3.0f);
				// Continues with the order id from the latest response, not the original argument.
				StartCoroutine(checkIfFBPaymentSuccessful(response.order_id));
			}
		}
	}

	// Render App Store product card

	public virtual void renderUnityStoreProductCards() { }

	public virtual void onPaymentSuccess(string purchased_product_id)
	{
	}

	public virtual void onPaymentFailure()
	{
	}
}

// JSON response model class

[Serializable]
public class UnityInAppPurchaseResponse : _ResponseDataModel
{

	/// <summary>
	/// Defaults apply when the JSON lacks a field: empty order id and -1 for order_id.
	/// </summary>
	public string google_iab_order_id = "";
	public int order_id = -1;
	public CurrentUserData current_user_data;

	public static UnityInAppPurchaseResponse createFromJSON(string jsonstring)
	{
		return JsonUtility.FromJson<UnityInAppPurchaseResponse>(jsonstring);
	}
}

[Serializable]
public class FBPurchaseResponse
{
	public string callback_id = "";
	public FBPurchaseData purchase_status_data = new FBPurchaseData();

	public static FBPurchaseResponse createFromJSON(string jsonstring)
	{
		return JsonUtility.FromJson<FBPurchaseResponse>(jsonstring);
	}
}

[Serializable]
public class FBPurchaseData
{
	public string status = "";

	public static FBPurchaseData createFromJSON(string jsonstring)
	{
		return JsonUtility.FromJson<FBPurchaseData>(jsonstring);
	}
}
