/*
 * A planet that is complete once its RequiredCrew list is empty; nothing in this class removes
 * entries from it. Start fills the list with random crew types, and the count grows with the
 * planet's distance from the PlayerActor. LateUpdate toggles the incomplete and complete child
 * sprites. While the planet is complete, it destroys each Crew child, respawns one of the same
 * type through CrewSpawner, and extends GameLogic's deadline once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetPlanet : MonoBehaviour
{
    public int GetRequiredCrewMax() {
        if (!homePlanet) {
            return RequiredCrewMax;
        }

        // Example: distance 8, divided by 16 and multiplied by (7 - 3), gives 2, and 2 + 3 = 5,
        // clamped to the range 3–7. Without a PlayerActor the count is a fixed 5. The method needs
        // the fields that Start sets.
        return Mathf.Clamp(Mathf.FloorToInt((homePlanet.transform.position - this.transform.position).magnitude
            / MaxDistanceDifficulty * (gameLogic.PlanetRequiredCrewMax - gameLogic.PlanetRequiredCrewMin)) + gameLogic.PlanetRequiredCrewMin,
            gameLogic.PlanetRequiredCrewMin, gameLogic.PlanetRequiredCrewMax);

    }

    private static readonly int RequiredCrewMax = 5;

    private static readonly int RequiredCrewMin = 2;
    /// <summary>
    /// At this distance and beyond, the requirement reaches GameLogic's maximum.
    /// </summary>
    private static readonly float MaxDistanceDifficulty = 16;

    private System.Random rand = new System.Random();
    public List<Crew.CrewType> RequiredCrew = new List<Crew.CrewType>();

    public List<Sprite> PlanetSprites = new List<Sprite>();

    private SpriteRenderer incompleteSprite;
    private SpriteRenderer completeSprite;

    private bool TransitionedToComplete;

    private GameLogic gameLogic;
    private PlayerActor homePlanet;

    // Start is called before the first frame update
    void Start()
    {
        // These lookups must come before GetRequiredCrewMax, which reads both fields.
        gameLogic = GameObject.FindObjectOfType<GameLogic>();
        homePlanet = GameObject.FindObjectOfType<PlayerActor>();

        System.Array values = System.Enum.GetValues(typeof(Crew.CrewType));

        float requiredCrewCount = GetRequiredCrewMax();
        // Entries already in the list count toward the target, so fewer random entries are added.
        while (RequiredCrew.Count < requiredCrewCount) {
            // The integer Random.Range excludes its upper bound, so each enum value can be picked.
            Crew.CrewType cType = (Crew.CrewType)values.GetValue(UnityEngine.Random.Range(0, values.Length));
            RequiredCrew.Add(cType);
        }


        // Children are matched by exact GameObject name, and LateUpdate needs both to be found.
        foreach (SpriteRenderer child in this.gameObject.GetComponentsInChildren<SpriteRenderer>()) {
            if (child.gameObject.name == "Incomplete Sprite") {
                incompleteSprite = child;
            } else if (child.gameObject.name == "Complete Sprite")
            {
                completeSprite = child;
            }
        }
    }

    void LateUpdate()
    {
        if (IsComplete())
        {
            incompleteSprite.gameObject.SetActive(false);
            completeSprite.gameObject.SetActive(true);

            // Put all crew contained inside me back into existence
            CrewSpawner cs = GameObject.FindObjectOfType<CrewSpawner>();
            // This runs on every frame while the planet is complete, not only on the first.
            foreach (Crew c in this.gameObject.GetComponentsInChildren<Crew>())
            {
                GameObject.Destroy(c.gameObject);
                cs.SpawnCrew(c.CType, 1);
            }
            // This flag limits the deadline extension to once per planet even though this branch
            // repeats every frame.
            if (!TransitionedToComplete) {
                TransitionedToComplete = true;
                GameObject.FindObjectOfType<GameLogic>().IncDefeatTimer();
            }
        }
        else
        {
            incompleteSprite.gameObject.SetActive(true);
            completeSprite.gameObject.SetActive(false);
        }


    }

    public void RandomizePlanetSprite()
    {
        // The integer Random.Range excludes its upper bound, and PlanetSprites must not be empty.
        this.GetComponent<SpriteRenderer>().sprite =
            PlanetSprites[UnityEngine.Random.Range(0, PlanetSprites.Count)];
    }

    public bool IsComplete()
    {
        if (RequiredCrew.Count > 0)
            return false;
        else
            return true;
    }
}
