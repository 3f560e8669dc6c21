/*
 * Handles Android in-app purchases and restores requested through EventManager. Start subscribes
 * to billing setup and loads the store. Each purchase or restore shows the loading UI, subscribes
 * a one-shot billing callback, and hides the loading UI when that callback fires. Successful
 * purchases go through PurchaseItemResult, which checks the signature, matches the SKU to a store
 * entry, grants the item once per signature and then consumes it.
 */
using UnityEngine;

public class KiwiAOS_Purchase : MonoBehaviour
{
    void Start()
    {
        EventManager.AddListener<StoreBase>(KiwiCommon.EVENT.PurchaseItem, PurchaseItem);
        EventManager.AddListener(KiwiCommon.EVENT.RestoreItem, RestoreItem);


        AndroidInAppPurchaseManager.ActionBillingSetupFinished += ActionBillingSetupFinished;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
    }

    void ActionBillingSetupFinished(BillingResult result)
    {
		// The setup handler only unsubscribes itself; its result is not inspected.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= ActionBillingSetupFinished;
    }

    void RestoreItem()
    {
		EventManager.Broadcast (LoadingUI.EVENT.SHOW);
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += ActionRetrieveProducsFinished;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.RetrieveProducDetails();
    }
    void ActionRetrieveProducsFinished(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= ActionRetrieveProducsFinished;
		EventManager.Broadcast (LoadingUI.EVENT.HIDE);

        if (result == null) return;

        // Only the first purchase in the retrieved inventory is processed; a failed retrieval or
        // an empty list does nothing beyond hiding the loading UI.
        if (result.isSuccess && SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases.Count > 0)
        {
            PurchaseItemResult(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Purchases[0]);
        }
    }

    void PurchaseItem(StoreBase store)
    {
		EventManager.Broadcast (LoadingUI.EVENT.SHOW);

        // Subscribed per request and removed in ActionProductPurchased, so each purchase gets one
        // callback.
        AndroidInAppPurchaseManager.ActionProductPurchased += ActionProductPurchased;
        SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(store.Android_ID, "dalralia");
    }

    void ActionProductPurchased(BillingResult result)
    {
		// Hiding comes first so the loading UI closes even when the result is null or failed.
		EventManager.Broadcast (LoadingUI.EVENT.HIDE);

        AndroidInAppPurchaseManager.ActionProductPurchased -= ActionProductPurchased;


        if (result == null) return;
        if (result.purchase == null) return;

        if (result.isSuccess)
        {
            PurchaseItemResult(result.purchase);
            
        }
    }



    public void PurchaseItemResult(GooglePurchaseTemplate purchase)
    {
        GoogleSignatureVerify verify_google = new GoogleSignatureVerify(AndroidNativeSettings.Instance.base64EncodedPublicKey);

        // A purchase whose JSON does not verify against the public key is neither granted nor
        // consumed.
        if (verify_google.Verify(purchase.originalJson, purchase.signature))
        {
            StoreBase findstore = UserData.Instance.storeBaseList.Find((StoreBase StoreBase) =>
            { return StoreBase.Android_ID == purchase.SKU; });

            if (findstore != null)
            {
                // The purchase signature is used as a stored key; if it is already present, the
                // purchase was granted before, so only a notice is shown.
                if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(purchase.signature))
                {
                    Defines.Popup(NoticePopup.TYPE.Confirm, Defines.GetLocalization(Defines.CSVFormat(Defines.CSV.Base_Purchase_Already)));
                }
                else
                {
                    EventManager.Broadcast<StoreBase>(KiwiCommon.EVENT.PurchaseItemResult, findstore);
                    // The signature is recorded after the grant broadcast, so later deliveries of
                    // the same purchase only show the notice.
                    CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(purchase.signature, "ok");
                }

                // Consumption runs whether the item was just granted or was already recorded,
                // which frees the SKU to be bought again.
                SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(purchase.SKU);
            }
        }
    }


}
