/*
 * Behaviour on each powerup pickup. Start gives it a random yaw, subscribes to player events and
 * finds the PowerupsController. Each frame it spins, and in flight mode it eases its local height
 * toward flightHeight + 0.33 while the player boosts, or back to the rest height saved by the
 * first init. On a stateChange event it checks whether the player is close enough, reports the
 * collection and hides its renderer. While the renderer is hidden, later events are ignored until
 * init turns it back on.
 */
using UnityEngine;

public class PowerupController : MonoBehaviour
{
    public PowerupsController.PowerupType powerupType;
    private PowerupsController _powerupsController;

    private Vector3 _originalPos;
    private bool inited;
    private Renderer _renderer;

    private void Start()
    {
        // Yaw is a random angle from 0 to 360 degrees around the vertical axis.
        transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0f, 360f), 0);
        PlayerController.PlayerEvent += playerEvent;

        _powerupsController = (PowerupsController)FindObjectOfType(typeof(PowerupsController));

        _renderer = GetComponentInChildren<Renderer>();
    }


    private void OnDestroy()
    {
        PlayerController.PlayerEvent -= playerEvent;
    }


    private void Update()
    {
        if (_powerupsController != null)
        {
            // 5 * Rad2Deg is about 286.5, so the pickup turns 5 radians per second whatever the
            // frame rate.
            transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 5 * Mathf.Rad2Deg);

            if (GameController.GetInstance().getCurrentPlayer() != null)
            {
                if (GlobalSettings.GetInstance().flightMode && GameController.GetInstance().getCurrentPlayer().isBoosting)
                {
                    if (transform.localPosition.y != GlobalSettings.GetInstance().flightHeight + 0.33f)
                    {
                        // Lerp only approaches its target, so without this 0.01 cutoff the
                        // exact-equality test above would keep the easing running.
                        if(Mathf.Abs (transform.localPosition.y - (GlobalSettings.GetInstance().flightHeight + 0.33f)) > 0.01f)
                        {
                            // Each frame closes a fraction deltaTime * _coinFlightLerp of the
                            // remaining gap: at 60 fps with a factor of 6, that is 10% per frame.
                            transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp (transform.localPosition.y, GlobalSettings.GetInstance().flightHeight + 0.33f, Time.deltaTime * GlobalSettings.GetInstance()._coinFlightLerp), transform.localPosition.z);
                        }                       
                    }
                }
                else if (GlobalSettings.GetInstance().flightMode && (!GameController.GetInstance().getCurrentPlayer().isBoosting))
                {
                    if (Mathf.Abs (transform.localPosition.y - _originalPos.y) > 0.01f)
                    {
                        transform.localPosition = new Vector3(transform.localPosition.x, Mathf.Lerp(transform.localPosition.y, _originalPos.y, Time.deltaTime * GlobalSettings.GetInstance()._coinFlightLerp), transform.localPosition.z);
                    }
                }
            }
        }
    }


    private void handlePlayerUpdate(Transform player)
    {
        Vector3 playerPos = player.position;
        // The pickup zone is a cylinder: a horizontal x/z distance test plus a separate vertical
        // tolerance. For example, a player 0.5 away on the ground plane but 3 above is not
        // collected if powerupCollectHeight is 2.
        if (Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(playerPos.x, playerPos.z)) < GlobalSettings.GetInstance().powerupCollect2DDist)
        {
             if (Mathf.Abs(transform.position.y - playerPos.y) < GlobalSettings.GetInstance().powerupCollectHeight)
             {
                 _powerupsController.powerupCollected(powerupType, transform.position);
                 // Hiding the renderer is the collected marker that makes playerEvent return
                 // early, so each placement reports at most one collection.
                 _renderer.enabled = false;
             }
        }
    }

    public void playerEvent(PlayerController.playerEventType eventType, PlayerController player)
    {
        // Only stateChange events are handled; every other event type is ignored.
        if (!_renderer.enabled) 
        {
            return;
        }

        switch (eventType)
        {
            case PlayerController.playerEventType.stateChange:
                handlePlayerUpdate(player.transform);
                break;
        }
    }

    public void init()
    {
        // init can run before Start has filled _renderer, because the spawner activates the object
        // and calls init in the same call, so it looks the renderer up itself.
        if (_renderer == null)
        {
            _renderer = GetComponentInChildren<Renderer>();
        }

        _renderer.enabled = true;

        // The rest height is captured only on the first init, so a reused instance keeps the local
        // y it had when first placed.
        if(!inited)
        {
            _originalPos = transform.localPosition;
            inited = true;
        }

        // Snaps straight to flight height when placed during a boost, instead of easing up from
        // the rest height.
        if (GameController.GetInstance().getCurrentPlayer() != null && GlobalSettings.GetInstance().flightMode && GameController.GetInstance().getCurrentPlayer().isBoosting)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, GlobalSettings.GetInstance().flightHeight + 0.33f, transform.localPosition.z);
        }
    }

    public void init(Vector3 position)
    {
        transform.position = position;
        init();
    }
}
