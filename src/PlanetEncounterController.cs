/*
 * Tints the planet red while any ship is inside its trigger. When a ship enters, each crew aboard
 * whose type RequiredCrew still lists moves to the planet, striking one entry each.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetEncounterController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<SpriteRenderer>().color = HasShipCollision ? Color.red : Color.white;
    }

    List<ShipController> ShipCollisions = new List<ShipController>();

    public bool HasShipCollision { get { return ShipCollisions.Count > 0; } }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        ShipController sc = collision.gameObject.GetComponent<ShipController>();
        TargetPlanet tp = this.GetComponent<TargetPlanet>();
        // A ship already tracked is ignored, so extra enter events while it stays inside hand over
        // no more crew.
        if(sc && !ShipCollisions.Contains(sc))
        {
            ShipCollisions.Add(sc);

            foreach(Crew c in sc.gameObject.GetComponentsInChildren<Crew>())
            {
                if(tp.RequiredCrew.Contains(c.CType))
                {
                    c.TransferTo(this.gameObject);
                    // One entry goes per crew moved, so a list holding one Dog takes the first Dog
                    // found and leaves a second one aboard.
                    tp.RequiredCrew.Remove(c.CType);
                }
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        ShipController sc = collision.gameObject.GetComponent<ShipController>();
        if(sc && ShipCollisions.Contains(sc))
        {
            ShipCollisions.Remove(sc);
        }
    }
}
