/*
 * Base class for the game scenes. Start wires the buttons, popup and fever events, and the
 * callbacks from the item manager, controller and sleep timer. It also sets the static isPlaying
 * flag. A press goes from GameController to TouchAction, then to the item manager, which calls
 * back into ResultItem; there combos, sleep and poison are handled. Subclasses override
 * ResultItem, GameOver and OpenPopup. OpenPopupList records open popups, and the back key closes
 * the top one.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


public class GameBase : MonoBehaviour
{
    public enum EVENT
    {
        POPUP_OPEN,
        POPUP_CLOSE,
        POPUP_CLOSED,
        QUICK_QUIT,
    }

    public enum POPUP_LIST
    {
        GUIDE,
        RESULT,
        PAUSE,
        BOSS_WIN,
        BOSS_LOSE,
    }


    protected bool isSleep = false;

    /// <summary>
    /// Static, so ComboUI and BossWeaponUI read it without a reference to the scene.
    /// </summary>
    public static bool isPlaying = false;

    public GameObject btn_guide;
    public GameObject btn_pause;

    public SleepUI sleepUI;

    public GameItemManagerBase itemManager;
    public GameController controller;
    public ComboUI comboUI;

    public GameObject icon_weapon;
    public UITexture tex_weapon;
    public UILabel lb_power;

    public PopupPause popupPause;
    public PopupGuide popupGuide;

    public AnimatedColor background;

    public EffectObject effectFever;

    /// <summary>
    /// Extra attack added to the player's power, copied from UserData at Start.
    /// </summary>
    protected int power_beyond = 0;

    protected bool isStart = false;


    protected PopupResult.KIND OverKind;


    protected List<APopup> OpenPopupList = new List<APopup>();


    void Awake()
    {
        System.GC.Collect();

        if (KiwiManager.Instance != null)
        {
            KiwiManager.Instance.uiCamera.touchClickThreshold = 100;
            KiwiManager.Instance.uiCamera.touchDragThreshold = 100;
        }
    }

    public virtual void Start()
    {
        // Emptied here and filled by the subclass's OpenPopup.
        OpenPopupList.Clear();

        UserData.Instance.SetVolumeMusic(1.0f);
        UserData.Instance.LoadEquipment(Defines.EQUIP_KIND.WEAPON, tex_weapon, lb_power);

        UIEventListener.Get(btn_guide).onClick = ClickGuide;
        UIEventListener.Get(btn_pause).onClick = ClickPause;
        EventManager.AddListener<POPUP_LIST>(EVENT.POPUP_OPEN, OpenPopup);
        EventManager.AddListener<APopup>(EVENT.POPUP_CLOSE, ClosePopup);
        EventManager.AddListener(EVENT.QUICK_QUIT, QuickQuit);

        itemManager.ResultAction = ResultItem;
        controller.TouchAction = TouchAction;
        sleepUI.FinishAction = FinishSleep;

        isStart = false;
        isPlaying = true;
        isSleep = false;

        power_beyond = UserData.Instance.power_beyond;
        // A bestscore of 0 opens the guide on the first play.
        if (UserData.Instance.bestscore == 0)
        {
            OpenPopup(POPUP_LIST.GUIDE);
        }

        EventManager.AddListener(ComboUI.EVENT.FEVER, StartFever);
        EventManager.AddListener(ComboUI.EVENT.FEVER_STOP, StopFever);
    }

    void ClickGuide(GameObject go)
    {
        if (!isPlaying)
            return;

        OpenPopup(POPUP_LIST.GUIDE);
    }

    void ClickPause(GameObject go)
    {
        if (!isPlaying)
            return;

        OpenPopup(POPUP_LIST.PAUSE);
    }

    protected virtual void StartFever()
    {
        if (!isPlaying)
            return;

        Defines.PlaySFX("FEVER_START");
        if (UserData.Instance.isEffect)
        {
            effectFever.gameObject.SetActive(true);
            background.color = Color.black;
            effectFever.PlayEmit();
        }

        itemManager.StartFever();
    }

    protected virtual void StopFever()
    {
        Defines.PlaySFX("FEVER_END");
        if (UserData.Instance.isEffect)
        {
            background.color = Color.white;
            effectFever.StopEmit();
        }

        itemManager.StopFever();
    }

    void FinishSleep()
    {
        isSleep = false;
    }

    public virtual void Update()
    {
        PlayTime();

        CheckQuit();
    }


    void PlayTime()
    {
        // Adds unscaled time, so play time keeps counting whatever Defines.timeScale is.
        UserData.Instance.playTime += Defines.timeUnScale;
    }

    // Android 뒤로가기 버튼을 눌렀을 때 체크
    void CheckQuit()
    {
        if (!Defines.HaveManager())
            return;
        if (KiwiManager.Instance.isLoaded == false)
            return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (LoadingUI.isActive)
                return;

            if (Defines.isEffect)
                return;

            if (KiwiManager.Instance.noticePopup.isActive)
                return;

            // Escape is the Android back key in Unity. It closes only the top popup, and does
            // nothing when no popup is listed.
            if (OpenPopupList.Count > 0)
            {
                CloseLastPopup();
            }
        }
    }

    void OnApplicationQuit()
    {
        // Records the quit time and forces a save when the application closes.
        UserData.Instance.quitTime = Defines.GetTimeNow();
        UserData.Instance.Save(true);
    }


    protected virtual void TouchAction(GameController.CONTROL control)
    {
        if (!isPlaying)
            return;

        // The first press starts the game even during sleep, but a press made while asleep does
        // not reach the item manager.
        if (!isStart)
            isStart = true;

        if (isSleep)
            return;

        if (control == GameController.CONTROL.LEFT)
            itemManager.LeftButton();
        else
            itemManager.RightButton();
    }

    protected virtual void ResultItem(ItemSeed.TYPE type)
    {
        if (!isPlaying)
            return;

        switch (type)
        {
            case ItemSeed.TYPE.NORMAL:
            case ItemSeed.TYPE.GEM:
            case ItemSeed.TYPE.CRITICAL:
                Defines.PlaySFX("ItemSuccess");
                comboUI.OnCombo(true);
                break;
            case ItemSeed.TYPE.POSION:
                Defines.PlaySFX("ItemPosion");
                comboUI.OnCombo(true);
                break;
            case ItemSeed.TYPE.SLEEP:
                if (UserData.Instance.isVibration)
                {
                    Handheld.Vibrate();
                }
                Defines.PlaySFX("SleepBlock");
                comboUI.OnCombo(false);
                // Stays set until sleepUI calls FinishSleep through FinishAction.
                isSleep = true;
                sleepUI.PlayTimer();
                break;
            case ItemSeed.TYPE.POISON:
                if (UserData.Instance.isVibration)
                {
                    Handheld.Vibrate();
                }
                // POISON sets a 120 recovery time and ends the game at once.
                UserData.Instance.recoveryTime = 120.0f;
                OverKind = PopupResult.KIND.POISON;
                GameOver();
                break;
        }
    }

    protected virtual void GameOver()
    {
    }

    protected virtual void QuickQuit()
    {
        GameOver();
    }

    public virtual void OpenPopup(POPUP_LIST popup)
    {
    }

    void CloseLastPopup()
    {
        if (OpenPopupList.Count == 0)
            return;

        int index = OpenPopupList.Count - 1;
        // A locked top popup stays open and blocks the popups beneath it from the back key.
        if (OpenPopupList[index].isLock == false)
        {
            OpenPopupList[index].Close();

            // Broadcast before RemoveAt, while the index still points at the popup being closed.
            EventManager.Broadcast<APopup>(EVENT.POPUP_CLOSED, OpenPopupList[index]);
            OpenPopupList.RemoveAt(index);
        }

        if(OpenPopupList.Count == 0)
        {
            Defines.backspacePopup = false;
            UserData.Instance.SetVolumeMusic(1.0f);
        }
    }

    public void ClosePopup(APopup popup)
    {
        // The argument is not used; it always closes the top listed popup.
        CloseLastPopup();
    }
}
