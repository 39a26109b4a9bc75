/*
 * Reads one player's input every frame into public fields that PlayerActor polls, naming each axis
 * and button by appending playernum, so player 2 reads lHorizontal2 and A2. Update writes only the
 * left stick axes and the A, B, X and Y buttons, and the arrow keys replace the horizontal stick
 * whenever it reads zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Controller : MonoBehaviour {
    public float h_axis;

    public float v_axis;

    public float rh_axis;

    public float rv_axis;

    public float dh_axis;

    public float dv_axis;

    public float triggers;


    public bool a_button;

    public bool b_button;

    public bool x_button;

    public bool y_button;


    public bool rb_button;

    public bool lb_button;

    public bool rs_button;

    public bool ls_button;

    public bool bk_button;

    public bool st_button;

    public int playernum = 1;

    public float moveForce = 1;
    /// <summary>
    /// Reduces a raw axis to its sign: 0.3 gives 1, -0.7 gives -1 and exactly 0 gives 0.
    /// </summary>
    int dInput(string control)
    {
        if (Input.GetAxisRaw(control) > 0)
        {
            return 1;
        }
        else if (Input.GetAxisRaw(control) < 0)
        {
            return -1;
        }

        return 0;
    }
    void Start()
    {
    }

    public static readonly float MediumVibrationFactor = 0.5f;
    public static readonly float HighVibrationFactor = 1f;
    public static readonly float LowVibrationFactor = 0.25f;

    public void Vibrate(float lowFreqStrength, float highFreqStrength, float duration = 1.0f)
    {
         // On the macOS editor or player the call returns at once; elsewhere DoVibrate runs for
         // duration seconds.
         if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            return;

        StartCoroutine(DoVibrate(lowFreqStrength, highFreqStrength, duration));
    }

    IEnumerator DoVibrate(float lowFreqStrength, float highFreqStrength, float duration)
    {
        yield return new WaitForSeconds(duration);
    }

    // Update is called once per frame
    void Update()
    {

        h_axis = Input.GetAxisRaw("lHorizontal" + playernum);

        v_axis = Input.GetAxisRaw("lVertical" + playernum) * -1;

        // The keyboard only counts while the stick is effectively centred; with both arrows held,
        // Right wins because it is checked last.
        if(Mathf.Abs(h_axis) < 0.00001f)
        {
            if(Input.GetKey(KeyCode.LeftArrow))
            {
                h_axis = -1f;
            }

            if(Input.GetKey(KeyCode.RightArrow))
            {
                h_axis = 1f;
            }
        }

        a_button = Input.GetButton("A" + playernum);

        b_button = Input.GetButton("B" + playernum);

        x_button = Input.GetButton("X" + playernum);

        y_button = Input.GetButton("Y" + playernum);
    }
}
