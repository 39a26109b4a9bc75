/*
 * Moves an enemy around a tilted ellipse without end, using the same path and chord-based heading
 * as ShipController. Start takes the centre from the placed position and picks a random tilt of 0
 * to 360 degrees, speed of 0.5 to 1.5 and semi-major factor of 1 to 3, so enemies circle
 * differently; with UpdateRotation off the rotation is left alone.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    public static readonly float RotationAlphaDelta = 5f;
    public static readonly float EndAlpha = 330;
    public float alpha = -1;
    public float speed = 3f;
    public float semiMajor = 3f;
    public float semiMinor = 1f;
    public float percentPower = 1f;
    float magnitude = 3f;

    public float tiltAngle = 45f;

    public bool UpdateRotation = true;

    public float X;
    public float Y;
    // Start is called before the first frame update
    void Start()
    {
        // CalcPosition negates X and Y, so for an enemy placed at (2, 1) the point for alpha 0 is
        // (-2, -1).
        X = this.transform.position.x;
        Y = this.transform.position.y;
        tiltAngle = UnityEngine.Random.Range(0.0f, 360f);
        speed = UnityEngine.Random.Range(0.5f,1.5f);
        semiMajor = UnityEngine.Random.Range(1f, 3f);
    }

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

    Vector3 GetFacingVector(float alpha)
    {
        return CalcPosition(alpha + RotationAlphaDelta) - CalcPosition(alpha);
    }

    // caclulate the position of the ship given an input alpha (like parametric eq from 0 to 360
    Vector2 CalcPosition(float alpha)
    {
        float radiusScalar = percentPower * magnitude;
        // With semiMajor 2 the semi-axes are 1 * 3 * 2 = 6 and 1 * 3 * 1 = 3.
        float currentSemiMajor = radiusScalar * semiMajor;
        float currentSemiMinor = radiusScalar * semiMinor;
        return new Vector2(X + (currentSemiMajor * MCos(alpha)) * MCos(tiltAngle) - (currentSemiMinor * MSin(alpha)) * MSin(tiltAngle),
                                          Y + (currentSemiMajor * MCos(alpha)) * MSin(tiltAngle) + (currentSemiMinor * MSin(alpha)) * MCos(tiltAngle)
                                          ) * -1 + AngleToVector(tiltAngle)*currentSemiMajor;
    }

    void Update()
    {
        Vector3 adjustedPosition = CalcPosition(alpha);
        this.transform.position = new Vector3(adjustedPosition.x, adjustedPosition.y, this.transform.position.z);
        if (UpdateRotation)
        {
            // Adding 90 degrees points the sprite's local up along the direction of travel, which
            // runs toward smaller alpha.
            this.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, VectorToAngle(GetFacingVector(alpha)) + 90f));
        }

        // Sine and cosine repeat every 360 degrees, so the loop keeps going as alpha falls; at
        // speed 1 one lap takes 360 frames.
        alpha -= speed;
    }

    float MCos(float value)
    {
        return Mathf.Cos(value * Mathf.Deg2Rad);
    }
    float MSin(float value)
    {
        return Mathf.Sin(value * Mathf.Deg2Rad);
    }

    Vector2 AngleToVector(float angle)
    {
        return new Vector2(MCos(angle), MSin(angle));
    }

    float VectorToAngle(Vector2 vec)
    {
        return (Mathf.Atan2(vec.y, vec.x) * 180 / Mathf.PI);
    }
}
