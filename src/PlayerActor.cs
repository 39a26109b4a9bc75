/*
 * Turns one player's controller input into ship launches. Face buttons toggle crew types in a
 * child ShipCrewLoadout, holding A charges, and releasing A spawns ShipPrefab carrying the loaded
 * crew, with power from the charge and tilt from FiringAngle. The horizontal stick turns
 * FiringAngle, Update colours and fills the ReticleContainer, and LateUpdate rotates it. Shots are
 * at least one second apart and crew toggles a quarter second apart.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerActor : MonoBehaviour
{
    public enum PlayerState 
    { 
        Normal = 0
    };

    // Members
    public PlayerState PState;
    public GameObject ShipPrefab;

    // charge
    float StartChargeTime = 0;
    public float MaxChargeTime;

    /// <summary>
    /// Starting at -5 makes CanFire true from the first frame, since Time.time begins near 0.
    /// </summary>
    float LastFireTime = -5f;
    float TimeBetweenFire = 1f;
    float TimeBetweenCrewLoad = 0.25f;
    
    public bool CanFire
    {
        get
        {
            return Time.time - LastFireTime > TimeBetweenFire;
        }
    }
    public bool IsCharging { get; private set; }

    public int PlayerNum
    {
        get
        {
            Controller c = GetComponent<Controller>();
            if (c)
            {
                return c.playernum;
            }

            return -1;
        }
    }

    private GameObject ReticleRenderer;

    public float CurrentCharge
    {
        get
        {
            if(IsCharging == false) { return 0f; }
            // Charge rises linearly and saturates: with MaxChargeTime 2, holding for 1 second
            // gives 0.5 and anything beyond 2 seconds gives 1.
            return Mathf.Clamp(Time.time - StartChargeTime, 0, MaxChargeTime) / MaxChargeTime;
        }
    }

    /// <summary>
    /// PlayerNum counts from 1, and index 0 of GameLogic.PlayerColors is the neutral colour, so
    /// player 1 takes index 1.
    /// </summary>
    public Color PlayerColor { get { return GameLogic.PlayerColors[PlayerNum]; } }

    float LastTimeCrewLoaded = 0;

    public float charge = 0;

    private Vector3 GetFiringAngle()
    {
        Controller c = GetComponent<Controller>();
        if (c)
        {
            Vector3 direction = new Vector3(c.h_axis, c.v_axis, 0.0f);
            return direction.normalized;
        }

        return Vector3.zero;
    }


    public float FiringAngle = 0;

    public Controller controller
    {
        get
        {
            return GetComponent<Controller>();
        }
    }
    
    // START
    private void Start ( )
    {
        IsCharging = false;
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
    }

    // UPDATE
    private void Update ( )
	{
        
         // Sets ReticleRenderer, which the launch in FixedUpdate and the rotation in LateUpdate
         // read; the last descendant found with the name is kept, and it needs a ChargeMeter child
         // holding an Image.
         foreach (var go in this.GetComponentsInChildren<Transform>())
        {
            if (go.name == "ReticleContainer")
            {
                ReticleRenderer = go.gameObject;
                foreach(var sr in ReticleRenderer.GetComponentsInChildren<SpriteRenderer>())
                {
                    sr.color = PlayerColor;
                }
                var cm = go.Find("ChargeMeter").gameObject.GetComponent<Image>();
                cm.color = PlayerColor;
                cm.fillAmount = CurrentCharge;
            }
        }
    }

    // FIXED UPDATE - Update at the Physics step
    private void FixedUpdate ( )
	{
        charge = CurrentCharge;
        Controller c = GetComponent<Controller>();
        // Full left deflection (-1) adds 2 degrees per physics step, which at a 0.02 s fixed step
        // is 100 degrees a second.
        FiringAngle += -c.h_axis * 2f;

        ShipCrewLoadout scl = GetComponentInChildren<ShipCrewLoadout>();

        // Toggling is allowed only while not charging, after the shot cooldown, and 0.25 s after
        // the last toggle, so one held button does not flip the same type every step.
        if (CanFire && IsCharging == false && ((Time.time - LastTimeCrewLoaded) > TimeBetweenCrewLoad))
        {
            if (c.y_button || c.x_button || c.b_button)
            {
                Crew.CrewType ct = Crew.CrewType.Dog;
                if (c.y_button)
                {
                        ct = Crew.CrewType.Dog;
               }
                else if (c.x_button)
                {
                        ct = Crew.CrewType.Cat;
               }
                else if (c.b_button)
                {
                        ct = Crew.CrewType.Frog;
                }
                scl.ToggleCrewType(ct);
               LastTimeCrewLoaded = Time.time;
            }
        }

        if (IsCharging == false)
        {
            // Holding A during the cooldown does nothing; charging starts on the first step after
            // it ends with A still held.
            if (CanFire && c.a_button == true )
            {
                IsCharging = true;
                StartChargeTime = Time.time;
            }
        }
        else
        {
            // Releasing A launches, and the charge read at this moment sets percentPower, so an
            // early release gives a smaller orbit.
            if (c.a_button == false)
            {
                GameObject go = GameObject.Instantiate(ShipPrefab);
                foreach(var rend in go.gameObject.GetComponentsInChildren<SpriteRenderer>())
                {
                    rend.color = PlayerColor;
                }
                ShipController sc = go.GetComponent<ShipController>();
                CrewSpawner cs = GameObject.FindObjectOfType<CrewSpawner>();
                foreach(var loadedType in scl.LoadedCrewTypes)
                {
                    // Fresh crew are spawned for each loaded type and parented to the ship; the
                    // loadout list records only types.
                    cs.SpawnCrew(loadedType, PlayerNum).TransferTo(sc.gameObject);
                }
                sc.percentPower = CurrentCharge;
                sc.tiltAngle = FiringAngle;
                sc.Owner = this;
                var launchPosition = ReticleRenderer.GetComponentInChildren<SpriteRenderer>().transform.position;
                // The launch point is stored mirrored because ShipController.CalcPosition negates
                // X and Y; a reticle sprite at (2, 1) makes the orbit's ellipse pass through (2,
                // 0.8).
                sc.X = launchPosition.x* -1;
                sc.Y = launchPosition.y * -0.8f;
                
                
                // reset for next shot
                LastFireTime = Time.time;
                scl.ClearLoadedCrew();
                IsCharging = false;
            }
        }
    }

    float VectorToAngle(Vector2 vec)
    {
        return (Mathf.Atan2(vec.y, vec.x) * 180 / Mathf.PI);
    }

    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
        return Quaternion.Euler(angles) * (point - pivot) + pivot;
    }

 
    void LateUpdate()
    {
        if(ReticleRenderer)
        {
            ReticleRenderer.transform.rotation = Quaternion.AngleAxis(-1 * FiringAngle + 90 ,-1 * Vector3.forward*3);
        }
    }
}
