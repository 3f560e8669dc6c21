/*
 * End-of-game popup. SetType shows one of three banners by KIND, then fills the score counter
 * after 0.5 s and the coin counter 0.5 s after that. Start wires both close buttons to the lobby
 * and the share button to SharePhoto, and shows the equipped weapon and power.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupResult : APopup
{
    public enum KIND
    {
        GAME_OVER,
        TIME_OUT,
        POISON
    }
    public GameObject btn_close;
    public GameObject btn_close2;
    public GameObject goGameOver;
    public GameObject goTimeOut;
    public GameObject goPoison;

    public GameObject btnShare;
    public NumberUI scoreN;
    public NumberLongUI coinN;

    public UITexture tex_weapon;
    public UILabel lb_power;

    /// <summary>
    /// Kept so IE_React can read them after its delays.
    /// </summary>
    long score;
    long coin;

    ///////////////////////////////////////////////////////
    // UI
    public void Start()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
        UIEventListener.Get(this.btn_close2).onClick = ClickClose;
        UIEventListener.Get(this.btnShare).onClick = ClickShare;
        scoreN.Initialize();
        coinN.Initialize();
        // lb_power gets "+power" first and is then passed with the weapon texture to
        // LoadEquipment.
        lb_power.text = string.Format("+{0}", UserData.Instance.power);
        UserData.Instance.LoadEquipment(Defines.EQUIP_KIND.WEAPON, tex_weapon, lb_power);
    }
    void ClickShare(GameObject go)
    {
        KiwiCommon.Instance.SharePhoto();
    }
    void ClickClose(GameObject go)
    {
        Defines.PlaySFX("Click");
        KiwiManager.Instance.Go(KiwiManager.SceneName.SceneLobby);
    }
    public void SetType(KIND kind, long score, long coin)
    {
        this.score = score;
        this.coin = coin;

        // Each banner compares against a different kind, so exactly one of the three is shown.
        goGameOver.SetActive(kind == KIND.GAME_OVER);
        goTimeOut.SetActive(kind == KIND.TIME_OUT);
        goPoison.SetActive(kind == KIND.POISON);

        StartCoroutine(IE_React());
    }
    IEnumerator IE_React()
    {
        yield return new WaitForSeconds(0.5f);
        scoreN.value = score;

        yield return new WaitForSeconds(0.5f);
        coinN.value = coin;
    }
}
