/*
 * Shows the user's level, experience progress, gold and gems, filling the labels on Start and
 * again whenever UserController raises OnDataUpdated.
 */
using UnityEngine;

public class TopBarViewController : MonoBehaviour {
    public UILabel lvLabel;
    public UISlider lvProgSlider;
    public UILabel lvProgLabel;
    public UILabel coinLabel;
    public UILabel gemLabel;

    void ev_rDataUpdated() {
        setElements();
    }

	void Awake () {
        UserController.OnDataUpdated += ev_rDataUpdated;
    }

    void OnDestroy() {
        UserController.OnDataUpdated -= ev_rDataUpdated;
    }
	
	// Use this for initialization
	void Start () {
        setElements();
    }

    void setElements() {
        lvLabel.text = UserController.getInstance().Level.ToString();
        lvProgSlider.value = UserController.getInstance().getExperienceProgress();
        // Progress is a fraction truncated to a whole percent, so 0.678 shows as "67%".
        lvProgLabel.text = ((int)(UserController.getInstance().getExperienceProgress() * 100)).ToString() + "%";
        coinLabel.text = UserController.getInstance().Gold.ToString("N0");
        gemLabel.text = UserController.getInstance().Gem.ToString("N0");
    }
}
