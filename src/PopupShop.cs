/*
 * Runs the shop popup. Start fills each ShopItem with the rate and time of the StoreBase whose ID
 * equals its itemNo, wires every buy button to ClickBuy and listens for purchase results. ClickBuy
 * sends item 1 to a rewarded video, item 0 to the Facebook page and the paid items to a purchase
 * event. PurchaseResult applies what the bought item grants and saves it. Update re-checks every
 * button each frame, so button states follow UserData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnionAssets.FLE;

public class PopupShop : APopup {
	public GameObject btn_close;
    public GameObject btn_restore;
    public GameObject btn_cloudload;
    public List<ShopItem> itemList = new List<ShopItem>();

    private void Start()
    {
        UIEventListener.Get(btn_close).onClick = ClickClose;
        UIEventListener.Get(btn_restore).onClick = ClickRestore;
        UIEventListener.Get(btn_cloudload).onClick = ClickCloudLoad;

        // Only on Android is the cloud-load button hidden while Google Play is disconnected; on
        // other platforms it keeps its scene state.
        if(Application.platform == RuntimePlatform.Android)
            btn_cloudload.SetActive(GooglePlayConnection.instance.IsConnected);

        for(int i = 0; i < itemList.Count; i++)
        {
            // Each item needs a StoreBase with a matching ID, because rate and time are read
            // straight from the Find result.
            StoreBase store = UserData.Instance.storeBaseList.Find(StoreBase => StoreBase.ID == itemList[i].itemNo);
            itemList[i].SetItem(store.rate, store.time); 
        }

        SetButton();
        EventManager.AddListener<StoreBase>(KiwiCommon.EVENT.PurchaseItemResult, PurchaseResult);
    }

    void ClickCloudLoad(GameObject go)
    {
		EventManager.Broadcast(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.CLOUD_STORAGE);
    }

    void ClickRestore(GameObject go)
    {
        EventManager.Broadcast(KiwiCommon.EVENT.RestoreItem);
    }

    void PurchaseResult(StoreBase store)
    {
        // Every result marks the player as a purchaser, including the Facebook reward that
        // IE_GoFacebook routes through here.
        UserData.Instance.isPurchase = true;

        switch(store.ID)
        {
            // Timed reward items overwrite any running reward_time and reward_rate with the item's
            // values, save locally and ask the cloud platforms to save.
            case 0:
            case 2:
            case 3:
            case 4:
            case 5:
            case 9:
                UserData.Instance.reward_time = store.time;
                UserData.Instance.reward_rate = store.rate;
                UserData.Instance.Save(true);
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGame);
                EventManager.Broadcast(KiwiIOS_GameCenter.EVENT.SaveGame);
                break;
            // Item 6 saves the isNoBanner flag and removes the banner at once.
            case 6:
                UserData.Instance.isNoBanner = true;
                UserData.Instance.Save(true);
                EventManager.Broadcast(KiwiCommon.EVENT.RemoveBanner);
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGame);
                break;
            case 7:
                UserData.Instance.is10x = true;
                UserData.Instance.Save(true);
                EventManager.Broadcast(KiwiAOS_GooglePlay.EVENT.SaveGame);
                break;
        }

        Defines.PlaySFX("Buff");
    }

    void SetButton()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            UIEventListener.Get(itemList[i].btn_buy).onClick = ClickBuy;
        }
    }

    void ClickBuy(GameObject go)
    {
        // itemNo starts at 1, so a click from a button not found in itemList falls into the video
        // case.
        int itemNo = 1;
        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].btn_buy == go)
            {
                itemNo = itemList[i].itemNo;
                break;
            }
        }
        switch(itemNo)
        {
            case 1:
                // The video reward is granted later, in the PlayVideo callback.
                if (KiwiCommon.Instance.IsAVailVideo())
                {
                    KiwiCommon.Instance.PlayVideo(PlayVideo);
                }
                else
                {
                    Defines.Popup(NoticePopup.TYPE.Confirm, Defines.CSVFormat(Defines.CSV.Game_Shop_NoVideo));
                }
                break;
            case 0:
                GoFacebook();
                break;
            case 2:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 9:
                // The item is only sent here; the grant comes later, when the PurchaseItemResult
                // event calls PurchaseResult.
                StoreBase store = UserData.Instance.storeBaseList.Find(StoreBase => StoreBase.ID == itemNo);
                EventManager.Broadcast(KiwiCommon.EVENT.PurchaseItem, store);
                break;

        }

    }
    
    void GoFacebook()
    {
        // Once isFBLike is set, the page does not open again and the reward is not repeated.
        if (UserData.Instance.isFBLike)
        {
            return;
        }
		Application.OpenURL("https://www.facebook.com/sample.gamepage/");
        StartCoroutine(IE_GoFacebook());
    }

    /// <summary>
    /// After one second this sets the like flag and passes StoreBase ID 0 through PurchaseResult,
    /// which grants its timed reward.
    /// </summary>
    IEnumerator IE_GoFacebook()
    {
        yield return new WaitForSeconds(1f);

        UserData.Instance.isFBLike = true;
        StoreBase store = UserData.Instance.storeBaseList.Find(StoreBase => StoreBase.ID == 0);

        PurchaseResult(store);
    }

    /// <summary>
    /// Grants the rate and time of StoreBase ID 1 only when isFinish is true; a video that did not
    /// finish gives nothing.
    /// </summary>
    void PlayVideo(bool isFinish)
    {
        if(isFinish)
        {
            Defines.PlaySFX("Buff");
            StoreBase store = UserData.Instance.storeBaseList.Find(StoreBase => StoreBase.ID == 1);
            UserData.Instance.reward_time = store.time;
            UserData.Instance.reward_rate = store.rate;
        }
    }

    /// <summary>
    /// Items 7 and 6 show the wait button once is10x or isNoBanner is set. Item 0 shows its
    /// optional complete button after the like. Every other item shows buy only while no reward
    /// time is left: reward_time 120 shows wait, and 0 shows buy.
    /// </summary>
    void UpdateButton()
    {
        for(int i = 0; i < itemList.Count; i++)
        {
            if(itemList[i].itemNo == 7)
            {
                itemList[i].btn_buy.SetActive(!UserData.Instance.is10x);
                itemList[i].btn_wait.SetActive(UserData.Instance.is10x);
            }
            else if(itemList[i].itemNo == 6)
            {
                itemList[i].btn_buy.SetActive(!UserData.Instance.isNoBanner);
                itemList[i].btn_wait.SetActive(UserData.Instance.isNoBanner);
            }
            else if(itemList[i].itemNo == 0)
            {
                if (UserData.Instance.isFBLike)
                {
                    itemList[i].btn_buy.SetActive(false);
                    itemList[i].btn_wait.SetActive(false);
                    if (itemList[i].btn_complete != null)
                    {
                        itemList[i].btn_complete.SetActive(true);
                    }
                }
                else
                {
                    itemList[i].btn_buy.SetActive(UserData.Instance.reward_time <= 0f);
                    itemList[i].btn_wait.SetActive(UserData.Instance.reward_time > 0f);
                    if (itemList[i].btn_complete != null)
                    {
                        itemList[i].btn_complete.SetActive(false);
                    }
                }
            }
            else
            {
                itemList[i].btn_buy.SetActive(UserData.Instance.reward_time <= 0f);
                itemList[i].btn_wait.SetActive(UserData.Instance.reward_time > 0f);
            }
        }

    }

    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        ClosePopup();
    }

    private void Update()
    {
        UpdateButton();
    }
}
