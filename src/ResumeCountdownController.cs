/*
 * Counts down whole seconds while the Resume view is on top of the menu, then sends the
 * game_resume button event. The same handler runs for both views added and views removed, so the
 * count restarts from startSeconds each time either event fires with Resume on top. Update
 * advances time only while Resume is the top view, so the count pauses otherwise. Each time the
 * displayed second drops, the label tweens replay and the sound plays.
 */
using UnityEngine;

public class ResumeCountdownController : MonoBehaviour {

    public UITweener[] countDownTweens;
    public UILabel countDownLabel;
    public int startSeconds;
	public string SFX = "ui_countdown";

    /// <summary>
    /// The number currently shown; it only ever decreases until the next restart.
    /// </summary>
    int currentSeconds;
    /// <summary>
    /// Seconds left, decreasing by frame time; once it goes negative, the resume event is sent.
    /// </summary>
    float currentDelta;
    bool countDownActive;
    
    void Awake() {
        MenuController.OnViewAdded += _OnEnable;
        MenuController.OnViewRemoved += _OnEnable;
    }

    void OnDestroy() {
        MenuController.OnViewAdded -= _OnEnable;
        MenuController.OnViewRemoved -= _OnEnable;
    }

    // Update is called once per frame
    void Update () {
        if ( countDownActive && MenuController.GetInstance().GetTopView() == UIViewType.Resume ) {
            currentDelta -= Time.deltaTime;

            if ( currentDelta < 0 ) {
                countDownLabel.gameObject.SetActive(false);
                MenuBtn.sendEvent(MenuBtnType.game_resume,null);
                countDownActive = false;
            } else {
                // Rounds up. With startSeconds 3, a delta of 2.4 gives 3 and nothing changes; 1.9
                // gives 2, so the label steps and the tweens replay.
                int s = (int)(currentDelta+1);
                if ( s < currentSeconds ) {
                    currentSeconds = s;
                    countDownLabel.text = currentSeconds.ToString();
                    for ( int i = 0; i < countDownTweens.Length; i++ ) {
                        countDownTweens[i].ResetToBeginning();
                        countDownTweens[i].Play(true);
                    }

					AudioController.GetInstance().PlaySE(SFX);
                }
            }
        }
    }

    void _OnEnable(UIViewType type) {
        if ( MenuController.GetInstance().GetTopView() == UIViewType.Resume ) {
            countDownLabel.gameObject.SetActive(false);
            countDownActive = false;
            countDownLabel.gameObject.SetActive(true);
            // Starting just under startSeconds makes (int)(delta+1) equal startSeconds right away
            // (3 - 0.001 + 1 truncates to 3), so the first frame does not step the display.
            currentDelta = (float)startSeconds - 0.001f;
            currentSeconds = startSeconds;
            countDownActive = true;
            countDownLabel.text = currentSeconds.ToString();
            for ( int i = 0; i < countDownTweens.Length; i++ ) {
                countDownTweens[i].ResetToBeginning();
                countDownTweens[i].Play(true);
            }

			AudioController.GetInstance().PlaySE(SFX);
        }
    }
}
