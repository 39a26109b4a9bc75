/*
 * Creates crew from the CrewObjectToSpawn template: at start one of each CrewType for every player
 * GameLogic counts, placed under this object's parent, and later single crew on request for
 * launches.
 */
using UnityEngine;

public class CrewSpawner : MonoBehaviour
{
    public Crew CrewObjectToSpawn;

    // Start is called before the first frame update
    void Start()
    {
        System.Array crewTypes = System.Enum.GetValues(typeof(Crew.CrewType));

        int numberOfPlayers = GameObject.FindObjectOfType<GameLogic>().NumberOfPlayers;
        for (int i = 0; i < numberOfPlayers; ++i)
        {
            for (int x = 0; x < crewTypes.Length; ++x)
            {
                SpawnCrew((Crew.CrewType)crewTypes.GetValue(x), i).transform.SetParent(this.transform.parent);
            }
        }
    }

    public Crew SpawnCrew(Crew.CrewType ct, int playerNum = 1)
    {
        Crew cr = GameObject.Instantiate(CrewObjectToSpawn);
        cr.PlayerNum = playerNum;
        // The random 0 to 360 degree value spins the crew about z, the 2D axis; its position stays
        // as instantiated.
        float zRotation = Random.Range(0f, 360f);
        cr.transform.SetPositionAndRotation(cr.transform.position, Quaternion.Euler(0, 0, zRotation));
        cr.CType = ct;
        return cr;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
