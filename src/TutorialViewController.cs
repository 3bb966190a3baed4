/*
 * Plays tutorial hints in response to TutorialController events. A full hint fades in an icon, the
 * finger and the description label, and moves the finger between two anchor sprites. After
 * fadeOutSec it starts their fade-out tweens. Short instructions do the same without the label
 * tweens and hold for fadeOutSecShort. Every hint is a coroutine started by an event handler, and
 * all hints share the same tween objects, so each rewinds its tweens with ResetToBeginning before
 * playing them. Before a run, the fade-in tweens are rewound.
 */
using UnityEngine;
using System.Collections;

public class TutorialViewController : MonoBehaviour {

    public GameObject obj_tutorParent;

    #region Tutorial_UI

    public UILabel lbl_desc;

    //sprite
    public UISprite spr_tilt;
    public UISprite spr_finger;
    public UISprite spr_arrow_up;
    public UISprite spr_arrow_down;
    public UISprite spr_arrow_left;
    public UISprite spr_arrow_right;

    //animation
    public TweenAlpha ta_tilt_in;
    public TweenAlpha ta_tilt_out;

    public TweenAlpha ta_finger_in;
    public TweenAlpha ta_finger_out;

    public TweenAlpha ta_arrow_up_in;
    public TweenAlpha ta_arrow_up_out;

    public TweenAlpha ta_arrow_down_in;
    public TweenAlpha ta_arrow_down_out;

    public TweenAlpha ta_arrow_left_in;
    public TweenAlpha ta_arrow_left_out;

    public TweenAlpha ta_arrow_right_in;
    public TweenAlpha ta_arrow_right_out;

    public TweenAlpha ta_label_in;
    public TweenAlpha ta_label_out;

    public TweenTransform tt_finger;

    public UISprite spr_anchor_up;
    public UISprite spr_anchor_down;
    public UISprite spr_anchor_left;
    public UISprite spr_anchor_right;

    /// <summary>
    /// Seconds a full hint stays up before its fade-out tweens start; also used as the opening
    /// delay of the test sequence.
    /// </summary>
    public float fadeOutSec = 5f;
    /// <summary>
    /// Hold time for the short instruction hints.
    /// </summary>
    public float fadeOutSecShort = 0.8f;
    #endregion

    // Use this for initialization
    void Awake() {
        TutorialController.OnStartPhase += ev_showPhase;
        TutorialController.OnShowInstruction += ev_showInstruction;
        GameController.OnPrepareRun += ev_prepareRun;
    }

    void OnDestroy() {
        TutorialController.OnStartPhase -= ev_showPhase;
        TutorialController.OnShowInstruction -= ev_showInstruction;
        GameController.OnPrepareRun -= ev_prepareRun;
    }

    void Start() {

    }

    /// <summary>
    /// Editor context-menu entry that plays every hint in turn, for previewing without gameplay
    /// events.
    /// </summary>
    [ContextMenu("test")]
    void test() {
        StartCoroutine(_test());
    }

    /// <summary>
    /// Each yield on StartCoroutine waits for that hint's coroutine to end after its hold, so the
    /// hints play one after another. The fade-out tweens are only started, not awaited, so each
    /// next hint begins while the previous one is still fading.
    /// </summary>
    IEnumerator _test() {
        yield return new WaitForSeconds(fadeOutSec);

        yield return StartCoroutine(_playTiltTutor());
        yield return StartCoroutine(_playJumpTutor());
        yield return StartCoroutine(_playSlideTutor());
        yield return StartCoroutine(_playTurnTutor(true));
        yield return StartCoroutine(_playTurnTutor(false));
    }

    #region Tutorial_High_Level_Interface
    /// <summary>
    /// Only the fade-in tweens are rewound; the out tweens and tt_finger keep their state until a
    /// hint plays.
    /// </summary>
    void ev_prepareRun() {
        ta_arrow_down_in.ResetToBeginning();
        ta_arrow_left_in.ResetToBeginning();
        ta_arrow_right_in.ResetToBeginning();
        ta_arrow_up_in.ResetToBeginning();
        ta_finger_in.ResetToBeginning();
        ta_label_in.ResetToBeginning();
        ta_tilt_in.ResetToBeginning();
    }

    /// <summary>
    /// A phase without a case shows no hint, and Turn always starts the left-turn version here.
    /// </summary>
    void ev_showPhase(TutorialController.Phase phase) {
        switch (phase) {
            case TutorialController.Phase.Jump:
                StartCoroutine(_playJumpTutor());
                break;
            case TutorialController.Phase.Slide:
                StartCoroutine(_playSlideTutor());
                break;
            case TutorialController.Phase.Tilt:
                StartCoroutine(_playTiltTutor());
                break;
            case TutorialController.Phase.Turn:
                StartCoroutine(_playTurnTutor(true));
                break;
        }
    }

    /// <summary>
    /// Tilt has no short version, so a Tilt instruction shows nothing.
    /// </summary>
    void ev_showInstruction(TutorialController.Phase phase,bool isLeft) {
        switch (phase) {
            case TutorialController.Phase.Jump:
                StartCoroutine(_playJumpTutorShort());
                break;
            case TutorialController.Phase.Slide:
                StartCoroutine(_playSlideTutorShort());
                break;
            case TutorialController.Phase.Turn:
                StartCoroutine(_playTurnTutorShort(isLeft));
                break;
        }
    }
    #endregion

    [ContextMenu("play tilt tutor")]
    void PlayTiltTutor() {
        StartCoroutine(_playTiltTutor());
    }

    /// <summary>
    /// The tilt hint has no finger motion, only the tilt icon and the label.
    /// </summary>
    IEnumerator _playTiltTutor() {
        lbl_desc.text = Strings.TutorTilt();

        ta_tilt_in.ResetToBeginning();
        ta_tilt_in.PlayForward();

        ta_label_in.ResetToBeginning();
        ta_label_in.PlayForward();

        // A hint started during this wait shares the finger and label tweens, and this coroutine
        // still starts their fade-out when the wait ends.
        yield return new WaitForSeconds(fadeOutSec);

        ta_tilt_out.ResetToBeginning();
        ta_tilt_out.PlayForward();

        ta_label_out.ResetToBeginning();
        ta_label_out.PlayForward();
    }

    [ContextMenu("play jump tutor")]
    void PlayJumpTutor() {
        StartCoroutine(_playJumpTutor());
    }

    IEnumerator _playJumpTutor() {
        lbl_desc.text = Strings.TutorJump();

        ta_arrow_up_in.ResetToBeginning();
        ta_arrow_up_in.PlayForward();

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        ta_label_in.ResetToBeginning();
        ta_label_in.PlayForward();

        // The finger moves from the lower anchor to the upper one, an upward swipe matching the up
        // arrow.
        tt_finger.from = spr_anchor_down.transform;
        tt_finger.to = spr_anchor_up.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSec);

        ta_arrow_up_out.ResetToBeginning();
        ta_arrow_up_out.PlayForward();

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();

        ta_label_out.ResetToBeginning();
        ta_label_out.PlayForward();
    }

    /// <summary>
    /// Same as _playJumpTutor but without label tweens, so lbl_desc changes text while its
    /// visibility stays with whichever label tween ran last.
    /// </summary>
    IEnumerator _playJumpTutorShort() {
        lbl_desc.text = Strings.TutorJump();

        ta_arrow_up_in.ResetToBeginning();
        ta_arrow_up_in.PlayForward();

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        tt_finger.from = spr_anchor_down.transform;
        tt_finger.to = spr_anchor_up.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSecShort);

        ta_arrow_up_out.ResetToBeginning();
        ta_arrow_up_out.PlayForward();

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();
    }

    [ContextMenu("play slide tutor")]
    void PlaySlideTutor() {
        StartCoroutine(_playSlideTutor());
    }

    IEnumerator _playSlideTutor() {
        lbl_desc.text = Strings.TutorSlide();

        ta_arrow_down_in.ResetToBeginning();
        ta_arrow_down_in.PlayForward();

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        ta_label_in.ResetToBeginning();
        ta_label_in.PlayForward();

        // The reverse of the jump motion: the finger goes from the upper anchor to the lower one.
        tt_finger.from = spr_anchor_up.transform;
        tt_finger.to = spr_anchor_down.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSec);

        ta_arrow_down_out.ResetToBeginning();
        ta_arrow_down_out.PlayForward();

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();

        ta_label_out.ResetToBeginning();
        ta_label_out.PlayForward();
    }

    IEnumerator _playSlideTutorShort() {
        lbl_desc.text = Strings.TutorSlide();

        ta_arrow_down_in.ResetToBeginning();
        ta_arrow_down_in.PlayForward();

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        tt_finger.from = spr_anchor_up.transform;
        tt_finger.to = spr_anchor_down.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSecShort);

        ta_arrow_down_out.ResetToBeginning();
        ta_arrow_down_out.PlayForward();

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();
    }

    [ContextMenu("play turn tutor")]
    void PlayTurnTutor() {
        StartCoroutine(_playTurnTutor(true));
    }

    /// <summary>
    /// isLeft picks the left or right arrow tweens; the finger and label tweens are shared by both
    /// directions.
    /// </summary>
    IEnumerator _playTurnTutor(bool isLeft) {
        lbl_desc.text = Strings.TutorTurn();

        if ( isLeft ) {
            ta_arrow_left_in.ResetToBeginning();
        } else {
            ta_arrow_right_in.ResetToBeginning();
        }

        if ( isLeft ) {
            ta_arrow_left_in.PlayForward();
        } else {
            ta_arrow_right_in.PlayForward();
        }

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        ta_label_in.ResetToBeginning();
        ta_label_in.PlayForward();

        // For a left turn the finger travels from the right anchor to the left one; a right turn
        // swaps them.
        tt_finger.from = isLeft ? spr_anchor_right.transform : spr_anchor_left.transform;
        tt_finger.to = isLeft ? spr_anchor_left.transform : spr_anchor_right.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSec);

        if ( isLeft ) {
            ta_arrow_left_out.ResetToBeginning();
        } else {
            ta_arrow_right_out.ResetToBeginning();
        }

        if ( isLeft ) {
            ta_arrow_left_out.PlayForward();
        } else {
            ta_arrow_right_out.PlayForward();
        }

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();

        ta_label_out.ResetToBeginning();
        ta_label_out.PlayForward();
    }

    /// <summary>
    /// Short turn hint; the direction comes from ev_showInstruction's isLeft argument.
    /// </summary>
    IEnumerator _playTurnTutorShort(bool isLeft) {
        lbl_desc.text = Strings.TutorTurn();

        if ( isLeft ) {
            ta_arrow_left_in.ResetToBeginning();
        } else {
            ta_arrow_right_in.ResetToBeginning();
        }

        if ( isLeft ) {
            ta_arrow_left_in.PlayForward();
        } else {
            ta_arrow_right_in.PlayForward();
        }

        ta_finger_in.ResetToBeginning();
        ta_finger_in.PlayForward();

        tt_finger.from = isLeft ? spr_anchor_right.transform : spr_anchor_left.transform;
        tt_finger.to = isLeft ? spr_anchor_left.transform : spr_anchor_right.transform;
        tt_finger.ResetToBeginning();
        tt_finger.PlayForward();

        yield return new WaitForSeconds(fadeOutSecShort);

        // Fades out only the arrow that was faded in above.
        if ( isLeft ) {
            ta_arrow_left_out.ResetToBeginning();
        } else {
            ta_arrow_right_out.ResetToBeginning();
        }

        if ( isLeft ) {
            ta_arrow_left_out.PlayForward();
        } else {
            ta_arrow_right_out.PlayForward();
        }

        ta_finger_out.ResetToBeginning();
        ta_finger_out.PlayForward();
    }

}
