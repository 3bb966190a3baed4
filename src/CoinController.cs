/*
 * Drives one collectible coin: it spins while visible, floats to a raised height while the player
 * boosts in flight mode, and tests for pickup on player state changes. CoinSetController.init
 * calls init to record the authored position and the owning road cell. CoinsController's static
 * CoinControllerEvent then snaps the coin back to that position. On each stateChange PlayerEvent,
 * on its cell or near the player, handlePlayerUpdate compares squared distances against the
 * collect and magnet thresholds and pulls attracted coins toward the player. On pickup it hides
 * the coin and raises the static CoinEvent.
 */
using System;
using UnityEngine;

public class CoinController : MonoBehaviour
{

	public enum CoinValue {
		Yellow,
		Blue,
		Red
	};

	public delegate void CoinEventHandler(CoinValue coinValue, Vector3 worldPos);
	/// <summary>
	/// Raised once per pickup with the coin's colour and world position, just before the coin
	/// returns to its authored spot.
	/// </summary>
	public static CoinEventHandler CoinEvent;

    public CoinValue coinValue;

	public GameObject shadow;

	private RoadCell _belongedTo;

	/// <summary>
	/// Added to the attraction speed on each attraction step, so the step length after n steps is
	/// 0.01 × n world units.
	/// </summary>
	private float acceleration = .01f;
	
    private Vector3 _originalPos;


	/// <summary>
	/// Set once the magnet pulls the coin. While true, Update's flight-height easing is skipped and
	/// the coin keeps homing in; init clears it.
	/// </summary>
	bool attracted = false;
	float currentVelocity = 0f;

	private bool inited = false;

    void Awake()
    {
		PlayerController.PlayerEvent += playerEvent;
    }

    void Start () {
		transform.rotation = Quaternion.Euler(0f,UnityEngine.Random.Range(0f, 360f),0f);
		CoinsController.CoinControllerEvent += CoinControllerEvent;
        
    }

	void OnDestroy()
	{
		PlayerController.PlayerEvent -= playerEvent;

		CoinsController.CoinControllerEvent -= CoinControllerEvent;
	}

    void Update () {
		if(GetComponent<Renderer>().isVisible){
			// Spins at 5 radians (about 286 degrees) per second, only while a camera can see the
			// renderer.
			transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 5 * Mathf.Rad2Deg);
		}

		if( GameController.GetInstance().getCurrentPlayer() != null && attracted == false ) 
		{
			if( GlobalSettings.GetInstance().flightMode ) {
				if(GameController.GetInstance().getCurrentPlayer().isBoosting) {
					// Eases local y toward flightHeight + 1.13 by a deltaTime × _coinFlightLerp
					// fraction of the gap each frame.
					if(transform.localPosition.y != GlobalSettings.GetInstance().flightHeight + 1.13f) {
						transform.localPosition = new Vector3( transform.localPosition.x, Mathf.Lerp( transform.localPosition.y, GlobalSettings.GetInstance().flightHeight + 1.13f, Time.deltaTime * GlobalSettings.GetInstance()._coinFlightLerp ), transform.localPosition.z );
					} 
				} else {
					// After boosting ends, eases back to the authored height and stops within 0.01
					// of it.
					if(Mathf.Abs(transform.localPosition.y - _originalPos.y) > 0.01f) {
						transform.localPosition = new Vector3( transform.localPosition.x, Mathf.Lerp( transform.localPosition.y, _originalPos.y, Time.deltaTime * GlobalSettings.GetInstance()._coinFlightLerp ), transform.localPosition.z );
					} 
				}
			}
		}
    }

	public void init(RoadCell cell) {
		// The authored position is captured only on the first init, so reused coins return to
		// their prefab spot and not to a raised height; the z follows the cell, which
		// CoinSetController has just set.
		if (!inited) {
			_originalPos = transform.localPosition;
			inited = true;
		}
		_originalPos.z = transform.localPosition.z;

        _belongedTo = cell;
		attracted = false;
		currentVelocity = 0f;

		if (GameController.GetInstance().getCurrentPlayer() != null) {
			// A coin initialised mid-boost in flight mode starts at the raised height instead of
			// easing up to it.
			if ( GlobalSettings.GetInstance().flightMode && GameController.GetInstance().getCurrentPlayer().isBoosting ) {
				transform.localPosition = new Vector3( transform.localPosition.x, GlobalSettings.GetInstance().flightHeight + 1.13f, transform.localPosition.z );
			} 
		}
	}

	public void CoinControllerEvent()
	{
		// Runs for every subscribed coin whenever CoinsController attaches a tile, restoring the
		// authored position, or the flight height during a boost.
		transform.localPosition = _originalPos;
		if (GameController.GetInstance().getCurrentPlayer() != null) {
			if ( GlobalSettings.GetInstance().flightMode && GameController.GetInstance().getCurrentPlayer().isBoosting ) {
				transform.localPosition = new Vector3( transform.localPosition.x, GlobalSettings.GetInstance().flightHeight + 1.13f, transform.localPosition.z );
			} 
		}
	}

	void handlePlayerUpdate(Transform player, Transform playerRoot, bool magnetActive, float orgCollectDistance, float magnetCollectDistance, float magnetAttractDistance)
	{

		// A disabled renderer marks a coin as already collected, so it is not collected again.
		if ( GetComponent<Renderer>().enabled == true )
		{
			if (shadow && !shadow.activeSelf) {
				shadow.SetActive (true);
			}
			// These thresholds are compared against squared distances below, so the settings act
			// as squared values.
			float collectDistance = magnetActive ? magnetCollectDistance : orgCollectDistance; 

            // Coins does not collect if player loops back on them and is boosting and moving forward
            // so the following loop fixes this:

            Vector3 coinPos;
            Vector3 dist;
            Vector3 distHeightFix;
            float sqrDist;
            float zVar = 0.0f;
            // Iterations 1, 2 and 3 use offsets 0, 0.5 and 0.5 again, so the probes sit at the
            // player root and half a unit behind it along player.forward. The first match collects
            // the coin and breaks.
            for(int i = 1; i < 4; i++)
            {
                if (i == 0)
                {
                    zVar = -0.3f;
                }
                else if (i == 1)
                {
                    zVar = 0.0f;
                }
                else if (i == 2)
                {
                    zVar = 0.5f;
                }

                coinPos = playerRoot.position - (player.forward * zVar);
				dist = transform.position - coinPos;
				// Halving the vertical gap makes height count a quarter as much in the squared
				// distance: a coin 1 unit above contributes 0.25.
				distHeightFix = new Vector3(dist.x, dist.y/2.0f, dist.z);
				sqrDist = distHeightFix.sqrMagnitude;

				if( magnetActive && sqrDist < magnetAttractDistance && attracted == false)
				{
					attracted = true;
					currentVelocity = 0;
				}

				bool magnetForceDistanceAt = false;
				if(attracted){
					// An attracted coin must come within 75% of the collect threshold. It also
					// collects once its step length reaches its remaining distance to the player.
					collectDistance = (magnetActive ? magnetCollectDistance : orgCollectDistance) * 0.75f;
					// This sits inside the probe loop, so an attracted coin accelerates and moves
					// once per probe, up to three times per event.
					currentVelocity += acceleration;
					Vector3 prev = transform.position;
					transform.position = transform.position + Vector3.Normalize(playerRoot.position-transform.position) * currentVelocity;
					// Example: at velocity 0.05 the coin collects once its pre-step distance to
					// player.position is at most 0.05.
					if(currentVelocity*currentVelocity >= Vector3.SqrMagnitude(prev - player.position)) {
						magnetForceDistanceAt = true;
					}
				}
				

				if ( sqrDist < collectDistance || magnetForceDistanceAt == true) {
					// Collect coin
					
					GetComponent<Renderer>().enabled = false;

					if (shadow && shadow.activeSelf) {
						shadow.SetActive (false);
					}

					if (CoinEvent != null) {
						CoinEvent(coinValue, transform.position);
	                }
					transform.localPosition = _originalPos;
					break;
				}
			}
		}
	}

    public void playerEvent(PlayerController.playerEventType eventType, PlayerController player)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Only coins on the player's current road cell, or within the magnet attract distance
        // (compared squared), are tested, and only on stateChange events.
        if (RoadController.GetInstance().getCurrentCell() == _belongedTo || (player.transform.position - transform.position).sqrMagnitude < GlobalSettings.GetInstance().coinMagnetAttractDistance * GlobalSettings.GetInstance().coinMagnetAttractDistance)
        {
			if( eventType == PlayerController.playerEventType.stateChange ) {
				handlePlayerUpdate(player.transform, player.rootTransform, player.magnetActive, GlobalSettings.GetInstance().coinCollectDistance, GlobalSettings.GetInstance().coinMagnetCollectDistance, GlobalSettings.GetInstance().coinMagnetAttractDistance);
			}
        }
    }

}
