/*
 * Plays a one-second burst: it starts at zero size with a random spin, turns one degree per
 * physics step, grows linearly toward 0.7 scale and destroys itself once a second has passed.
 */
using UnityEngine;

public class ExplosionController : MonoBehaviour
{
    float StartLifetime;
    float Lifetime = 1f;
    float MaxScale = 0.7f;
    float MaxRotation = 45f;
    float MinRotation = 15f;
    void Start()
    {
        StartLifetime = Time.time;
        transform.Rotate(Vector3.forward, Random.Range(0, 359));
        this.transform.localScale = new Vector3(0, 0, 1);
    }

    void FixedUpdate()
    {
        transform.Rotate(Vector3.forward, 1);
        if (Time.time - StartLifetime > Lifetime)
        {
            Destroy(this.gameObject);
        }

        float progress = Time.time - StartLifetime;
        // Bumping zero elapsed time to 0.001 keeps the 1 / scale below from dividing by zero; at
        // 0.5 s the scale is 0.35.
        if (progress == 0) { progress = 0.001f; }
        float scale = (progress / Lifetime) * MaxScale;
        float transparency = 1 / scale;
        this.transform.localScale = new Vector3(scale, scale, 1);
        var rend = GetComponent<SpriteRenderer>();
        Color newColor = rend.color;
        newColor.a = transparency;
        rend.color = newColor;
    }
}
