/*
 * Shows the five equipment slots, each with its level, picture and one stat label, plus a total
 * score. UpdateEquipmentAll rebuilds all of them and runs on Open and whenever UPDATE_EQUIPMENT is
 * broadcast. Clicking a slot stores its kind in Defines.select_equipment_kind, then opens the
 * upgrade popup.
 */
using UnityEngine;

public class MenuEquipment : MonoBehaviour {

	public enum EVENT
	{
		UPDATE_EQUIPMENT
	}

	public GameObject btn_main;
	public GameObject btn_help;

	public GameObject btn_helmet;
	public GameObject btn_shield;
	public GameObject btn_armor;
	public GameObject btn_weapon;
	public GameObject btn_boots;

	public UITexture tex_helmet;
	public UITexture tex_shield;
	public UITexture tex_armor;
	public UITexture tex_weapon;
	public UITexture tex_boots;

	public UILabel lb_helmet;
	public UILabel lb_shield;
	public UILabel lb_armor;
	public UILabel lb_weapon;
	public UILabel lb_boots;

	public UILabel lb_score;

	public UILabel lb_weapon_power;
	public UILabel lb_critical_power;
	public UILabel lb_health_power;
	public UILabel lb_lifesteal_power;
	public UILabel lb_durability_power;

	void Start () {
	
		EventManager.AddListener(EVENT.UPDATE_EQUIPMENT, UpdateEquipmentAll);
		
		UIEventListener.Get(btn_helmet).onClick = ClickEquip;
		UIEventListener.Get(btn_shield).onClick = ClickEquip;
		UIEventListener.Get(btn_armor).onClick = ClickEquip;
		UIEventListener.Get(btn_weapon).onClick = ClickEquip;
		UIEventListener.Get(btn_boots).onClick = ClickEquip;

		UIEventListener.Get(btn_main).onClick = ClickMain;
		UIEventListener.Get(btn_help).onClick = ClickHelp;
	}

	/// <summary>
	/// Does not write lastMenu, so ClickMain returns to whichever of lobby or boss wrote it last.
	/// </summary>
	public void Open(){
		UpdateEquipmentAll();
	}

	void ClickEquip(GameObject go){
		if( go == btn_helmet ){
			Defines.select_equipment_kind = Defines.EQUIP_KIND.HELMET;	
		}else if( go == btn_shield ){
			Defines.select_equipment_kind = Defines.EQUIP_KIND.SHIELD;
		}else if( go == btn_armor ){
			Defines.select_equipment_kind = Defines.EQUIP_KIND.ARMOR;
		}else if( go == btn_weapon ){
			Defines.select_equipment_kind = Defines.EQUIP_KIND.WEAPON;
		}else if( go == btn_boots ){
			Defines.select_equipment_kind = Defines.EQUIP_KIND.BOOTS;
		}

		EventManager.Broadcast<LobbyManager.POPUP_LIST>(LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.UPGRADE_EQUIPMENT);
	}

	void ClickMain(GameObject go){
		Defines.PlaySFX("Click");
		EventManager.Broadcast<LobbyManager.MENU_LIST>( LobbyManager.EVENT.MENU_OPEN, UserData.Instance.lastMenu);
	}

	void ClickHelp(GameObject go){
		EventManager.Broadcast<LobbyManager.POPUP_LIST>( LobbyManager.EVENT.POPUP_OPEN, LobbyManager.POPUP_LIST.EQUIPMENT_GUIDE);
	}

	public void UpdateEquipmentAll(){

		// Example: power 120, power_beyond 0, helmet 3, shield 2, armor 1 and boots 4 give a score
		// of 130.
		int sum = UserData.Instance.power + UserData.Instance.power_beyond
			+ UserData.Instance.helmet + UserData.Instance.shield + UserData.Instance.armor + UserData.Instance.boots;

		lb_score.text = string.Format( "{0}", sum );

		UpdateEquipment( Defines.EQUIP_KIND.HELMET, UserData.Instance.helmet );
		UpdateEquipment( Defines.EQUIP_KIND.SHIELD, UserData.Instance.shield );
		UpdateEquipment( Defines.EQUIP_KIND.ARMOR, UserData.Instance.armor );
		// The weapon slot shows power as its level.
		UpdateEquipment( Defines.EQUIP_KIND.WEAPON, UserData.Instance.power );
		UpdateEquipment( Defines.EQUIP_KIND.BOOTS, UserData.Instance.boots );
	}

	/// <summary>
	/// Each kind picks its texture, label, image path prefix and one stat label. The image file is
	/// the prefix plus the level padded to three digits, so a helmet at 5 loads
	/// Image/Helmets/hm__005.
	/// </summary>
	public void UpdateEquipment( Defines.EQUIP_KIND kind, int power ){

		string path = string.Empty;
		
		UITexture tex = null;
		UILabel lb = null;

		switch( kind ){
		case Defines.EQUIP_KIND.HELMET:
			tex = tex_helmet;
			lb = lb_helmet;
			path = "Image/Helmets/hm__";			
			lb_critical_power.text = string.Format( "{0}%", UserData.Instance.GetPower(kind) );
			break;
		case Defines.EQUIP_KIND.SHIELD:
			tex = tex_shield;
			lb = lb_shield;
			path = "Image/Shields/sh_";			
			// Shows current durability over GetPower for the shield, for example "12 / 20".
			lb_durability_power.text = string.Format( "{0} / {1}", UserData.Instance.durability, UserData.Instance.GetPower(kind) );
			break;
		case Defines.EQUIP_KIND.ARMOR:			
			tex = tex_armor;
			lb = lb_armor;
			path = "Image/Armors/ar__";
			lb_health_power.text = string.Format( "{0}", UserData.Instance.GetPower(kind) );
			break;
		case Defines.EQUIP_KIND.WEAPON:
			tex = tex_weapon;
			lb = lb_weapon;
			path = "Image/Weapons/w_";
			lb_weapon_power.text = string.Format( "{0}", UserData.Instance.GetPower(kind) );
			break;
		case Defines.EQUIP_KIND.BOOTS:
			tex = tex_boots;
			lb = lb_boots;
			path = "Image/Boots/bt__";
			lb_lifesteal_power.text = string.Format( "{0}", UserData.Instance.GetPower(kind) );
			break;
		}

		tex.mainTexture = Resources.Load<Texture2D>( string.Format( "{0}{1:D3}", path, power ) );
		lb.text = string.Format("+{0}", power);
	}
}
