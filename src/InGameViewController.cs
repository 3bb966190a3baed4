/*
 * Drives the in-game HUD. Each frame, Update reads gold, score, distance and the three item fill
 * amounts from the controllers, announces distance milestones, mirrors mission progress and fires
 * the stage-clear effect once. It also moves the fly-off coin sprites. Handlers added in Awake and
 * removed in OnDestroy link the HUD to run preparation, view transitions, coin pickups and wing
 * purchases. Both prepareRun and a finished transition into the In_game view reset the HUD through
 * a one-frame-delayed enableElements. flyOffCoinEff places a pooled sprite where a coin was picked
 * up, and Update then pulls it toward its target while shrinking it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameViewController : MonoBehaviour {
	public UILabel coinLabel;
	public UILabel scoreLabel;
	public UILabel distLabel;
	public GameObject stageClearLabel;
	
	public UISprite bstSpr;
	public UISprite invSpr;
	public UISprite mgtSpr;
	
	/// <summary>
	/// Keeps the stage-clear effect to one firing per run. It is set in Update when progress
	/// reaches 1 and cleared again in enableElements.
	/// </summary>
	public bool isMissionClear = false;
	public UISlider missionBar;
	public UILabel missionProgress;
	
	public UISprite[] bsterSprs;
	public UITweener[] missionEff;
	
	public UIPlayTween distEff;
	public UILabel distLbl;
	
	public UIPlayTween messageEff;
	public UILabel message;
	/// <summary>
	/// Makes the mission description show only once per run. It is set by showMessage and cleared
	/// by prepareRun.
	/// </summary>
	private bool isShowMissionInfo = false;
	
	/// <summary>
	/// Distance from the previous frame, used to spot when a milestone boundary is crossed.
	/// </summary>
	private float lastDist;
	
	/// <summary>
	/// These three lists run in parallel and are all indexed by _flyOffCoinIndex, which picks the
	/// next pooled coin sprite together with its colour tween and play tween.
	/// </summary>
	public List<UISprite> flyOffCoins;
	public List<TweenColor> flyOffCoinsTweenColor;
	public List<UIPlayTween> flyOffCoinsButtonTween;
	public Transform flyOffPos;
	
	int _flyOffCoinIndex;
	public Camera ui_GAME_Camera;
	private float _wingInactiveVal;
	
	
	
	public void EndMissionClearEff() {
		missionEff[0].gameObject.SetActive(false);
	}
	
	[ContextMenu("play eff")]
	void startMissionEff() {
		missionEff[0].gameObject.SetActive(true);
		for(int i = 0; i < missionEff.Length; ++i) {
			missionEff[i].ResetToBeginning();
			missionEff[i].Play();
		}
	}
	
	void ev_wingBought() {
		enableElements();
	}
	
	void ev_stageClear() {
		stageClearLabel.SetActive(true);
		startMissionEff();
	}
	
	void ev_transFinished_on(UIViewType obj) {
		if(obj == UIViewType.In_game) {
			_OnEnable();
		}
	}
	
	void _OnEnable() {
		// A coroutine cannot start on an inactive object, so the reset is skipped when the HUD is
		// not in the active hierarchy.
		if(gameObject.activeInHierarchy) {
			StartCoroutine(_enableElements());
		}
	}
	
	void Awake () {
		GameController.OnPrepareRun += prepareRun;	
		UIViewComponent.OnTransitionFinished_on += ev_transFinished_on;
		CoinController.CoinEvent += flyOffCoinEff;
		GameController.OnWingBought += ev_wingBought;
	}
	
	void OnDestroy() {
		GameController.OnPrepareRun -= prepareRun;
		UIViewComponent.OnTransitionFinished_on -= ev_transFinished_on;
		CoinController.CoinEvent -= flyOffCoinEff;
		GameController.OnWingBought -= ev_wingBought;
	}
	
	IEnumerator _enableElements() {
		// The reset waits one frame before it runs.
		yield return null;
		enableElements();
	}
	
	void enableElements() {
		coinLabel.text = "0";
		scoreLabel.text = "0";
		distLabel.text = "0 M";
		
		bstSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getBstPortionLeft();
		invSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getInvPortionLeft();
		mgtSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getMgtPortionLeft();
		
		isMissionClear = false;
		
		// The mission bar is hidden on stage 1 and shown on every other stage.
		missionBar.gameObject.SetActive(ValrelioStageInfoController.GetInstance().getCurStage() != 1);

	}
	
	
	
	void Update () {
		// With no current player, nothing updates, not even lastDist.
		if(GameController.GetInstance().getCurrentPlayer() == null) {
			return;
		}
		coinLabel.text = GameInfoController.GetInstance().getGameGold().ToString("N0");
		scoreLabel.text = GameInfoController.GetInstance().getGameScore().ToString("N0");
		distLabel.text = GameInfoController.GetInstance().getTotalDistance().ToString("N0") + " m";
		
		bstSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getBstPortionLeft();
		invSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getInvPortionLeft();
		mgtSpr.fillAmount = GameController.GetInstance().getCurrentPlayer().getMgtPortionLeft();
		
		float dist = GameInfoController.GetInstance().distance;
		
		bool distLbling = false;
		int distLblingVal = 0;
		
		// Milestones fall every 250 below 1000 and every 500 from 1000 on. For example, going from
		// 240 to 260 shows "250m", and going from 990 to 1010 gives 2 > 1 on the 500 scale and
		// shows "1000m".
		int reachedMilestone250 = (int)(dist / 250f);
		int reachedMilestonePre250 = (int)(lastDist / 250f);
		
		int reachedMilestone500 = (int)(dist / 500f);
		int reachedMilestonePre500 = (int)(lastDist / 500f);
		if(dist < 1000f) {
			if(reachedMilestone250 > reachedMilestonePre250) {
				distLblingVal = reachedMilestone250 * 250;
				distLbling = true;
			}
		}
		else {
			if(reachedMilestone500 > reachedMilestonePre500) {
				distLblingVal = reachedMilestone500 * 500;
				distLbling = true;
			}
		}
		
		if(distLbling) {
			distLbl.text = distLblingVal.ToString() +"m";
			distEff.Play(true);
		}
		
		if(!isShowMissionInfo && dist > 0f) {
			showMessage();
		}
		
		
		float cur = ValrelioStageInfoController.GetInstance().missionProgress();
		
		
		missionBar.value = cur;
		
		// The value is truncated to a whole percent, so a progress of 0.456 shows "45".
		missionProgress.text = ((int)(cur * 100f)).ToString();
		

		if(cur >= 1f && !isMissionClear) {
			isMissionClear = true;
			ev_stageClear();
		}
		
		// This must be stored after the milestone check so that the next frame compares against
		// this frame.
		lastDist = dist;
		// Every pooled coin moves each frame, including idle ones. The loop blends a slerp and a
		// lerp toward flyOffPos at a rate of deltaTime*5, while the scale decays toward zero at
		// deltaTime*2.5.
		for(int i = flyOffCoins.Count - 1; i >= 0; i--) {
			Transform myTr = flyOffCoins[i].transform;
			
			if(flyOffPos != null) {
				var vFrom = Vector3.Slerp(myTr.position, flyOffPos.position, Time.deltaTime * 5f);
				var vTo = Vector3.Lerp(myTr.position, flyOffPos.position, Time.deltaTime * 5f);
				myTr.position = Vector3.Lerp(vFrom, vTo, 0.5f);
			}
			// 좌측 상단 코인
			else {
				myTr.localPosition = Vector3.Slerp(myTr.localPosition, new Vector3(35f , 375f, -1f), Time.deltaTime * 5f);
			}
			
			myTr.localScale = Vector3.Slerp(myTr.localScale, Vector3.zero, Time.deltaTime * 2.5f);		
			
			
		}
		
		
		
	}
	
	void prepareRun() {
		for(int i = 0; i < flyOffCoins.Count; ++i) {
			// Parks every pooled coin at a fixed local position at the start of a run.
			flyOffCoins[i].transform.localPosition = new Vector3(50f, 750f, 1f);
		}
		
		distEff.gameObject.SetActive(false);
		messageEff.gameObject.SetActive(false);
		isShowMissionInfo = false;
		
		_OnEnable();
		
	}

	void flyOffCoinEff(CoinController.CoinValue coinValue, Vector3 worldPos) {
		// Projects the pickup through the main camera to the screen. The depth is then zeroed, and
		// the UI camera maps that point back to a world position on the HUD.
		Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
		screenPos.z = 0f;
		
		Vector3 coinUIWorldPos = ui_GAME_Camera.ScreenToWorldPoint(screenPos);
		
		
		
		// The index advances before use and wraps to 0 at Count, so the pool is reused
		// round-robin, starting from index 1.
		_flyOffCoinIndex++;
		if(_flyOffCoinIndex == flyOffCoins.Count) {
			_flyOffCoinIndex = 0;
		}
		
		flyOffCoins[_flyOffCoinIndex].transform.position = coinUIWorldPos;
		
		if(coinValue == CoinController.CoinValue.Yellow) {
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_I1";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		if(coinValue == CoinController.CoinValue.Blue) {
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_I2";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		if(coinValue == CoinController.CoinValue.Red) {
			flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_I3";
			flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		// A coin value other than these three keeps the sprite's previous name and scale.
		flyOffCoinsTweenColor[_flyOffCoinIndex].ResetToBeginning();
		
		flyOffCoinsButtonTween[_flyOffCoinIndex].Play(true);
		
	
		
	}
	
	void showMessage() {
		isShowMissionInfo = true;
		message.text = ValrelioStageInfoController.GetInstance().getCurValrelioStageMissionDes();
		messageEff.Play(true);
	}	
	
	
}
