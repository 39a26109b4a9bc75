/*
 * Destroys any ship that touches this enemy's trigger and spawns ExplosionPrefab where it was.
 */
using UnityEngine;

public class EnemyEncounterController : MonoBehaviour
{
    public ExplosionController ExplosionPrefab;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var ship = collision.gameObject.GetComponent<ShipController>();
        if (!ship) { return; }
        // The position is copied out before Destroy, so the explosion is placed from a saved value
        // rather than from the removed object.
        var position = ship.gameObject.transform.position;
        Destroy(ship.gameObject);
        var explosion = Instantiate(ExplosionPrefab);
        explosion.gameObject.transform.position = position;
    }
}
