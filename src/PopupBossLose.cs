/*
 * Shown after a boss loss. It displays the stage number, the boss image and the boss's remaining
 * HP as both a bar and text. Close plays a click and returns to the lobby; share calls SharePhoto.
 */
using UnityEngine;

public class PopupBossLose : APopup
{

    public GameObject btn_close;
    public GameObject btnShare;

    public UITexture tex_boss;
    public UILabel lb_stage;
    public UILabel lb_boss_hp;
    public UISlider slider_boss_hp;

    public void SetData(int stage, int hp, int hpMax)
    {
        lb_stage.text = stage.ToString();
        // The stage is padded to three digits, so stage 7 loads Image/Boss/enemy_007.
        tex_boss.mainTexture = Resources.Load<Texture2D>(string.Format("Image/Boss/enemy_{0:D3}", stage));
        tex_boss.MakePixelPerfect();
        // The float casts avoid integer division, which would give 0 for any hp below hpMax: 250
        // of 1000 gives 0.25.
        float value = (float)hp / (float)hpMax;
        slider_boss_hp.value = value;
        lb_boss_hp.text = string.Format("{0} / {1}", hp, hpMax);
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
