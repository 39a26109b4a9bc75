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
        var dude = collision.gameObject.GetComponent<ShipController>();
        if (!dude) { return; }
        // The position is copied out before Destroy, so the explosion is placed from a saved value
        // rather than from the removed object.
        var position = dude.gameObject.transform.position;
        Destroy(dude.gameObject);
        var explosion = Instantiate(ExplosionPrefab);
        explosion.gameObject.transform.position = position;
    }
}
