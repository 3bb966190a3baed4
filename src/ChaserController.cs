/*
 * Moves a chasing creature along the road a short, varying distance behind the current player, and
 * kills the player when they stumble twice within a short window. Each playing frame,
 * updateProgress sets its cell progress to the player's progress minus a world distance divided by
 * the cell's zScale. It then places the chaser with the cell's position and rotation helpers. A
 * steps-behind countdown, refilled on reset and on each stumble, decides whether that distance
 * shrinks toward its minimum or grows toward its maximum. Player events arrive through the static
 * PlayerController.PlayerEvent, which Start subscribes to and OnDestroy removes, and reset must
 * run to seed the cell and the distances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChaserController : MonoBehaviour
{
	public enum chaserAction
	{
		running,
		jumping,
		sliding,
		caughtPlayer
	};



	public List<AnimationClip> clipsRun;
	public List<AnimationClip> clipsJump;
	public List<AnimationClip> clipsDuck;
	public List<AnimationClip> clipsEatPlayer;


    private RoadCell.cellDirection _currentDirection;
    public RoadCell.cellDirection currentDirection
    {
        get { return _currentDirection; }
        set { _currentDirection = value; }
    }

	private RoadCell.cellDirection _pendingDirection;
	public RoadCell.cellDirection pendingDirection
	{
		get { return _pendingDirection; }
		set { _pendingDirection = value; }
	}

	private chaserAction _currentAction;
    public chaserAction currentAction
    {
        get { return _currentAction; }
        set { _currentAction = value; }
    }

    private float _cellProgress;
    public float cellProgress
    {
        get { return _cellProgress; }
        set { _cellProgress = value; }
    }

    private RoadCell _currentCell;
    public RoadCell currentCell
    {
        get { return _currentCell; }
        set { _currentCell = value; }
    }
	
	private float _chaserJump = -1;
	private float _chaserDuck = 0;
	/// <summary>
	/// Seconds left in the close-in phase. It counts down by Time.deltaTime, is clamped to
	/// 0..maxStepBehind, and is refilled to maxStepBehind by reset and by every stumble.
	/// </summary>
	private float _chaserStepsBehind;
	/// <summary>
	/// World distance between chaser and player, kept within minDistBehind..maxDistBehind while the
	/// player lives; divided by the cell's zScale it becomes a cell-progress offset.
	/// </summary>
	private float _chaserDistanceBehind;

	public float timePerStep = 2;
	public float approachFactor = 10;
	public float approachFactor_death = 10; // a different approach speed for death
	public float approachDelay = .3f;
	public float retreatFactor = 5;

	/// <summary>
	/// With these defaults, a stumble within 8 seconds of playing time after a reset or after the
	/// previous stumble is fatal.
	/// </summary>
	private float maxStepBehind = 8;
	private float maxDistBehind = 0.6f;
	private float minDistBehind = 0.12f;

	private void Start()
    {
		GetComponent<AudioSource>().clip = AudioContainer.getAudioClip ("roar");

		configureAnimations ();
		PlayerController.PlayerEvent += playerEvent;

		GetComponent<AudioSource> ().volume = PlayerData.settingsSoundVolume;

	}

	private void OnDestroy()
	{
		// The event is static, so without this the event would keep calling into this destroyed
		// component.
		PlayerController.PlayerEvent -= playerEvent;
	}

	private void Update()
	{
		if (GameController.GetCurrentGameState () == GameController.gameState.playing) {
			updateProgress();
		}
	}

	void LateUpdate(){

		// Pauses the chaser's animations whenever the game is not in the playing state and resumes
		// them when it returns.
		GetComponent<Animation> ().enabled = GameController.GetCurrentGameState () == GameController.gameState.playing;
	}

	public void reset()
	{
		StartCoroutine (resetAction ());
	}

	public IEnumerator resetAction()
	{
		// Starts three quarters of a cell behind the origin, at the same 0.8 foot-to-pivot height
		// that updateProgress adds.
		transform.position = new Vector3 (0, 0.8f, -0.75f*GlobalSettings.GetInstance().roadDistancePerCell);
		configureAnimations (); //we have to reinit the animations as they cease to work after a different anim is played at spawn.


		_currentCell = RoadController.GetInstance().getCurrentCell();
		_cellProgress = 0;
		// Starting at the full countdown means the chaser first closes in, and a stumble in the
		// first 8 seconds of play kills.
		_chaserStepsBehind = maxStepBehind;
		_chaserDistanceBehind = minDistBehind;

		currentDirection = RoadCell.cellDirection.north;
		pendingDirection = RoadCell.cellDirection.north;
		transform.rotation = Quaternion.identity;
		currentAction = chaserAction.running;

		float yieldTime = 0.1f;

		// The run clip is faded in only after this 0.1 second wait, and only if the game is by
		// then in the playing state.
		yield return new WaitForSeconds (yieldTime);

		if (GameController.GetCurrentGameState () == GameController.gameState.playing) {
			
			GetComponent<Animation> ().CrossFade (getRandomAnimation (clipsRun));
		}
		
	}



	public void playerEvent(PlayerController.playerEventType eventType, PlayerController player)
	{
		
		// With noChaserDeaths set, both stumbles and state changes are ignored, so the countdown
		// is never refilled and no animation is snapped back to running.
		if (GlobalSettings.GetInstance ().noChaserDeaths) {
			return;
		}
		if (eventType == PlayerController.playerEventType.playerStumbled)
		{
			// A positive countdown means the previous stumble or reset was less than maxStepBehind
			// seconds of play ago, so this stumble kills. At zero the stumble only refills the
			// countdown and plays the roar.
			if (_chaserStepsBehind > 0) {
				
				//reset the chaser animations to play this one from start.
				if(GetComponent<Animation>()[clipsEatPlayer[0].name].weight < 1.0f){
					GetComponent<Animation>().CrossFade(getRandomAnimation(clipsEatPlayer),0.0f);
				}

				GameController.GetInstance().getCurrentPlayer().killPlayer(PlayerController.playerCollisionResult.caughtByMonster);
			}
			_chaserStepsBehind = maxStepBehind;
			GetComponent<AudioSource>().Play();

		}


		if (eventType == PlayerController.playerEventType.stateChange) {
			// On a player state change, snaps instantly to a random run clip unless the first run
			// clip already plays at full weight.
			if(GetComponent<Animation>()[clipsRun[0].name].weight < 1.0f){
				GetComponent<Animation>().CrossFade(getRandomAnimation(clipsRun),0.0f);
			}
		}

	}

	private void updateProgress()
    {
		if (_currentCell == null) {
			return;
		}
		if (_currentCell.cellCollider != null) {
		}
		if (GameController.GetInstance ().getCurrentPlayer () != null) {

			//steps behind is a double helix mechanism to keep the chaser slightly away from the player, with a slight delay
			//the chaser should never outpace the player
			//the chaser should not snugly stick to player, as it's unpleasant, also the player can traverse really tight autoevasions and that would look unnatural
			//the chaser should run up to and slightly ahead of a player when the player has just impacted
			//I am trying to keep a safe distance esp with the new fast on and off boost mechanism.
			if (GameController.GetInstance ().getCurrentPlayer ().currentAction != PlayerController.playerAction.dying
			  && GameController.GetInstance ().getCurrentPlayer ().currentAction != PlayerController.playerAction.dead
			   ) {
				

				// At 60 fps the countdown falls by about 0.017 per frame, so from 8 it reaches 0
				// after 8 seconds of play. Boosting zeroes it at once, which sends the chaser into
				// retreat.
				_chaserStepsBehind -= Time.deltaTime;
				_chaserStepsBehind = Mathf.Clamp (_chaserStepsBehind, 0, maxStepBehind);
				if(GameController.GetInstance().getCurrentPlayer().isBoosting) {
					_chaserStepsBehind = 0;
				}
				// While counting down, the distance eases toward 0.12 by deltaTime ×
				// approachFactor of the gap each frame (about 17% at 60 fps with factor 10). At
				// exactly zero it eases toward 0.6 using retreatFactor. The clamp on the countdown
				// is what makes the zero test reachable.
				if (_chaserStepsBehind > 0 && _chaserDistanceBehind > minDistBehind) {

					_chaserDistanceBehind = Mathf.Lerp (_chaserDistanceBehind, minDistBehind, Time.deltaTime * approachFactor);
				} else if (_chaserStepsBehind == 0 && _chaserDistanceBehind < maxDistBehind) {
					
					_chaserDistanceBehind = Mathf.Lerp (_chaserDistanceBehind, maxDistBehind, Time.deltaTime * retreatFactor);
				}

				_chaserDistanceBehind = Mathf.Clamp (_chaserDistanceBehind, minDistBehind, maxDistBehind);
				_currentCell = RoadController.GetInstance ().getCurrentCell ();
				// Example: player progress 0.5, distance 0.3 and zScale 1.5 give a chaser progress
				// of 0.3. With player progress 0.1 the same numbers give a negative progress.
				_cellProgress = GameController.GetInstance ().getCurrentPlayer ().cellProgress - _chaserDistanceBehind / (_currentCell.zScale);



			} else if(GameController.GetInstance ().getCurrentPlayer ().deathReason == PlayerController.playerCollisionResult.caughtByMonster)  {
				// When the player dies from being caught, the distance eases to zero with
				// approachFactor_death and is not clamped, so the chaser closes onto the player.
				// Other death reasons leave the distance and cell progress unchanged.
				_chaserDistanceBehind = Mathf.Lerp (_chaserDistanceBehind, 0, Time.deltaTime * approachFactor_death);
				_currentCell = RoadController.GetInstance ().getCurrentCell ();
				_cellProgress = GameController.GetInstance ().getCurrentPlayer ().cellProgress - _chaserDistanceBehind / (_currentCell.zScale);

			}


		}

		// Placement uses the player's pendingDirection and sideways tilt, so the chaser follows
		// the player's lean and upcoming turn; the chaser's own direction properties play no part
		// here.
		transform.position = _currentCell._getCellProgressPosition (_cellProgress, GameController.GetInstance ().getCurrentPlayer ().pendingDirection, _currentCell.zScale);
		transform.Translate (Vector3.right * GameController.GetInstance ().getCurrentPlayer ().tilt);
		transform.rotation = _currentCell._getCellProgressRotation (_cellProgress, GameController.GetInstance ().getCurrentPlayer ().pendingDirection);

		transform.Translate (Vector3.up * 0.8f); //this is the foot to pivot ofset for the chaser.
    }


    private void jump()
    {
        if (_chaserJump > -1)
            return;
        
        _chaserJump = 1;
        _chaserDuck = 0;
        
        currentAction = chaserAction.jumping;
        GetComponent<Animation>().CrossFade(getRandomAnimation(clipsJump));
    }

    private void duck()
    {
        if (_chaserJump > -1 || _chaserDuck > 0)
            return;
        
        _chaserDuck = 1;
        currentAction = chaserAction.sliding;
        
        GetComponent<Animation>().CrossFade(getRandomAnimation(clipsDuck));
    }

    private string getRandomAnimation(List<AnimationClip> anims)
    {
        return anims[UnityEngine.Random.Range(0, anims.Count)].name;
    }

	private void configureAnimations()
	{

		foreach(AnimationClip anim in clipsJump) {
			GetComponent<Animation> () [anim.name].wrapMode = WrapMode.Once;
			GetComponent<Animation> () [anim.name].speed = 1.25f;
		}

		foreach (AnimationClip anim in clipsDuck) {
			GetComponent<Animation> () [anim.name].wrapMode = WrapMode.Once;
			GetComponent<Animation> () [anim.name].speed = 0.75f;
		}

		foreach(AnimationClip anim in clipsRun) {
			GetComponent<Animation> () [anim.name].wrapMode = WrapMode.Loop;
		}


	}


}
