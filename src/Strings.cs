/*
 * Maps game ids and consumable types to sprite names, resource names and on-screen text. Sprite
 * and resource names are fixed strings returned from switch or if chains; display text comes from
 * Localization.instance, so CSName and the Tutor methods need that instance to exist when called.
 * Unknown inputs give string.Empty, except in CharSqu, which falls back to a sprite.
 */
using UnityEngine;

[System.Serializable]
public class Strings {
	[System.Serializable]
	public class SpriteNames {
		/// <summary>
		/// Ids 0 to 4 map to sprites 01 to 05 in order, while id 5 gives the 07 sprite and id 6 the
		/// 06 sprite; any other id, negatives included, gives the id 0 sprite.
		/// </summary>
		public static string CharSqu(int id)
		{
			if (id == 0) return "ui_Character_small_01";
			if (id == 1) return "ui_Character_small_02";
			if (id == 2) return "ui_Character_small_03";
			if (id == 3) return "ui_Character_small_04";
			if (id == 4) return "ui_Character_small_05";
			if (id == 5) return "ui_Character_small_07";
			if (id == 6) return "ui_Character_small_06";
			
			return "ui_Character_small_01";
		}

		public static string itemSelectionBG(bool selected)
		{
		    return selected ? "ui_itemsetect_box_selected" : "ui_itemsetect_box";
		}
		
		public static string Consumable(Values.CS_TYPE type)
		{
			switch(type)
			{
				case Values.CS_TYPE.All_in_one: return "ui_booster_All";
				case Values.CS_TYPE.Boost: return "ui_booster_Sprint";
				case Values.CS_TYPE.Score: return "ui_booster_Score";
				case Values.CS_TYPE.Exp: return "ui_booster_EXP_2x";
				case Values.CS_TYPE.Powerup: return "ui_booster_PowerUp Duration";
				case Values.CS_TYPE.Color: return "ui_booster_Coin";
				case Values.CS_TYPE.Wing: return "ui_booster_Wing";
				case Values.CS_TYPE.Gold: return "ui_booster_Money";
				default: return string.Empty;
			}
		}
	}

	/// <summary>
	/// Fills the localized template with a fixed number per type, so Boost formats 500 into
	/// start_dash_m and Exp formats 20 into add_exp_percent; All_in_one and Wing are plain lookups.
	/// </summary>
	public static string CSName(Values.CS_TYPE type)
	{
		switch(type)
		{
			case Values.CS_TYPE.All_in_one: return Localization.instance.Get("all_in_one");
			case Values.CS_TYPE.Boost: return string.Format( Localization.instance.Get("start_dash_m"), 500 );
			case Values.CS_TYPE.Color: return string.Format( Localization.instance.Get("add_colorcoin_percent"), 10f );
			case Values.CS_TYPE.Exp: return string.Format( Localization.instance.Get("add_exp_percent"), 20f );
			case Values.CS_TYPE.Gold: return string.Format( Localization.instance.Get("add_gold_percent"), 10f );
			case Values.CS_TYPE.Powerup: return string.Format( Localization.instance.Get("add_items_rate_percent"), 10f );
			case Values.CS_TYPE.Score: return string.Format( Localization.instance.Get("add_score_percent"), 10f );
			case Values.CS_TYPE.Wing: return Localization.instance.Get("Wing");
			default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Character numbers start at 1 here, unlike CharSqu's 0-based ids; 0 or anything above 7 gives
	/// an empty name.
	/// </summary>
	public static string CharResrouceName(int charNum) {
		switch(charNum) {
			case 1:
				return "Uran";
			case 2:
				return "Lyre";
			case 3:
				return "Leo";
			case 4:
				return "Hyakkimaru";
			case 5:
				return "Black Jack";
			case 6:
				return "Sharaku";
			case 7:
				return "Dororo";
			default:
				return string.Empty;
		}
	}
	
	public static string TutorTilt() {
		return Localization.instance.Get("tutorial_shift");
	}
	
	public static string TutorJump() {
		return Localization.instance.Get("tutorial_jump");
	}

	public static string TutorSlide() {
		return Localization.instance.Get("tutorial_slide");
	}
	
	public static string TutorTurn() {
		return Localization.instance.Get("tutorial_turn");
	}
}
