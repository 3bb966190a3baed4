/*
 * Builds the character, equipment, draw, shop and energy panels, each through Open, its own
 * controls and a closing Close that adds the UIViewComponent. All panels but the draw result carry
 * the TopBar and end with a Back button before Close. The gem and coin shops are the only panels
 * whose size depends on data: PackCount reads the price file and gives how many Pack rows each
 * loop builds, and each row's index ties it to one price entry. Shop rows and the energy buy
 * button are assembled by hand from a Collider, their own script and a UIButton instead of a
 * MenuBtn.
 */
using UnityEngine;
using System.Collections.Generic;
using Make = Build;

/// <summary>The character, equipment and shop panels of the game scene.</summary>
public static partial class GameUI {

	/// <summary>
	/// How many prices the entry id of the price file has (index 0 and its secondary prices): the
	/// rows of the gem ("gem") and coin ("gold") shops, each addressing PriceController.Gem()/Gold()
	/// by index.
	/// </summary>
	static int PackCount(string id) {
		// The resource is loaded and parsed again on every call, once for the gem shop and once
		// for the coin shop; it must load, since file.text is read without a check.
		TextAsset file = Resources.Load("settings.unity3d/price_info", typeof(TextAsset)) as TextAsset;
		// The first entry whose ID matches returns its Size; later entries with the same ID are
		// never reached.
		foreach(PricePri p in ESXMLSerializer.Deserialize<List<PricePri>>(file.text)) {
			if(p.ID == id) {
				return p.Size;
			}
		}
		// No matching entry gives 0, and the shop loop then builds no rows.
		return 0;
	}

	/// <summary>
	/// UI/Character: PrevBtn/NextBtn (select_prev_char/select_next_char), SelectBtn (select_char),
	/// UnlockBtn (unlock_char), LevelUpBtn (lv_char), InfoBtn (select_char_info).
	/// </summary>
	static void Character(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Character");
		CharacterViewController ch = panel.AddComponent<CharacterViewController>();
		TopBar(panel);
		ch.nameLabel = Make.Label(panel, "Name");
		ch.lvLabel = Make.Label(panel, "Level");
		ch.gradeLabel = Make.Label(panel, "Grade");
		ch.playerMultiplierLabel = Make.Label(panel, "MaxLevel");
		ch.skillLabel = Make.Label(panel, "Skill");

		// Prev, Next, Select and Unlock are UIBtns with a UISprite and UIButton; Info and LevelUp
		// are plain MenuBtns.
		ch.prevBtn = UIBtn(panel, "PrevBtn", MenuBtnType.select_prev_char);
		ch.nextBtn = UIBtn(panel, "NextBtn", MenuBtnType.select_next_char);
		ch.infoBtn = Btn(panel, "InfoBtn", MenuBtnType.select_char_info);

		ch.selectBtn = UIBtn(panel, "SelectBtn", MenuBtnType.select_char);
		ch.selectBtnLabel = Make.Label(ch.selectBtn.gameObject, "Label");

		ch.price2Btn = UIBtn(panel, "UnlockBtn", MenuBtnType.unlock_char);
		// The price icon and label are children of the UnlockBtn object, so they lie under its
		// path.
		ch.priceIcon = Make.Sprite(ch.price2Btn.gameObject, "Icon");
		ch.price2Label = Make.Label(ch.price2Btn.gameObject, "Price");

		ch.lvBtn = Btn(panel, "LevelUpBtn", MenuBtnType.lv_char);
		Back(panel);
		Close(panel, UIViewType.Character);
	}

	/// <summary>UI/Equipments: the attribute rows in List/Grid (row 0 is the scene's own row); DrawBtn (to_draw_equ).</summary>
	static void Equipments(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Equipments");
		EquipmentsViewController equ = panel.AddComponent<EquipmentsViewController>();
		TopBar(panel);
		equ.scrollView = Make.Add<UIScrollView>(panel, "List");
		equ.grid = Make.Add<UIGrid>(equ.scrollView.gameObject, "Grid");
		// Each grid row takes 120 units of height.
		equ.grid.cellHeight = 120f;
		equ.item = EquipmentRow(equ.grid.gameObject);
		Btn(panel, "DrawBtn", MenuBtnType.to_draw_equ);
		Back(panel);
		Close(panel, UIViewType.Equipments);
	}

	static GameObject EquipmentRow(GameObject parent) {
		// Named "0" and built as a child of the grid; its background is a UISprite on the row
		// object itself, while the other sprites and labels are children.
		GameObject row = Make.Obj("0", parent);
		EquipmentItemViewController it = row.AddComponent<EquipmentItemViewController>();
		it.bgSpr = row.AddComponent<UISprite>();
		it.iconBgSpr = Make.Sprite(row, "IconBg");
		it.iconBgGridSpr = Make.Sprite(row, "IconGrid");
		it.iconSpr = Make.Sprite(row, "Icon");
		it.gradeSpr = Make.Sprite(row, "Grade");
		it.nameLabel = Make.Label(row, "Name");
		it.descLabel = Make.Label(row, "Desc");
		it.lvDescLabel = Make.Label(row, "Level");
		it.mulDescLabel = Make.Label(row, "MaxLevel");
		// lockerObj keeps the GameObject of the Locker sprite, not the sprite.
		it.lockerObj = Make.Sprite(row, "Locker").gameObject;
		return row;
	}

	/// <summary>UI/Draw_equ: NormalBtn, PremiumBtn, PremiumGemBtn (start_draw_equ) with their prices.</summary>
	static void DrawEqu(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Draw_equ");
		DrawEquipmentsViewController draw = panel.AddComponent<DrawEquipmentsViewController>();
		TopBar(panel);
		// All three buttons send start_draw_equ and differ only in the parameter, given as the
		// text "0", "1" or "2" with type _int; each price label is a child of its button.
		draw.nrmBtn = Btn(panel, "NormalBtn", MenuBtnType.start_draw_equ, "0", MenuBtnPrmType._int);
		draw.nrmPrice = Make.Label(draw.nrmBtn.gameObject, "Price");
		draw.preBtn = Btn(panel, "PremiumBtn", MenuBtnType.start_draw_equ, "1", MenuBtnPrmType._int);
		draw.prePrice = Make.Label(draw.preBtn.gameObject, "Price");
		draw.preBtn_gem = Btn(panel, "PremiumGemBtn", MenuBtnType.start_draw_equ, "2", MenuBtnPrmType._int);
		draw.prePrice_gem = Make.Label(draw.preBtn_gem.gameObject, "Price");
		Back(panel);
		Close(panel, UIViewType.Draw_equ);
	}

	/// <summary>UI/Draw_equ_result: the drawn item and its message; OkBtn (pop_view).</summary>
	static void DrawEquResult(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Draw_equ_result");
		DrawEquipmentsResultViewController res = panel.AddComponent<DrawEquipmentsResultViewController>();
		GameObject anim = Make.Obj("Anim", panel);
		// action plays group 0 on Anim and its children; of those, only IconEff has a tween, a
		// fade from 0 to 1.
		res.action = PlayTween(anim, anim, 0);
		res.drawnSpr = Make.Sprite(anim, "Icon");
		res.drawnSprEff = Make.Sprite(anim, "IconEff");
		Fade(res.drawnSprEff.gameObject, 0f, 1f);
		res.drawnGradeSpr = Make.Sprite(anim, "Grade");
		res.message = Make.Label(panel, "Message");
		MenuBtn ok = Btn(panel, "OkBtn", MenuBtnType.pop_view);
		ok.isBackBtn = true;
		Close(panel, UIViewType.Draw_equ_result);
	}

	/// <summary>UI/Gem: AddGemsBtn rows Pack0..; CoinsBtn (to_coins).</summary>
	static void Gem(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Gem");
		GemsViewController gems = panel.AddComponent<GemsViewController>();
		TopBar(panel);
		gems.offerPanel = Make.Obj("Offer", panel);
		// n is read once, before the first row; with 3 gem entries the rows are Pack0 to Pack2
		// with index 0 to 2.
		for(int i = 0, n = PackCount("gem"); i < n; i++) {
			GameObject go = Make.Obj("Pack" + i, panel);
			// Each row carries a Collider, its AddGemsBtn and a UIButton, with no MenuBtn; index i
			// selects the price entry the row shows.
			go.AddComponent<Collider>();
			AddGemsBtn btn = go.AddComponent<AddGemsBtn>();
			go.AddComponent<UIButton>();
			btn.index = i;
			btn.gemLabel = Make.Label(go, "Gems");
			btn.priceLabel = Make.Label(go, "Price");
		}
		Btn(panel, "CoinsBtn", MenuBtnType.to_coins);
		Back(panel);
		Close(panel, UIViewType.Gem);
	}

	/// <summary>UI/Coin: ExchangeCoinsBtn rows Pack0..; GemsBtn (to_gems).</summary>
	static void Coin(GameObject uiRoot) {
		// Coin has no view controller of its own; the TopBar and the rows carry its content.
		GameObject panel = Open(uiRoot, "Coin");
		TopBar(panel);
		for(int i = 0, n = PackCount("gold"); i < n; i++) {
			GameObject go = Make.Obj("Pack" + i, panel);
			go.AddComponent<Collider>();
			ExchangeCoinsBtn btn = go.AddComponent<ExchangeCoinsBtn>();
			go.AddComponent<UIButton>();
			btn.index = i;
			btn.goldLabel = Make.Label(go, "Gold");
			btn.priceLabel = Make.Label(go, "Price");
		}
		Btn(panel, "GemsBtn", MenuBtnType.to_gems);
		Back(panel);
		Close(panel, UIViewType.Coin);
	}

	/// <summary>UI/Energy: the hearts and BuyBtn (AddEnergyBtn, 20 gems for 5 hearts).</summary>
	static void Energy(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Energy");
		EnergyViewController en = panel.AddComponent<EnergyViewController>();
		TopBar(panel);
		// Five heart sprites, Heart1 to Heart5, each starting as ui_icon_energy_on.
		en.energySpr = Hearts(panel);
		en.energyLabel = Make.Label(panel, "EnergyLabel");
		// BuyBtn is built by hand with AddEnergyBtn in place of a MenuBtn, so it has no
		// MenuBtnType and is not a back button; Back below is the panel's Escape button.
		GameObject buy = Make.Obj("BuyBtn", panel);
		buy.AddComponent<Collider>();
		AddEnergyBtn add = buy.AddComponent<AddEnergyBtn>();
		buy.AddComponent<UIButton>();
		add.priceLabel = Make.Label(buy, "Price");
		Back(panel);
		Close(panel, UIViewType.Energy);
	}
}
