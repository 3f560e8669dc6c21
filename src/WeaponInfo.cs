/*
 * Shows the equipped weapon, its power, the best score and the durability bar. Start loads the
 * weapon, plays the best-score effect when the best score has changed, and places the slider at
 * the previous durability. Every frame, Update slides the bar toward the current durability and
 * refreshes the percentage label. durabilityOld records where the bar last settled and is brought
 * up to durability once the bar reaches it.
 */
using UnityEngine;

using DG.Tweening;

public class WeaponInfo : MonoBehaviour
{
	public enum EVENT
	{
		UPDATE_WEAPON,
	};


    public UILabel lb_power;
    public UILabel lb_durability;
    public UISlider slider_durability;

    public NumberUI scoreN;
    public UITexture tex_weapon;

    void LoadWeapon()
    {
        UserData.Instance.LoadEquipment(Defines.EQUIP_KIND.WEAPON, tex_weapon, lb_power);
    }


    void Start()
    {
        EventManager.AddListener(EVENT.UPDATE_WEAPON, LoadWeapon);


        LoadWeapon();
        UpdateBestScore();

        // At full durability, the bar starts full rather than at the old value.
        if(UserData.Instance.durability == UserData.Instance.GetDurabilityMax())
        {
            UserData.Instance.durabilityOld = UserData.Instance.GetDurabilityMax();
        }

        float value = (float)UserData.Instance.durabilityOld / (float)UserData.Instance.GetDurabilityMax();
        slider_durability.value = value;
    }

    void UpdateBestScore()
    {
        scoreN.holdvalue = UserData.Instance.bestscoreOld;
        scoreN.value = UserData.Instance.bestscore;

        // A changed best score plays a sound and a punch effect; bestscoreOld is then set to
        // bestscore, so the effect fires once per new best.
        if(UserData.Instance.bestscoreOld != UserData.Instance.bestscore)
        {
            Defines.PlaySFX("BestScore");

            scoreN.transform.DOPunchScale(VectorUtil.scale2D(1.01f), 0.5f, 1, 0.1f);


            // The review prompt is offered once, the first time the best score reaches 1000;
            // isReview is set before the player answers, so declining also stops further prompts.
            if(UserData.Instance.bestscore >= 1000 && UserData.Instance.isReview == false)
            {
                UserData.Instance.isReview = true;
                Defines.Popup(NoticePopup.TYPE.YesOrNo, Defines.CSVFormat(Defines.CSV.Game_ReviewPopup)).YesFunction = GoReview;
            }

        }
        UserData.Instance.bestscoreOld = UserData.Instance.bestscore;
    }

    void GoReview()
    {
        // Saves before leaving the app for the store page.
        UserData.Instance.Save(true);
        Application.OpenURL("market://details?id=me.dalralia.WK");
    }

    void UpdateDurability()
    {
        int max = UserData.Instance.GetDurabilityMax();
        // Durability is clamped to 0..max before the percentage is computed; for example, 37 of 50
        // gives 0.74 and shows 74%, and the cast truncates, so 0.999 shows 99%.
        if(UserData.Instance.durability > max)
        {
            UserData.Instance.durability = max;
        }
        if(UserData.Instance.durability < 0)
        {
            UserData.Instance.durability = 0;
        }

        float fvalue = (float)UserData.Instance.durability / (float)max;
        int value = (int)(fvalue * 100);
        lb_durability.text = string.Format("{0}%", value);
    }

    void UpdateSlider()
    {
        float value = (float)UserData.Instance.durability / (float)UserData.Instance.GetDurabilityMax();

        if(UserData.Instance.durability == UserData.Instance.durabilityOld)
        {
            slider_durability.value = value;
            return;
        }

        float oldvalue = (float)UserData.Instance.durabilityOld / (float)UserData.Instance.GetDurabilityMax();


        // The bar moves 0.5 times Defines.timeScale per frame toward the target and snaps to it
        // once it passes. For example, going from 0.8 down to 0.5, it keeps dropping until it
        // reaches 0.5, and only then does durabilityOld catch up.
        if(value > oldvalue)
        {
            slider_durability.value += Defines.timeScale * 0.5f; 
            if(slider_durability.value >= value)
            {
                slider_durability.value = value;
                UserData.Instance.durabilityOld = UserData.Instance.durability;
            }
        }
        else
        {
            slider_durability.value -= Defines.timeScale * 0.5f; 
            if(slider_durability.value <= value)
            {
                slider_durability.value = value;
                UserData.Instance.durabilityOld = UserData.Instance.durability;
            }
        }
    }


    void Update()
    {
        UpdateSlider();
        UpdateDurability();
    }

    
}
