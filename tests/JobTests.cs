using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

// One test a job, through the example's scenes.
public class JobTests
{
    [Fact]
    public void Controller_ReadsPlayerOnesStickInvertedVerticalAndButtons()
    {
        Start();
        var c = One<Controller>();
        Input.Set("lHorizontal1", 0.5f);
        Input.Set("lVertical1", 0.25f);
        Input.Set("X1", 1);
        Input.Set("B2", 1);
        Engine.Step();
        Assert.Equal((0.5f, -0.25f), (c.h_axis, c.v_axis));
        Assert.Equal((false, false, true, false), (c.a_button, c.b_button, c.x_button, c.y_button));
    }
}
