using UnityEngine;
using Make = Build;

/// <summary>The popups and dialogs of the game scene.</summary>
public static partial class GameUI {

	/// <summary>UI/Popup: text and title from MenuController; OkBtn (pop_view, also Escape).</summary>
	static void Popup(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Popup");
		PopupViewController pop = panel.AddComponent<PopupViewController>();
		pop.titleLabel = Make.Label(panel, "Title");
		pop.textLabel = Make.Label(panel, "Text");
		MenuBtn ok = Btn(panel, "OkBtn", MenuBtnType.pop_view);
		ok.isBackBtn = true;
		Close(panel, UIViewType.Popup);
	}

	/// <summary>UI/Picture_popup: text, title and picture; OkBtn (pop_view, also Escape).</summary>
	static void PicturePopup(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Picture_popup");
		PicturePopupViewController pop = panel.AddComponent<PicturePopupViewController>();
		pop.titleLabel = Make.Label(panel, "Title");
		pop.textLabel = Make.Label(panel, "Text");
		pop.pictureSpr = Make.Sprite(panel, "Picture");
		MenuBtn ok = Btn(panel, "OkBtn", MenuBtnType.pop_view);
		ok.isBackBtn = true;
		Close(panel, UIViewType.Picture_popup);
	}

	/// <summary>
	/// UI/Confirm, UI/Resurrect, UI/Wing: a question from MenuController.ShowConfirmDialog;
	/// YesBtn (confirm_positive, or confirm_positive_condition as the controller sets it),
	/// NoBtn (confirm_negative, also Escape).
	/// </summary>
	static void Confirm(GameObject uiRoot, string name, UIViewType view) {
		GameObject panel = Open(uiRoot, name);
		ConfirmViewController c = panel.AddComponent<ConfirmViewController>();
		c.titleLabel = Make.Label(panel, "Title");
		c.textLabel = Make.Label(panel, "Text");
		YesNo(panel, c);
		Close(panel, view);
	}

	static void YesNo(GameObject panel, ConfirmViewController c) {
		c.positiveBtn = Btn(panel, "YesBtn", MenuBtnType.confirm_positive);
		c.positiveLabel = Make.Label(c.positiveBtn.gameObject, "Label");
		MenuBtn no = Btn(panel, "NoBtn", MenuBtnType.confirm_negative);
		no.isBackBtn = true;
		c.negativeLabel = Make.Label(no.gameObject, "Label");
	}

	/// <summary>UI/MailPopup: the mail being claimed (ImageConfirmViewController); YesBtn claims, NoBtn cancels.</summary>
	static void MailPopup(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "MailPopup");
		ImageConfirmViewController img = panel.AddComponent<ImageConfirmViewController>();
		ConfirmViewController c = panel.AddComponent<ConfirmViewController>();
		c.titleLabel = Make.Label(panel, "Header");
		img.lebelTitle = Make.Label(panel, "Title");
		img.lebelMessage = Make.Label(panel, "Message");
		img.infoTexture = Make.Sprite(panel, "Icon");
		img.lebelCount = Make.Label(panel, "Count");
		YesNo(panel, c);
		Close(panel, UIViewType.MailPopup);
	}

	/// <summary>UI/Dialog: a message from MenuController.ShowDialog; OkBtn (confirm_dialog, also Escape).</summary>
	static void Dialog(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Dialog");
		DialogViewController d = panel.AddComponent<DialogViewController>();
		d.titleLabel = Make.Label(panel, "Title");
		d.textLabel = Make.Label(panel, "Text");
		MenuBtn ok = Btn(panel, "OkBtn", MenuBtnType.confirm_dialog);
		ok.isBackBtn = true;
		d.btnLabel = Make.Label(ok.gameObject, "Label");
		Close(panel, UIViewType.Dialog);
	}

	/// <summary>UI/Loading: shown by MenuController.ShowLoading.</summary>
	static void Loading(GameObject uiRoot) {
		GameObject panel = Open(uiRoot, "Loading");
		panel.AddComponent<LoadingViewController>();
		Make.Label(panel, "Text", "Loading...");
		Close(panel, UIViewType.Loading);
	}
}
