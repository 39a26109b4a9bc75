/*
 * These tests check the rules the jobs depend on: input precedence, toggle repeat and cooldown,
 * loadout removal, the charge limit, how the crew requirement scales, enter-event filtering and
 * the defeat timeout. Each test drives the game through Game's input and frame helpers and asserts
 * on the components it reaches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

// The rules the jobs rest on.
public class RuleTests
{
    [Fact]
    public void ArrowKeysCountOnlyForACentredStickWithRightWinning()
    {
        Start();
        var c = One<Controller>();
        Input.SetKey(KeyCode.LeftArrow, true);
        Input.SetKey(KeyCode.RightArrow, true);
        Engine.Step();
        // With both arrows held and the stick centred, right wins.
        Assert.Equal(1, c.h_axis);
        Input.SetKey(KeyCode.RightArrow, false);
        Engine.Step();
        Assert.Equal(-1, c.h_axis);
        // The left arrow is still held, yet a stick value off centre replaces it.
        Input.Set("lHorizontal1", 0.3f);
        Engine.Step();
        Assert.Equal(0.3f, c.h_axis);
    }

    [Fact]
    public void TogglesWaitAQuarterSecondAndChargingAndTogglesWaitOutTheShotCooldown()
    {
        Start();
        var player = One<PlayerActor>();
        var loaded = One<ShipCrewLoadout>().LoadedCrewTypes;
        Input.Set("Y1", 1);
        // A held Y repeats its toggle: after 14 frames the dog is loaded, and on the 15th it is
        // taken off.
        Engine.Step(14);
        Assert.Equal(new[] { Crew.CrewType.Dog }, loaded);
        Engine.Step();
        Assert.Empty(loaded);
        Input.Set("Y1", 0);
        Seconds(0.3f);

        Input.Set("A1", 1);
        Engine.Step(2);
        // X is pressed while charging, so no cat may load.
        Press("X1");
        Assert.Empty(loaded);
        Input.Set("A1", 0);
        // Two frames after the release, a ship exists.
        Engine.Step(2);
        Assert.NotNull(One<ShipController>());

        Seconds(0.3f);
        Press("X1");
        Input.Set("A1", 1);
        // 42 frames (0.84 s) after those two frames, the press of X and the held A are both still
        // ignored. By 1.04 s, charging has begun.
        Seconds(0.5f);
        Assert.Empty(loaded);
        Assert.False(player.IsCharging);
        Seconds(0.2f);
        Assert.True(player.IsCharging);
    }

    [Fact]
    public void AToggleOfALoadedTypeRemovesItAndItsIcon()
    {
        Start();
        // Y a second time removes the dog and its icon, which leaves only the cat.
        Load("Y1", "X1", "Y1");
        var loadout = One<ShipCrewLoadout>();
        Assert.Equal(new[] { Crew.CrewType.Cat }, loadout.LoadedCrewTypes);
        Assert.Equal(new[] { "Cat Icon" }, loadout.GetComponentsInChildren<Image>().Select(i => i.sprite.name));
    }

    [Fact]
    public void ChargeStopsAtFullPower()
    {
        Start();
        // 150 frames is 3 s, more than the 100 frames the launch test implies for a full charge.
        Hold("A1", 1, 150);
        Engine.Step();
        Assert.Equal(1, One<ShipController>().percentPower);
    }

    [Fact]
    public void RequiredCrewGrowsWithDistanceUpToGameLogicsMaximum()
    {
        // The sun is moved so far out that the count before the clamp would be 10.
        Start(() => One<GameLogic>().SpawnConfig[2].Bounds = new GameLogic.SpawnBounds { minXDistance = 20, minYDistance = 20, maxXDistance = 21, maxYDistance = 21 });
        var counts = All<TargetPlanet>().OrderBy(p => p.transform.position.magnitude).Select(p => p.RequiredCrew.Count).ToArray();
        // Counts must not fall as distance grows. The nearest planet needs 3 to 6 crew, and the
        // far sun is clamped to 7.
        Assert.Equal(counts.OrderBy(n => n), counts);
        Assert.True(counts[0] >= 3 && counts[0] < 7);
        Assert.Equal(7, counts.Last());
    }

    [Fact]
    public void AShipStayingInsideIsIgnoredByLaterEnterEvents()
    {
        Start();
        ClearEnemies();
        var planet = All<TargetPlanet>()[0];
        planet.RequiredCrew = new List<Crew.CrewType> { Crew.CrewType.Dog, Crew.CrewType.Cat };
        Load("Y1", "B1");
        var ship = Launch(planet.transform.position);
        // A second, wider collider enters first; the ship's own enters later.
        ship.gameObject.AddComponent<Collider2D>().radius = 1;
        Until(() => planet.GetComponentInChildren<Crew>() != null);
        Assert.True(((Vector2)ship.transform.position - (Vector2)planet.transform.position).magnitude > 1.3f);
        // A frog is listed only after the first handover. The later enter of the ship's own
        // collider must not deliver it.
        planet.RequiredCrew.Add(Crew.CrewType.Frog);
        Until(() => !ship);
        Assert.Equal(new[] { Crew.CrewType.Cat, Crew.CrewType.Frog }, planet.RequiredCrew);
        Assert.Single(planet.GetComponentsInChildren<Crew>());
    }

    [Fact]
    public void TimeRunningOutShowsDefeatAndStopsTheTimer()
    {
        // With a 1 s limit, defeat must appear between 0.92 s and 1.12 s after load. Both times
        // include the frame Start steps.
        Start(() => One<GameLogic>().DefeatTimerSeconds = 1);
        Seconds(0.9f);
        var logic = One<GameLogic>();
        Assert.False(logic.DefeatText.gameObject.activeSelf);
        Seconds(0.2f);
        Assert.True(logic.DefeatText.gameObject.activeSelf);
        var shown = logic.Timer.text;
        Seconds(1);
        // After defeat, the timer text no longer changes.
        Assert.Equal(shown, logic.Timer.text);
        Assert.False(logic.VictoryText.gameObject.activeSelf);
    }
}
