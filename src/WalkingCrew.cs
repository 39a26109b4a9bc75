/*
 * Turns the child named CrewContainer to FiringAngle after every frame; at start a coroutine
 * shifts that angle by a random -2 to 2 degrees, waits three seconds and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WalkingCrew : MonoBehaviour
{
    GameObject CrewContainer;
    public float FiringAngle = 0;
    
    void Start()
    {
        StartCoroutine(Wander());
    }
    
    IEnumerator Wander()
    {
        FiringAngle += -Random.Range(-2f, 2f);
        yield return new WaitForSeconds(3f);
    }

    void Awake()
    {
        // This object and every descendant are searched; if several carry the name the last one
        // found is kept, and with none LateUpdate does nothing.
        foreach (var go in this.GetComponentsInChildren<Transform>())
        {
            if (go.name == "CrewContainer")
            {
                CrewContainer = go.gameObject;
            }
        }
    }

    void FixedUpdate()
    {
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
        if(CrewContainer)
        {
            // Turning by (90 - FiringAngle) about -z equals turning by (FiringAngle - 90) about +z,
            // so FiringAngle 0 gives -90 degrees.
            CrewContainer.transform.rotation = Quaternion.AngleAxis(-1 * FiringAngle + 90 ,-1 * Vector3.forward*3);
        }
    }
}
