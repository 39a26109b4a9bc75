/*
 * Flies a launched ship along a tilted ellipse sized by percentPower, lowering alpha by speed each
 * frame from -15 until its magnitude passes 345. CalcPosition places the ship, and the chord to a
 * point 5 degrees further sets its heading. At the end, crew still aboard return to Owner and the
 * ship is destroyed, so Owner, X, Y, tiltAngle and percentPower must be set before the first
 * Update.
 */
using UnityEngine;

public class ShipController : MonoBehaviour
{
    public static readonly float RotationAlphaDelta = 5f;
    public static readonly float EndAlpha = 345;
    public PlayerActor Owner;
    float alpha = -15f;
    public float speed = 5f;
    public float semiMajor = 3f;
    public float semiMinor = 1f;
    public float percentPower = 1f;
    float magnitude = 3f;

    public float tiltAngle = 45f;

    public float X;
    public float Y;
    // Start is called before the first frame update
    void Start()
    {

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
        // With percentPower 0.5 the scalar is 0.5 * 3 = 1.5, so the default semi-axes 3 and 1
        // become 4.5 and 1.5.
        float radiusScalar = percentPower * magnitude;
        float currentSemiMajor = radiusScalar * semiMajor;
        float currentSemiMinor = radiusScalar * semiMinor;
        // At alpha 0 the ellipse term and the added tilt vector cancel, leaving (-X, -Y), so the
        // ellipse passes through the point PlayerActor stored mirrored.
        return new Vector2(X + (currentSemiMajor * MCos(alpha)) * MCos(tiltAngle) - (currentSemiMinor * MSin(alpha)) * MSin(tiltAngle),
                                          Y + (currentSemiMajor * MCos(alpha)) * MSin(tiltAngle) + (currentSemiMinor * MSin(alpha)) * MCos(tiltAngle)
                                          ) * -1 + AngleToVector(tiltAngle)*currentSemiMajor;
    }

    void Update()
    {
        // At the default speed 5, alpha runs -15, -20 ... -345 over 67 drawn frames, and the next
        // Update, seeing -350, ends the flight.
        if(Mathf.Abs(alpha) > EndAlpha)
        {
            foreach(var c in this.GetComponentsInChildren<Crew>())
            {
                c.TransferTo(Owner.gameObject);
            }
            Destroy(this.gameObject);
            return;
        }
        Vector3 adjustedPosition = CalcPosition(alpha);
        this.transform.position = new Vector3(adjustedPosition.x, adjustedPosition.y, this.transform.position.z);
        
        // The chord points toward larger alpha while alpha falls, so adding 90 degrees turns the
        // sprite's local up onto the actual direction of travel.
        this.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, VectorToAngle(GetFacingVector(alpha)) + 90f));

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
