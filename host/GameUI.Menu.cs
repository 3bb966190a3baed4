/*
 * Builds the menu panels of the game scene under the UI root, and every panel follows one pattern.
 * Open makes the panel and a view controller is added to it. Its labels, sprites, sliders and
 * buttons are then made as children and stored in the controller's fields. Close ends it with the
 * panel's UIViewType. Buttons get a MenuBtnType, and some get a string parameter holding a stage
 * number or a consumable ID. List rows for the ranking, mail and missions are built as standalone
 * objects and passed through Template before the controller stores them as its row item.
 */
using UnityEngine;
using Make = Build;

/// <summary>The menu panels of the game scene: main menu, stage select, consumables, options, mail, gift.</summary>
public static partial class GameUI {

	/// <summary>
	/// The two arrays are parallel. Index i gives a button named csNames[i] whose parameter is
	/// csIds[i]. The last one, cs_all, is the only one using select_GA.
	/// </summary>
	static readonly string[] csIds = { "cs_wing", "cs_bst", "cs_gold", "cs_exp", "cs_s", "cs_color", "cs_pu", "cs_all" };
	static readonly string[] csNames = { "Wing", "Boost", "Gold", "Exp", "Score", "Color", "Powerup", "AllInOne" };

	/// <summary>
	/// UI/Title_Main: the main menu (MainViewController) with the top bar; OptionBtn (to_option,
	/// also Menu).
	/// </summary>
	static void TitleMain(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Title_Main");
		MainViewController main = panel.AddComponent<MainViewController>();
		TopBar(panel);

		main.energySpr = Hearts(panel);
		main.energyLabel = Make.Label(panel, "EnergyLabel");
		main.charSpr = Make.Sprite(panel, "CharSpr");

		main.messageObj = Make.Obj("MailBadge", panel);
		main.messageLabel = Make.Label(main.messageObj, "Count");
		main.giftObj = Make.Obj("GiftBadge", panel);
		main.giftLabel = Make.Label(main.giftObj, "Count");
		main.giftBar = Make.Sprite(panel, "GiftBar");

		// The ranking is a scroll view with a Grid child laid out in 100-unit rows. RankingItem
		// builds the row it is given as its item.
		main.rankingScrollView = Make.Add<UIScrollView>(panel, "Ranking");
		main.rankingGrid = Make.Add<UIGrid>(main.rankingScrollView.gameObject, "Grid");
		main.rankingGrid.cellHeight = 100f;
		main.rankingItem = Template(RankingItem());

		Btn(panel, "StageSelectBtn", MenuBtnType.to_stage_select);
		Btn(panel, "CharacterBtn", MenuBtnType.to_character);
		Btn(panel, "EquipmentsBtn", MenuBtnType.to_equ);
		Btn(panel, "MailBtn", MenuBtnType.to_mail);
		Btn(panel, "GiftBtn", MenuBtnType.to_gift);
		Btn(panel, "GemsBtn", MenuBtnType.to_gems);
		Btn(panel, "CoinsBtn", MenuBtnType.to_coins);
		Btn(panel, "EnergyBtn", MenuBtnType.to_energy);
		// Only the option button is flagged as a menu button.
		Btn(panel, "OptionBtn", MenuBtnType.to_option).isMenuBtn = true;
		Btn(panel, "GuestLoginBtn", MenuBtnType.guest_login);

		Close(panel, UIViewType.Title_Main);
	}

	/// <summary>One ranking row, as MainViewController.SetRankingList instantiates it.</summary>
	static GameObject RankingItem() {
		// The row is made with no parent, so it becomes a root object of its own.
		GameObject row = Make.Obj("RankingItem");
		RankingListItem item = row.AddComponent<RankingListItem>();
		item.background = row.AddComponent<UISprite>();
		item.user = Make.Sprite(row, "Char");
		item.bgNo = Make.Sprite(row, "RankBadge");
		item.labelNo = Make.Label(row, "Rank");
		item.labelName = Make.Label(row, "Name");
		item.labelBestScore = Make.Label(row, "Score");
		return row;
	}

	/// <summary>UI/Stage_select: Btn_1..Btn_100 (to_stage_info "i") directly under the panel.</summary>
	static void StageSelect(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Stage_select");
		ValrelioStageSelectViewController select = panel.AddComponent<ValrelioStageSelectViewController>();
		// btnParent is the panel itself, so the 100 stage buttons are its direct children.
		select.btnParent = panel.transform;
		TopBar(panel);
		// There are stage buttons 1 to 100. Each carries its number as both button parameter and
		// label text, and starts on the locked map sprite.
		for(int i = 1; i <= 100; i++) {
			MenuBtn btn = Btn(panel, "Btn_" + i, MenuBtnType.to_stage_info, i.ToString());
			btn.gameObject.AddComponent<UISprite>().spriteName = "ui_map_btn_locked";
			btn.gameObject.AddComponent<UIButton>();
			btn.gameObject.AddComponent<UIButtonScale>();
			Make.Label(btn.gameObject, "Label", i.ToString());
		}
		Back(panel);
		Close(panel, UIViewType.Stage_select);
	}

	/// <summary>
	/// UI/Item_select: the consumable buttons (Wing, Boost, Gold, Exp, Score, Color, Powerup: select_item;
	/// AllInOne: select_GA) with price, owned count and selection background; StartBtn (stage_start).
	/// </summary>
	static void ItemSelect(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Item_select");
		ConsumablesSelectViewController cs = panel.AddComponent<ConsumablesSelectViewController>();
		TopBar(panel);

		// All five arrays are sized from csIds, so each index lines up with one consumable button.
		int n = csIds.Length;
		cs.cs_types = new Values.CS_TYPE[n];
		cs.uis_cs_bgs = new UISprite[n];
		cs.uis_cs_prices = new UILabel[n];
		cs.uis_cs_frees = new UISprite[n];
		cs.uil_cs_free_vals = new UILabel[n];
		for(int i = 0; i < n; i++) {
			MenuBtnType type = (csIds[i] == "cs_all") ? MenuBtnType.select_GA : MenuBtnType.select_item;
			MenuBtn btn = Btn(panel, csNames[i], type, csIds[i]);
			// The button's string ID is also turned into the CS_TYPE that picks its icon sprite.
			cs.cs_types[i] = Values.CS_ID_TO_TYPE(csIds[i]);
			cs.uis_cs_bgs[i] = btn.gameObject.AddComponent<UISprite>();
			cs.uis_cs_bgs[i].spriteName = Strings.SpriteNames.itemSelectionBG(false);
			Make.Sprite(btn.gameObject, "Icon", Strings.SpriteNames.Consumable(cs.cs_types[i]));
			cs.uis_cs_prices[i] = Make.Label(btn.gameObject, "Price");
			cs.uis_cs_frees[i] = Make.Sprite(btn.gameObject, "Owned");
			cs.uil_cs_free_vals[i] = Make.Label(cs.uis_cs_frees[i].gameObject, "Count");
		}

		cs.go_desc_panel_non_selection_grp = Make.Obj("NoSelection", panel);
		cs.go_desc_panel_selection_grp = Make.Obj("Selection", panel);
		cs.uis_desc_panel_selected_icon = Make.Sprite(cs.go_desc_panel_selection_grp, "Icon");
		cs.uil_desc_panel_selected_desc = Make.Label(cs.go_desc_panel_selection_grp, "Desc");

		cs.energySpr = Hearts(panel);
		cs.energyLabel = Make.Label(panel, "EnergyLabel");
		cs.energyParticleSys = Make.Add<ParticleSystem>(panel, "HeartParticle");

		cs.missionLbl = Make.Label(panel, "Mission");
		cs.missionClearObj = Make.Sprite(panel, "MissionClear").gameObject;
		cs.playerMultiple = Make.Label(panel, "Multiple");

		cs.mbtn_start_stage = Btn(panel, "StartBtn", MenuBtnType.stage_start);
		// The object of the Back button is kept as the controller's quit button.
		cs.quitBtn = Back(panel).gameObject;
		Close(panel, UIViewType.Item_select);
	}

	/// <summary>UI/Option: Music and Sound sliders, AboutBtn, ServiceBtn, QuitBtn.</summary>
	static void Option(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Option");
		OptionsViewController opt = panel.AddComponent<OptionsViewController>();
		opt.versionLbl = Make.Label(panel, "Version", "1.0");
		opt.BGMSlider = Make.Slider(panel, "Music");
		// Each slider's onChange calls the matching OptionsViewController handler.
		opt.BGMSlider.onChange.Add(new EventDelegate(opt.OnBGMSliderChange));
		opt.SFXSlider = Make.Slider(panel, "Sound");
		opt.SFXSlider.onChange.Add(new EventDelegate(opt.OnSFXSliderChange));
		Btn(panel, "AboutBtn", MenuBtnType.about);
		Btn(panel, "ServiceBtn", MenuBtnType.customer_service);
		Btn(panel, "QuitBtn", MenuBtnType.app_quit);
		Back(panel);
		Close(panel, UIViewType.Option);
	}

	/// <summary>
	/// UI/Mail: MailTab and MissionTab (MessageViewBtn), the MailList and MissionList grids whose rows
	/// ("item N") are made from the MailItem and MissionItem templates; a mail row is tapped to claim.
	/// </summary>
	static void Mail(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Mail");
		MessageViewController msg = panel.AddComponent<MessageViewController>();

		msg.mailScrollView = Make.Add<UIScrollView>(panel, "MailList");
		msg.mailGrid = Make.Add<UIGrid>(msg.mailScrollView.gameObject, "Grid");
		msg.mailItem = Template(MailItem());
		msg.noMail = Make.Label(panel, "NoMail", "No mail").gameObject;

		msg.dailyMissionScrollView = Make.Add<UIScrollView>(panel, "MissionList");
		msg.dailyMissionGrid = Make.Add<UIGrid>(msg.dailyMissionScrollView.gameObject, "Grid");
		msg.dailyMissionItem = Template(MissionItem());
		// At first only the mail list is visible and the mission list is hidden.
		msg.dailyMissionScrollView.gameObject.SetActive(false);

		Tab(panel, "MailTab", msg, MessageViewBtnType.Mail);
		Tab(panel, "MissionTab", msg, MessageViewBtnType.DailyMission);
		Back(panel);
		Close(panel, UIViewType.Mail);
	}

	/// <summary>
	/// A tab holds a reference to the message controller and its own MessageViewBtnType. It gets a
	/// collider and a UIButton like the other buttons.
	/// </summary>
	static void Tab(GameObject panel, string name, MessageViewController msg, MessageViewBtnType type) {
		GameObject go = Make.Obj(name, panel);
		go.AddComponent<Collider>();
		go.AddComponent<UIButton>();
		MessageViewBtn tab = go.AddComponent<MessageViewBtn>();
		tab.messageViewController = msg;
		tab.btnType = type;
	}

	static GameObject MailItem() {
		GameObject row = Make.Obj("MailItem");
		row.AddComponent<Collider>();
		MailGrid mail = row.AddComponent<MailGrid>();
		// The row's UIButton click calls the MailGrid on the same row.
		row.AddComponent<UIButton>().onClick.Add(new EventDelegate(mail.onButtonClick));
		mail.lebelTime = Make.Label(row, "Time");
		mail.spriteReward = Make.Sprite(row, "Icon");
		mail.lebelReward = Make.Label(row, "Reward");
		return row;
	}

	static GameObject MissionItem() {
		GameObject row = Make.Obj("MissionItem");
		DailyMissionGrid dm = row.AddComponent<DailyMissionGrid>();
		dm.labelName = Make.Label(row, "Name");
		dm.labelDescribe = Make.Label(row, "Desc");
		dm.labelProgress = Make.Label(row, "Progress");
		dm.spriteReward = Make.Sprite(row, "Icon");
		dm.labelReward = Make.Label(row, "Reward");
		dm.spriteClear = Make.Sprite(row, "Clear");
		return row;
	}

	/// <summary>UI/Gift: the gift bar, the draw count badge and DrawBtn (gift_draw).</summary>
	static void Gift(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Gift");
		GiftViewController gift = panel.AddComponent<GiftViewController>();
		gift.giftBar = Make.Slider(panel, "GiftBar");
		gift.giftObj = Make.Obj("Badge", panel);
		gift.giftLabel = Make.Label(gift.giftObj, "Count");
		// The UIButton of DrawBtn is kept as giftBtn.
		gift.giftBtn = UIBtn(panel, "DrawBtn", MenuBtnType.gift_draw).GetComponent<UIButton>();
		Back(panel);
		Close(panel, UIViewType.Gift);
	}
}
