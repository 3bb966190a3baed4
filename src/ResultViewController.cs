/*
 * Fills the result screen when the menu reports that the Result view was added. It first updates
 * the current stage's longest distance, highest score and clear flag, saving each one only when it
 * changed. It then writes the run figures into the labels and sets the restart button state. The
 * entry animation waits for the next Update through the pendingAnimations flag, and Update
 * rewrites the best-score label every frame according to game mode. Handlers are subscribed in
 * Awake and removed in OnDestroy, so a destroyed view no longer receives menu events.
 */
using UnityEngine;

public class ResultViewController : MonoBehaviour {
    public UILabel distanceLabel;
    public UILabel scoreGameLabel;
    public UILabel scoreBonusLabel;
    public UILabel scoreTotalLabel;
    public UILabel scoreBestLabel;
    public UILabel missionLabel;
    public UILabel expGoldLabel;
    public GameObject missionClearGrp;
    public GameObject restartGrp;
    public UIPlayTween playTween;

    /// <summary>
    /// Set by ev_viewAdded and cleared by the first Update after it, so the tweens start one frame
    /// after the labels are filled.
    /// </summary>
    private bool pendingAnimations = false;

    void ev_viewAdded(UIViewType t) {
        if ( t == UIViewType.Result ) {
            setElements();
            pendingAnimations = true;
        }
    }

    /// <summary>
    /// Leaving for the title from the game ends the session through GameInfoController; other
    /// button types are ignored here.
    /// </summary>
    void ev_menuBtn(MenuBtnType type,System.Object param) {
        if ( type == MenuBtnType.to_title_from_game ) {
            GameInfoController.GetInstance().finishGame();
        }
    }
    void Awake() {
        MenuController.OnViewAdded += ev_viewAdded;
        MenuBtn.OnMenuBtn += ev_menuBtn;
    }
    void OnDestroy() {
        MenuController.OnViewAdded -= ev_viewAdded;
        MenuBtn.OnMenuBtn -= ev_menuBtn;
    }

    /// <summary>
    /// Records are updated before any label text is set, so scoreBestLabel below already shows a
    /// new high score from this run. Each save happens only on a strict improvement, so a tie with
    /// the stored value writes nothing.
    /// </summary>
    void setElements() {
        if ( GameInfoController.GetInstance ().getTotalDistance () > ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mLongestDistance ) {
            ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mLongestDistance = GameInfoController.GetInstance ().getTotalDistance ();
            ValrelioStageInfoController.GetInstance ().saveLongestDistances ();
        }

        if ( GameInfoController.GetInstance ().getTotalScore () > ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mHighestScore ) {
            ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mHighestScore = GameInfoController.GetInstance ().getTotalScore ();
            ValrelioStageInfoController.GetInstance ().saveHighestScores ();
        }

        // The clear flag is only ever set here, never reset. Progress of 1 or more (for example
        // 1.0) marks the stage cleared, and saveClear runs only on that first transition.
        if ( ! ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mbClear && ValrelioStageInfoController.GetInstance ().missionProgress () >= 1f ) {
            ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mbClear = true;
            ValrelioStageInfoController.GetInstance ().saveClear ();
        }

        distanceLabel.text = GameInfoController.GetInstance().getTotalDistance().ToString("N0") + "m";
        scoreGameLabel.text = GameInfoController.GetInstance().getGameScore().ToString("N0");
        scoreBonusLabel.text = GameInfoController.GetInstance().getBonusScore().ToString("N0");
        scoreTotalLabel.text = GameInfoController.GetInstance().getTotalScore().ToString("N0");
        // Uses plain ToString, unlike the "N0" labels around it, so it has no group separators;
        // Update overwrites it every frame anyway.
        scoreBestLabel.text = ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mHighestScore.ToString();
        missionLabel.text = ValrelioStageInfoController.GetInstance ().getCurValrelioStageMissionDes();
        // Bonus factors are fractions shown as whole percents, so an Experience bonus of 0.25
        // prints as "(25%)". Experience and gold go on two lines of one label.
        expGoldLabel.text = GameInfoController.GetInstance ().getTotalExperience ().ToString ("N0") + "(" + (GameInfoController.GetInstance ().getTotalBonus ().Experience * 100f).ToString ("N0") + "%)\n" +
            GameInfoController.GetInstance ().getTotalGold ().ToString ("N0") + "(" + (GameInfoController.GetInstance ().getTotalBonus ().EndGold * 100f).ToString ("N0") + "%)";

        missionClearGrp.SetActive (ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mbClear);

        // Restart is disabled and greyed only when a level-up is pending in Normal mode. In every
        // other case it is re-enabled, because the same object is reused across results.
        if ( UserController.getInstance().canLevelUp() && 
             GameController.GetInstance().mode == GameMode.Normal ) {
            restartGrp.GetComponent<Collider>().enabled = false;
            restartGrp.GetComponent<UIButton>().UpdateColor(false,true);
        } else {
            restartGrp.GetComponent<Collider>().enabled = true;
            restartGrp.GetComponent<UIButton>().UpdateColor(true,true);
        }
    }

    void Update() {
        if ( pendingAnimations ) {
            pendingAnimations = false;
            // Passing true includes inactive children, so tweens on hidden objects are rewound
            // too. Only tweens in playTween's group are reset, and then Play(true) runs them
            // forward from the start.
            foreach ( var tween in playTween.tweenTarget.GetComponentsInChildren<UITweener>(true) ) {
                if ( tween.tweenGroup == playTween.tweenGroup ) {
                    tween.ResetToBeginning();
                }
            }
            playTween.Play(true);
        }

        // Best score is shown only in Normal and Propellor modes. Other modes show "-".
        if ( GameController.GetInstance().mode == GameMode.Normal || GameController.GetInstance().mode == GameMode.Propellor) {
            scoreBestLabel.text = ValrelioStageInfoController.GetInstance ().getCurValrelioStageInfo ().mHighestScore.ToString();
        } else {
            scoreBestLabel.text = "-";
        }
    }
}
