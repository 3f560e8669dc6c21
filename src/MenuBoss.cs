/*
 * Shows the boss menu: stage number, boss picture, and HP, attack and reward from CSVData. When
 * boss_stage differs from boss_stage_old, Open shows the old boss, opens the blank popup, hides
 * the UI and plays the new-boss animation. Its ChangeBoss event swaps in the new boss, and ShowUI
 * records the stage as seen, saves, closes the blank popup and restores the buttons. Beyond the
 * last Boss row it shows an ending view instead.
 */
using UnityEngine;

public class MenuBoss : MonoBehaviour {

	public GameObject btn_main;
	public GameObject btn_battle;
	public GameObject btn_equipment;

	public UILabel lb_stage;
	public UITexture tex_boss;

	public UILabel lb_boss_hp;
	public UILabel lb_boss_power;
	public UILabel lb_boss_reward;

	public Animation anim_new_boss;
	public AnimationEventListener animEvent;

	public GameObject bossUI;
	public GameObject goBoss;
	public GameObject goEnding;

	BossBase boss_base;
	int stage;

	// Use this for initialization
	void Start () {

		UIEventListener.Get(btn_main).onClick = ClickMain;
		UIEventListener.Get(btn_battle).onClick = ClickBattle;
		UIEventListener.Get(btn_equipment).onClick = ClickEquipment;
		animEvent.CallString = OnAnimEvent;
	}

	void OnAnimEvent(string result){
		switch (result) {
		case "ChangeBoss":
			UpdateBoss( UserData.Instance.boss_stage );
			break;
		case "ShowUI":
			// Making the two stages equal and saving lets later Open calls skip the animation for
			// this stage.
			UserData.Instance.boss_stage_old = UserData.Instance.boss_stage;
			UserData.Instance.Save(true);
			bossUI.SetActive(true);
			EventManager.Broadcast(PopupBlank.EVENT.CLOSE);
			SetVisibleButton( true );
			break;
		}
	}

	public void Open(){
		UserData.Instance.lastMenu = LobbyManager.MENU_LIST.BOSS;

		// A stage above the Boss row count, for example 21 with 20 rows, shows the ending.
		if( UserData.Instance.boss_stage > CSVData.GetListCount(CSVData.KEY.Boss) ){
			goEnding.SetActive( true );
			goBoss.SetActive( false );
			lb_stage.text = "END";
		}else{

			goEnding.SetActive( false );
			goBoss.SetActive( true );

            if( UserData.Instance.boss_stage_old != UserData.Instance.boss_stage ){
				UpdateBoss( UserData.Instance.boss_stage_old );
				EventManager.Broadcast<LobbyManager.POPUP_LIST>( LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.BLANK );
				bossUI.SetActive( false );
				SetVisibleButton( false );
				anim_new_boss.Play();

				Defines.PlaySFX("BossChange");
			}else{
            	UpdateBoss( UserData.Instance.boss_stage );
			}
		}
	}

	void SetVisibleButton(bool isVisible){
		btn_battle.SetActive(isVisible);
		btn_equipment.SetActive(isVisible);
		btn_main.SetActive(isVisible);
	}

	void UpdateBoss( int stage ){
		// Skips reloading when the stage is unchanged; the field starts at 0, so the first call
		// loads for any other stage.
		if( this.stage != stage ){
			lb_stage.text = stage.ToString();
			this.stage = stage;
			// Pads the stage to three digits, so stage 7 loads Image/Boss/enemy_007.
			tex_boss.mainTexture = Resources.Load<Texture2D>( string.Format("Image/Boss/enemy_{0:D3}", this.stage ));
			tex_boss.MakePixelPerfect();
			boss_base = CSVData.GetBossData(this.stage);

			lb_boss_hp.text = Defines.ReplacePrice(boss_base.HP);
			lb_boss_power.text = Defines.ReplacePrice(boss_base.Attack);
			lb_boss_reward.text = Defines.ReplacePrice(boss_base.Reward);
		}
	}
	
	void ClickMain(GameObject go){
		Defines.PlaySFX("Click");
		EventManager.Broadcast<LobbyManager.MENU_LIST>( LobbyManager.EVENT.MENU_OPEN, LobbyManager.MENU_LIST.LOBBY);
	}

	void ClickBattle(GameObject go){
		// 보스전 시작~
		KiwiManager.Instance.Go( KiwiManager.SceneName.SceneBoss );
	}

	void ClickEquipment(GameObject go){
		EventManager.Broadcast<LobbyManager.MENU_LIST>( LobbyManager.EVENT.MENU_OPEN, LobbyManager.MENU_LIST.EQUIPMENT);
	}
}
