/*
 * Keeps a stack of open UI views in ownedViews, whose last entry is the top view, and reports
 * every push, pop and reopen through static events that the view controllers subscribe to. Button
 * presses from MenuBtn come into onMenuBtn, which either changes the stack or passes the press on
 * as a static event with its parameter. Popups that arrive while one is already showing wait in a
 * queue and are swapped in when the shown popup's close transition ends. Confirm and plain dialogs
 * are coroutines that fill public text fields, push their view, then wait each frame until a
 * button press clears a pending flag. GameController state changes switch the base view between
 * Title and Playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake overwrites the static instance and keeps the object across scene loads, so one live
/// instance is expected.
/// </summary>
public class MenuController : MonoBehaviour
{
	/// <summary>
	/// Raised only from addProperty, and only the first time a key is added.
	/// </summary>
	public static System.Action<UIPropertyType, object> OnPropertyChanged;

	/// <summary>
	/// Carries the old and the new base view. It is raised on Start and before each scene load as
	/// None to Title, and on game state changes.
	/// </summary>
	public static System.Action<UIViewType, UIViewType> OnViewChanged;
	public static System.Action<UIViewType> OnViewAdded;
	public static System.Action<UIViewType> OnViewRemoved;
	public static System.Action<UIViewType> OnViewOpened;
	public static System.Action<UIViewType> OnViewClosed;
	public static System.Action<UIViewType, bool> OnEnableView;
	public static System.Action<UIViewType, bool> OnViewTweeningFinish;
	public static System.Action<string> OnStageSelected;
	public static System.Action<string> OnStageConfirmed;
	public static System.Action<string> OnSelectedItem;
	public static System.Action<string> OnSelectedGA;

	public static System.Action<List<Values.CS_TYPE>> OnStageStart;

	public static System.Action<string> OnPurchaseItem;
	public static System.Action<string> OnPurchaseGlobalAbilityUpgrade;
	public static System.Action<int> OnStartDrawBooster;
	public static System.Action<string> OnUseConsumable;

	public static System.Action OnStageRestart;
	public static System.Action OnPause;
	public static System.Action OnResume;
	public static System.Action OnStageEnd;
	public static System.Action OnRunReturnTitle;

	public static System.Action OnTutorial;
	public static System.Action OnGuestLogin;

	public bool watchProperties = false;

	public UIViewType currentView;

	/// <summary>
	/// Checked when confirm_positive_condition is pressed. A null condition counts as passed.
	/// </summary>
	public delegate bool delegateConfirmPositiveCondition();
	public delegateConfirmPositiveCondition confirmPositiveCondition;

	private static MenuController _instance;
	/// <summary>
	/// The first value stored for a key wins. list_watch_properties mirrors each entry as name and
	/// value strings.
	/// </summary>
	private Dictionary<UIPropertyType, object> _dict_properties = new Dictionary<UIPropertyType, object>();
	public List<UIPropertyWatch> list_watch_properties = new List<UIPropertyWatch>();

	/// <summary>
	/// The view stack. AddView refuses a type already present, so each type appears at most once
	/// when pushed through AddView.
	/// </summary>
	public List<UIViewType> ownedViews = new List<UIViewType>();

	public string popupTitle = "";
	public string popupText = "";
	public string popupSpriteName = "";

	public string confirmTitle = "";
	public string confirmText = "";
	public string confirmPositive = "ok";
	public string confirmNegative = "cancel";
	/// <summary>
	/// Serializes confirm dialogs. pendingConfirm is cleared by a confirm button or
	/// CloseConfirmDialog. confirmResponse holds the answer for the caller to read once the
	/// coroutine ends.
	/// </summary>
	private bool showingConfirmDialog = false;
	private bool pendingConfirm = false;
	public bool confirmResponse = false;

	private bool showingDialog = false;
	public string dialogTitle = "";
	public string dialogText = "";
	public string dialogPositive = "ok";
	private bool pendingDialog = false;

	/// <summary>
	/// When true, addView drops non-forced pushes, but AddView still returns true.
	/// </summary>
	public bool BlockUIs { get; set; }

	private bool isLoading = false;

	/// <summary>
	/// Parallel queues: the same index pairs a text with its title, because ShowPopUp always
	/// appends to both together.
	/// </summary>
	List<string> pendingPopupText = new List<string>();
	List<string> pendingPopupTitle = new List<string>();

	/// <summary>
	/// Falls back to a scene search when the static is null, for example after OnDestroy has
	/// cleared it.
	/// </summary>
	public static MenuController GetInstance() {
		if(_instance == null) {
			_instance = FindObjectOfType(typeof(MenuController)) as MenuController;
		}

		return _instance;
	}

	void Awake() {
		_instance = this;

		addListeners();

		DontDestroyOnLoad(transform.gameObject);
		// Subscribed here, but unsubscribed in removeListeners with the other handlers.
		OnBeforeSceneLoad.Activate += OnBeforeLevelWasLoaded;
	}

	/// <summary>
	/// Empties the stack before a scene load so entries for views of the old scene do not stay on
	/// it.
	/// </summary>
	void OnBeforeLevelWasLoaded() {
		ownedViews.Clear();
		if(OnViewChanged != null) {
			OnViewChanged(UIViewType.None, UIViewType.Title);
		}
	}

	void OnDestroy() {
		_instance = null;

		removeListeners();
		StopAllCoroutines();
	}

	void Start() {
		if(OnViewChanged != null) {
			OnViewChanged(UIViewType.None, UIViewType.Title);
		}
	}

	private void addListeners() {
		GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;

		UIViewComponent.OnTransitionFinished_off += onTransitionFinished_off;

		MenuBtn.OnMenuBtn += onMenuBtn;
	}

	/// <summary>
	/// When a popup's close transition ends and more popups are queued, the next text and title are
	/// loaded. The top entry is then overwritten with Popup, not pushed, so the stack depth stays
	/// the same. OnViewOpened makes PopupViewController read the new fields. This relies on the
	/// closing popup still being the top entry.
	/// </summary>
	void onTransitionFinished_off(UIViewType obj) {
		if(obj == UIViewType.Popup || obj == UIViewType.Lvl_popup) {
			if(pendingPopupText.Count > 0) {
				popupText = pendingPopupText[0];
				pendingPopupText.RemoveAt(0);

				popupTitle = pendingPopupTitle[0];
				pendingPopupTitle.RemoveAt(0);

				ownedViews[ownedViews.Count - 1] = UIViewType.Popup;

				if(OnViewOpened != null) {
					OnViewOpened(UIViewType.Popup);
				}
			}
		}
	}

	/// <summary>
	/// Compares mapped views rather than raw states. A change from playing to pause maps Playing to
	/// Playing, so no event is raised. Entering menu pushes Title_Main unless the mode is Guest.
	/// </summary>
	void HandleGameControllerOnGameStateChanged (GameController.gameState oldState, GameController.gameState currentState)
	{
		UIViewType temp = currentView;

		currentView = getViewTypeFromState(currentState);

		if (currentView != temp) {
			if (OnViewChanged != null) {
				OnViewChanged (getViewTypeFromState (oldState), getViewTypeFromState (currentState));
			}

			if (currentState == GameController.gameState.menu && GameController.GetInstance ().mode != GameMode.Guest) {
				AddView (UIViewType.Title_Main, true);
			}
		}
	}

	/// <summary>
	/// playing and pause map to Playing. Every other state maps to Title.
	/// </summary>
	UIViewType getViewTypeFromState(GameController.gameState state) {
		switch(state) {
		case GameController.gameState.playing:
		case GameController.gameState.pause:
			return UIViewType.Playing;

		default:
			return UIViewType.Title;

		}
	}

	private void removeListeners() {
		GameController.OnGameStateChanged -= HandleGameControllerOnGameStateChanged;
		UIViewComponent.OnTransitionFinished_off -= onTransitionFinished_off;
		MenuBtn.OnMenuBtn -= onMenuBtn;
		OnBeforeSceneLoad.Activate -= OnBeforeLevelWasLoaded;
	}

	/// <summary>
	/// A repeated key returns early, with no event and no watch entry. obj must be non-null,
	/// because its string form is stored.
	/// </summary>
	private void addProperty(UIPropertyType property, object obj) {
		if(_dict_properties.ContainsKey(property) == true) {
			return;
		}

		_dict_properties.Add(property, obj);
		if(OnPropertyChanged != null) {
			OnPropertyChanged(property, obj);
		}

		UIPropertyWatch prop = new UIPropertyWatch();
		prop.name = property.ToString();
		prop.value = obj.ToString();
		list_watch_properties.Add(prop);
	}

	/// <summary>
	/// Returns false only when the type is already on the stack. The push itself happens during
	/// StartCoroutine, because addView has no yield before the Add.
	/// </summary>
	public bool AddView(UIViewType type, bool closeLastView = true, bool force = false) {
		if(ownedViews.Contains(type) == true) {
			return false;
		}

		StartCoroutine(addView(type, closeLastView, force));
		return true;
	}

	private IEnumerator addView(UIViewType type, bool closeLastView = true, bool force = false) {
		if(BlockUIs == true && force == false) {
			yield break;
		}

		// The previous top only gets OnViewClosed. It stays on the stack, so popping the new view
		// can reopen it.
		if(closeLastView == true && OnViewClosed != null) {
			if(GetTopView() != UIViewType.None) {
				OnViewClosed(GetTopView());
			}
		}

		ownedViews.Add(type);
		if(OnViewAdded != null) {
			OnViewAdded(type);
		}
	}

	/// <summary>
	/// Removes the type wherever it sits in the stack. Unlike popView, it raises no OnViewOpened
	/// for the view that becomes top.
	/// </summary>
	public bool RemoveView(UIViewType type, bool force = false) {
		if(ownedViews.Contains(type) == false) {
			return false;
		}

		StartCoroutine(removeView(type, force));
		return true;
	}

	private IEnumerator removeView(UIViewType type, bool force = false) {
		ownedViews.Remove(type);
		if(OnViewRemoved != null) {
			OnViewRemoved(type);
		}

		yield break;
	}

	public bool ContainsView(UIViewType type) {
		return ownedViews.Contains(type);
	}

	/// <summary>
	/// Returns None when the stack is empty, which callers use to skip open and close events.
	/// </summary>
	public UIViewType GetTopView() {
		if(ownedViews.Count > 0) {
			return ownedViews[ownedViews.Count - 1];
		} else {
			return UIViewType.None;
		}
	}

	/// <summary>
	/// When the top is a popup and more popups are queued, only its view is closed and its entry
	/// kept. onTransitionFinished_off then swaps in the next popup.
	/// </summary>
	public void PopView(bool openLastView = true) {
		if(GetTopView() == UIViewType.Popup || GetTopView() == UIViewType.Lvl_popup) {
			if(pendingPopupText.Count > 0) {
				if(OnViewClosed != null) {
					OnViewClosed(GetTopView());
				}
				return;
			}
		}
		StartCoroutine(popView(openLastView));
	}

	/// <summary>
	/// Removes the top entry, then optionally reopens the new top. Calling it on an empty stack
	/// does nothing.
	/// </summary>
	IEnumerator popView(bool openLastView) {
		if(ownedViews.Count > 0) {
			UIViewType type = ownedViews[ownedViews.Count - 1];
			ownedViews.RemoveAt(ownedViews.Count - 1);
			if(OnViewRemoved != null) {
				OnViewRemoved(type);
			}
		}

		if(openLastView == true && OnViewOpened != null) {
			if(GetTopView() != UIViewType.None) {
				OnViewOpened(GetTopView());
			}
		}

		yield break;
	}

	public void PopAllViews() {
		StartCoroutine(popAllViews());
	}

	IEnumerator popAllViews() {
		// Walks from the top down, so views are removed top-first and the indices still ahead stay
		// valid. No view is reopened.
		for(int i = ownedViews.Count - 1; i >= 0; i--) {
			UIViewType type = ownedViews[i];
			ownedViews.RemoveAt(i);
			if(OnViewRemoved != null) {
				OnViewRemoved(type);
			}
		}
		yield break;
	}

	public void PopAndAddView(UIViewType type) {
		StartCoroutine(popAndAddView(type));
	}

	/// <summary>
	/// Pops the top without reopening anything. If the new top is already the target, it reopens
	/// that view instead of pushing a duplicate. Example: with stack [Title_Main, Gem] and
	/// to_coins, Gem is popped, Title_Main is not Coin, so Coin is pushed without closing
	/// Title_Main.
	/// </summary>
	IEnumerator popAndAddView(UIViewType type) {
		yield return StartCoroutine(popView(false));

		if(GetTopView() == type) {
			if(OnViewOpened != null) {
				OnViewOpened(type);
			}
		} else {
			AddView(type, false);
		}
	}

	/// <summary>
	/// When no popup is on top, it pauses a running game, publishes the text and pushes Popup above
	/// the current view. When a Popup or Lvl_popup is on top, the text is queued and shown after it
	/// closes.
	/// </summary>
	public void ShowPopUp(string text, string title = "") {
		if(GetTopView() != UIViewType.Popup
			&& GetTopView() != UIViewType.Lvl_popup) {
			if(GameController.GetInstance() != null) {
				if(GameController.GetCurrentGameState() == GameController.gameState.playing) {
					onMenuBtn(MenuBtnType.game_pause, null);
				}
			}

			popupText = text;
			popupTitle = title;
			AddView(UIViewType.Popup, false);
		} else {
			pendingPopupText.Add(text);
			pendingPopupTitle.Add(title);
		}
	}

	/// <summary>
	/// Has no queue: it overwrites the shared popup fields even if a popup is showing.
	/// </summary>
	public void ShowPicturePopup(string text, string spriteName, string title = "") {
		if(GameController.GetInstance() != null) {
			if(GameController.GetCurrentGameState() == GameController.gameState.playing) {
				onMenuBtn(MenuBtnType.game_pause, null);
			}
		}

		popupText = text;
		popupTitle = title;
		popupSpriteName = spriteName;
		AddView(UIViewType.Picture_popup, false);
	}

	/// <summary>
	/// Waits for any earlier confirm, pauses play, publishes the texts, and pushes the view with
	/// force so BlockUIs cannot drop it. It then waits for an answer. With closeLastView it pops
	/// the top and reopens the view below. Otherwise it removes the dialog type. Callers yield on
	/// it and then read confirmResponse.
	/// </summary>
	public IEnumerator ShowConfirmDialog(string message, string positiveButton, string negativeButton, string title = "", UIViewType type = UIViewType.Confirm, delegateConfirmPositiveCondition positiveCondition = null, bool closeLastView = false) {
		while(showingConfirmDialog == true) {
			yield return null;
		}
		if(GameController.GetInstance() != null) {
			if(GameController.GetCurrentGameState() == GameController.gameState.playing) {
				onMenuBtn(MenuBtnType.game_pause, null);
			}
		}

		showingConfirmDialog = true;
		confirmText = message;
		confirmPositive = positiveButton;
		confirmNegative = negativeButton;
		confirmTitle = title;
		pendingConfirm = true;
		confirmPositiveCondition = positiveCondition;

		AddView(type, closeLastView, true);

		while(pendingConfirm == true) {
			yield return null;
		}

		if(closeLastView == true) {
			PopView();
		} else {
			RemoveView(type, true);
		}

		showingConfirmDialog = false;
	}

	/// <summary>
	/// Works like ShowConfirmDialog for the single-button Dialog view. When closeable is false, the
	/// view stays and showingDialog stays set, so a later ShowDialog call waits in its first loop.
	/// </summary>
	public IEnumerator ShowDialog(string message, string positiveButton, string title, bool closeable = true) {
		while(showingDialog == true) {
			yield return null;
		}
		if(GameController.GetInstance() != null) {
			if(GameController.GetCurrentGameState() == GameController.gameState.playing) {
				onMenuBtn(MenuBtnType.game_pause, null);
			}
		}

		showingDialog = true;

		dialogText = message;
		dialogPositive = positiveButton;
		dialogTitle = title;
		pendingDialog = true;

		AddView(UIViewType.Dialog, false, true);

		while(pendingDialog == true) {
			yield return null;
		}

		if(closeable == true) {
			RemoveView(UIViewType.Dialog, true);
			showingDialog = false;
		}
	}

	/// <summary>
	/// Public entry for MenuBtn presses. The class also calls it with game_pause to pause before
	/// showing popups and dialogs. Several cases do nothing.
	/// </summary>
	public void onMenuBtn(MenuBtnType type, object parameter) {
		switch(type) {
		case MenuBtnType.community_page:
			break;

		case MenuBtnType.privacy_policy:
			break;

		case MenuBtnType.customer_service:
			onMoreGame();
			break;

		case MenuBtnType.more_apps:
			onMoreGame();
			break;

		case MenuBtnType.offer:
			break;

		case MenuBtnType.about:
			StartCoroutine(onAbout());
			break;

		case MenuBtnType.guest_login:
			if(OnGuestLogin != null) {
				OnGuestLogin();
			}
			break;

		case MenuBtnType.send_all:
			break;

		case MenuBtnType.receive_all:
			break;

		// Coming from the gem store, Gem is swapped for Coin rather than stacked under it.
		case MenuBtnType.to_coins:
			if(GetTopView() == UIViewType.Gem) {
				PopAndAddView(UIViewType.Coin);
			} else {
				AddView(UIViewType.Coin);
			}
			break;

		case MenuBtnType.app_quit:
			Application.Quit();
			break;

		case MenuBtnType.energy_request:
			AddView(UIViewType.Energy_request);
			break;

		case MenuBtnType.to_gems:
			AddView(UIViewType.Gem);
			break;

		case MenuBtnType.to_mail:
			AddView(UIViewType.Mail);
			break;

		case MenuBtnType.to_energy:
			AddView(UIViewType.Energy);
			break;

		case MenuBtnType.to_option:
			AddView(UIViewType.Option);
			break;

		case MenuBtnType.to_invite:
			AddView(UIViewType.Invite);
			break;

		case MenuBtnType.to_gift:
			AddView(UIViewType.Gift);
			break;

		case MenuBtnType.to_stage_select:
			AddView(UIViewType.Stage_select);
			break;

		case MenuBtnType.to_achievement:
			AddView(UIViewType.Achievement);
			break;

		case MenuBtnType.to_character:
			AddView(UIViewType.Character);
			break;

		case MenuBtnType.to_components:
			AddView(UIViewType.Component);
			break;

		case MenuBtnType.to_equ:
			AddView(UIViewType.Equipments);
			break;

		case MenuBtnType.to_skill:
			AddView(UIViewType.Skills);
			break;

		case MenuBtnType.to_collection:
			AddView(UIViewType.Collection);
			break;

		case MenuBtnType.to_collection_info:
			AddView(UIViewType.Collection_info, false);
			break;

		case MenuBtnType.to_comp_info:
			AddView(UIViewType.Component_info);
			break;

		case MenuBtnType.to_draw_comp:
			AddView(UIViewType.Draw_comp);
			break;

		case MenuBtnType.to_equ_info:
			AddView(UIViewType.Equipment_info);
			break;

		case MenuBtnType.to_draw_equ:
			AddView(UIViewType.Draw_equ);
			break;

		case MenuBtnType.to_skill_info:
			AddView(UIViewType.Skill_info);
			break;

		case MenuBtnType.to_tell:
			AddView(UIViewType.Tell);
			break;

		// The same id is sent as both selected and confirmed. parameter as string gives null for a
		// non-string parameter.
		case MenuBtnType.to_stage_info:
			if(OnStageSelected != null) {
				OnStageSelected(parameter as string);
			}

			if(OnStageConfirmed != null) {
				OnStageConfirmed(parameter as string);
			}
			AddView(UIViewType.Item_select);
			break;

		case MenuBtnType.stage_confirm:
			if(OnStageConfirmed != null) {
				OnStageConfirmed(parameter as string);
			}
			AddView(UIViewType.Item_select);
			break;

		case MenuBtnType.select_GA:
			if(OnSelectedGA != null) {
				OnSelectedGA(parameter as string);
			}
			break;

		case MenuBtnType.select_item:
			if(OnSelectedItem != null) {
				OnSelectedItem(parameter as string);
			}
			break;

		case MenuBtnType.draw_booster:
			AddView(UIViewType.Draw_booster);
			break;

		case MenuBtnType.purchase_upgrade:
			if(OnPurchaseGlobalAbilityUpgrade != null) {
				OnPurchaseGlobalAbilityUpgrade(parameter as string);
			}
			break;

		case MenuBtnType.purchase_item:
			if(OnPurchaseItem != null) {
				OnPurchaseItem(parameter as string);
			}
			break;

		case MenuBtnType.stage_start:
			if(OnStageStart != null) {
				OnStageStart(parameter as List<Values.CS_TYPE>);
			}
			break;

		// Reads the current player through GameController, so both must exist. Pausing is skipped
		// while the player is dead or dying.
		case MenuBtnType.game_pause:
			if(GameController.GetInstance().getCurrentPlayer().currentAction == PlayerController.playerAction.dead
				|| GameController.GetInstance().getCurrentPlayer().currentAction == PlayerController.playerAction.dying) {
				break;
			}
			if(OnPause != null) {
				OnPause();
			}
			AddView(UIViewType.Pause, false);
			break;

		case MenuBtnType.game_boost:
			if(OnUseConsumable != null) {
				OnUseConsumable("cbst");
			}
			break;

		case MenuBtnType.game_wings:
			if(OnUseConsumable != null) {
				OnUseConsumable("wing");
			}
			break;

		// Pops Pause without reopening the view below, then raises OnResume.
		case MenuBtnType.game_resume:
			PopView(false);
			if(OnResume != null) {
				OnResume();
			}
			break;

		case MenuBtnType.game_resume_countdown:
			PopAndAddView(UIViewType.Resume);
			break;

		case MenuBtnType.game_restart:
			if(OnStageRestart != null) {
				OnStageRestart();
			}
			break;

		case MenuBtnType.game_quit:
			if(OnStageEnd != null) {
				OnStageEnd();
			}
			break;

		case MenuBtnType.to_result:
			PopAndAddView(UIViewType.Result);
			break;

		case MenuBtnType.to_title_from_game:
			PopAllViews();
			if(OnRunReturnTitle != null) {
				OnRunReturnTitle();
			}
			break;

		case MenuBtnType.pop_view:
			PopView();
			break;

		case MenuBtnType.start_draw_booster:
			if(OnStartDrawBooster != null) {
				// parameter must be a boxed int, or the cast throws.
				OnStartDrawBooster((int)parameter);
			}
			break;

		// Clearing pendingConfirm ends the wait loop in ShowConfirmDialog.
		case MenuBtnType.confirm_positive:
			pendingConfirm = false;
			confirmResponse = true;
			break;

		case MenuBtnType.confirm_negative:
			pendingConfirm = false;
			confirmResponse = false;
			break;

		// Accepts only if the condition passes, and otherwise leaves the dialog waiting. The
		// condition is cleared so a later dialog cannot reuse it.
		case MenuBtnType.confirm_positive_condition:
			if(confirmPositiveCondition == null || confirmPositiveCondition()) {
				confirmPositiveCondition = null;
				pendingConfirm = false;
				confirmResponse = true;
			}
			break;

		case MenuBtnType.confirm_dialog:
			pendingDialog = false;
			break;

		}
	}

	/// <summary>
	/// The price is the positive button label. closeLastView is true, so on closing the dialog is
	/// popped and the view beneath is reopened.
	/// </summary>
	public IEnumerator ShowResurrectDialog(int price, delegateConfirmPositiveCondition condition) {
		yield return StartCoroutine(ShowConfirmDialog(string.Empty, price.ToString(), Localization.instance.Get("Cancel").ToUpper(), Localization.instance.Get("Resurrect?").ToUpper(), UIViewType.Resurrect, condition, true));
	}

	public IEnumerator ShowSendHeartDialog() {
		yield return StartCoroutine(ShowConfirmDialog(Localization.instance.Get("send_heart_confirm"), Localization.instance.Get("OK").ToUpper(), Localization.instance.Get("Cancel").ToUpper()));
	}

	/// <summary>
	/// Has the same effect on the waiting dialog as the confirm buttons.
	/// </summary>
	public void CloseConfirmDialog(bool val) {
		pendingConfirm = false;
		confirmResponse = val;
	}

	/// <summary>
	/// Waits until finishedLoading is called. It does not remove the Loading view itself.
	/// </summary>
	public IEnumerator ShowLoading() {
		isLoading = true;
		AddView(UIViewType.Loading, false, true);
		while(isLoading == true) {
			yield return null;
		}
	}

	public void finishedLoading() {
		isLoading = false;
	}

	/// <summary>
	/// After the dialog is dismissed, it opens the coin store. The gem and heart variants below
	/// follow the same order.
	/// </summary>
	public IEnumerator ShowNotEnoughCoinsDialogAndGoToStore() {
		yield return StartCoroutine(ShowDialog(Localization.instance.Get("Not Enough Coins"), Localization.instance.Get("OK"), string.Empty, true));
		AddView(UIViewType.Coin);
	}

	public IEnumerator ShowNotEnoughGemsDialogAndGoToStore() {
		yield return StartCoroutine(ShowDialog(Localization.instance.Get("Not Enough Gems"), Localization.instance.Get("OK"), string.Empty, true));
		AddView(UIViewType.Gem);
	}

	public IEnumerator ShowNotEnoughHeartsDialogAndGoToStore() {
		yield return StartCoroutine(ShowDialog(Localization.instance.Get("Not Enough Hearts"), Localization.instance.Get("OK"), string.Empty, true));
		AddView(UIViewType.Energy);
	}

	public void ShowNotEnoughCoinsPopup() {
		StartCoroutine(ShowNotEnoughCoinsDialogAndGoToStore());
	}

	public void ShowNotEnoughGemsPopup() {
		StartCoroutine(ShowNotEnoughGemsDialogAndGoToStore());
	}

	public void ShowNotEnoughHeartsPopup() {
		StartCoroutine(ShowNotEnoughHeartsDialogAndGoToStore());
	}


	/// <summary>
	/// Both customer_service and more_apps end here.
	/// </summary>
	void onMoreGame() {
		ValrelioCppCallJava.GetInstance().moreGame();
	}

	IEnumerator onAbout() {
		yield return StartCoroutine(ShowDialog(Localization.instance.Get("about_text1"), Localization.instance.Get("OK"), Localization.instance.Get("about"), true));
	}
}
