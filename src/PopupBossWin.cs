/*
 * Shown after a boss win. It displays the stage number, the boss image and the gem reward counter.
 * Close plays a click and returns to the lobby; share calls SharePhoto.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupBossWin : APopup
{
    public GameObject btn_close;
    public GameObject btnShare;

    public UITexture tex_boss;
    public UILabel lb_stage;
    public NumberLongUI gem_N;

    public void SetData(int stage, int reward_gem)
    {
        lb_stage.text = stage.ToString();
        tex_boss.mainTexture = Resources.Load<Texture2D>(string.Format("Image/Boss/enemy_{0:D3}", stage));
        tex_boss.MakePixelPerfect();
        // holdvalue is reset to 0, then value is set now and set again to the same reward one
        // second later by IE_React.
        gem_N.holdvalue = 0;
        gem_N.value = reward_gem;
        StartCoroutine(IE_React(reward_gem));
    }
    IEnumerator IE_React(int gem)
    {
        yield return new WaitForSeconds(1);

        gem_N.value = gem;
    }
    ///////////////////////////////////////////////////////
    // UI
    public void Start()
    {
        UIEventListener.Get(this.btn_close).onClick = ClickClose;
        UIEventListener.Get(this.btnShare).onClick = ClickShare;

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
}
