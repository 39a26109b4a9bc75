/*
 * Runs a timed game that moves outward through levels, each level described by one SpawnConfig
 * entry. Start spawns the target planets for every level at once, then spawns the wormholes and
 * pirates for level 0. While play is on, each frame refreshes the countdown and checks for defeat
 * and victory. When every planet in the current level is complete, both cameras zoom out, the
 * level index advances and that level's enemies spawn. Victory on the last level stops play, swaps
 * the bad planet image for the good one and zooms both cameras back to their starting sizes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameLogic : MonoBehaviour
{
    // General Info
    public int NumberOfPlayers;

    public static Color[] PlayerColors = {
        Color.white, // neutral colors go here -- like planets and sun
        new Color(0.498f, 0.7254f, 0.3764f), // player 1
        new Color(0.2f, 0.6f, 0.8f), // player 2
        new Color(0.6f, 0.4f, 0.8f)  // player 3
    };

    /// <summary>
    /// This is a deadline measured against Time.timeSinceLevelLoad, not a remaining duration, so
    /// IncDefeatTimer moves the deadline later.
    /// </summary>
    public int DefeatTimerSeconds;
    /// <summary>
    /// Also used as the duration of the zoom-in that follows victory.
    /// </summary>
    public float ZoomOutSeconds;

    [System.Serializable]
    public struct SpawnBounds {
        public float minXDistance;
        public float minYDistance;
        public float maxXDistance;
        public float maxYDistance;
    }

    [System.Serializable]
    public struct SpawnInfo {
        public int PlanetsToSpawn;
        public int PiratesToSpawn;
        public int WormholesToSpawn;
        public SpawnBounds Bounds;
    }
    /// <summary>
    /// A new planet must be at least this far from every planet already placed, in any level.
    /// </summary>
    public float TargetPlanetMinDistanceFromOthers;

    /// <summary>
    /// TargetPlanet reads this range to scale a planet's crew requirement by its distance.
    /// </summary>
    public int PlanetRequiredCrewMin = 3;
    public int PlanetRequiredCrewMax = 7;

    public SpawnInfo[] SpawnConfig;

    public Image VictoryText;
    public Image DefeatText;
    public Text Timer;

    public TargetPlanet TargetPlanetPrefabToSpawn;
    public Camera MainCamera;
    public Camera FogVisCamera;
    public Sprite SunSprite;
    public GameObject WormholePrefab;
    public GameObject PiratePrefab;
    public SpriteRenderer GoodPlanet;
    public SpriteRenderer BadPlanet;
    
    /// <summary>
    /// The outer index is the level and matches the SpawnConfig index.
    /// </summary>
    private List<List<TargetPlanet>> planets;
    /// <summary>
    /// This index into planets and SpawnConfig rises by one each time a level completes.
    /// </summary>
    private int currentLevel;

    // Zooming
    private bool isZoomingOut;
    private bool isZoomingIn;
    private float zoomStartTime;
    private float zoomStartMainCameraSize;
    private float zoomEndMainCameraSize;
    private float zoomStartFogCameraSize;
    private float zoomEndFogCameraSize;
    /// <summary>
    /// These are captured in Start and become the zoom-in targets after victory.
    /// </summary>
    private float zoomOriginalMainCameraSize;
    private float zoomOriginalFogCameraSize;

    // Start is called before the first frame update
    void Start()
    {
        // Planets must exist first, because a rejected enemy position retries through
        // getSuitableRandomPosition, which reads planets.
        spawnTargetPlanets();
        spawnEnemies();

        VictoryText.gameObject.SetActive(false);
        DefeatText.gameObject.SetActive(false);
        BadPlanet.gameObject.SetActive(true);
        GoodPlanet.gameObject.SetActive(false);

        // These are read before any zoom has run, so they hold the scene's starting sizes.
        zoomOriginalMainCameraSize = MainCamera.orthographicSize;
        zoomOriginalFogCameraSize = FogVisCamera.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        if (isPlaying) {
            updateTimer();
            CheckForDefeat();
            CheckForVictory();
        }

        // This test reads isPlaying after the checks above, so a frame that ends in victory or
        // defeat skips zoom-out. While a zoom-out runs, CheckForZoomOut is not called, so a level
        // cannot advance in the middle of a zoom.
        if(isPlaying){
            if (isZoomingOut) {
                updateZoomOut();
            } else {
                CheckForZoomOut();
            }
        } 
        // Not gated by isPlaying, because zoom-in starts only after victory has stopped play.
        if (isZoomingIn) {
            updateZoomIn();
        }
    }

    /// <summary>
    /// TargetPlanet calls this once per planet when it first completes, adding 30 seconds to the
    /// deadline by default.
    /// </summary>
    public void IncDefeatTimer(int amount = 30) {
        DefeatTimerSeconds += amount;
    }

    public void CheckForVictory() {
        if (IsCurrentLevelComplete() && currentLevel >= planets.Count - 1) {
            TriggerVictory();
        }
    }

    public bool IsCurrentLevelComplete() {
        // A level with no planets counts as complete at once.
        foreach(TargetPlanet targetPlanet in planets[currentLevel]) {
            if (!targetPlanet.IsComplete()) {
                return false;
            }
        }
        return true;
    }

    public void CheckForZoomOut() {
        // TriggerZoomOut reads currentLevel and currentLevel + 1 before the increment, and
        // spawnEnemies then uses the new level, so this order matters.
        if (IsCurrentLevelComplete()) {
            TriggerZoomOut();
            currentLevel++;
            spawnEnemies();
        }
    }

    public void TriggerZoomOut() {
        Debug.Log("Triggering ZoomOut");
        isZoomingOut = true;
        zoomStartTime = Time.timeSinceLevelLoad;

        zoomStartFogCameraSize = FogVisCamera.orthographicSize;
        // Example: with a fog size of 5, a current maxYDistance of 10 and a next one of 20, the
        // end size is 10. currentLevel + 1 must index SpawnConfig, and on the last level the
        // victory check stops play before this is reached.
        zoomEndFogCameraSize = zoomStartFogCameraSize * SpawnConfig[currentLevel + 1].Bounds.maxYDistance
            / SpawnConfig[currentLevel].Bounds.maxYDistance;

        zoomStartMainCameraSize = MainCamera.orthographicSize;
        zoomEndMainCameraSize = zoomStartMainCameraSize * SpawnConfig[currentLevel + 1].Bounds.maxYDistance 
            / SpawnConfig[currentLevel].Bounds.maxYDistance;
    }
    public void TriggerZoomIn() {
        Debug.Log("Triggering ZoomIn");
        isZoomingIn = true;
        // Zoom-in shares the start time and the start and end size fields with zoom-out.
        zoomStartTime = Time.timeSinceLevelLoad;

        zoomStartFogCameraSize = FogVisCamera.orthographicSize;
        zoomEndFogCameraSize = zoomOriginalFogCameraSize;

        zoomStartMainCameraSize = MainCamera.orthographicSize;
        zoomEndMainCameraSize = zoomOriginalMainCameraSize;
    }

    public void CheckForDefeat() {
        if (Time.timeSinceLevelLoad > DefeatTimerSeconds) {
            TriggerDefeat();
        }
    }

    /// <summary>
    /// Play stops here, so the timer and the zoom-out logic halt, but the zoom-in started below
    /// still runs.
    /// </summary>
    public void TriggerVictory() {
        Debug.Log("Triggering Victory");
        isPlaying = false;
        VictoryText.gameObject.SetActive(true);

        BadPlanet.gameObject.SetActive(false);
        GoodPlanet.gameObject.SetActive(true);

        TriggerZoomIn();
    }

    public void TriggerDefeat() {
        DefeatText.gameObject.SetActive(true);
        isPlaying = false;
    }

    private void spawnEnemies()
    {
        // Enemies spawned for earlier levels are not removed.
        for (int i = 0; i < SpawnConfig[currentLevel].WormholesToSpawn; i++)
        {
            Vector3 pos = getSuitableRandomPositionForEnemy(currentLevel);
            Instantiate(WormholePrefab, pos, Quaternion.identity);
        }

        for (int i = 0; i < SpawnConfig[currentLevel].PiratesToSpawn; i++)
        {
            Vector3 pos = getSuitableRandomPositionForEnemy(currentLevel);
            Instantiate(PiratePrefab, pos, Quaternion.identity);
        }
    }

    private void updateZoomOut() {
        // Once the elapsed time reaches the duration, the flag clears with no final assignment, so
        // each size stays at its last interpolated value. Example: 1 of 2 seconds elapsed gives t
        // = 0.5, so a size going from 5 to 10 is 7.5.
        if (Time.timeSinceLevelLoad - zoomStartTime >= ZoomOutSeconds) {
            isZoomingOut = false;
            return;
        }
        MainCamera.orthographicSize = Mathf.Lerp(zoomStartMainCameraSize, zoomEndMainCameraSize, (Time.timeSinceLevelLoad - zoomStartTime ) / ZoomOutSeconds);
        FogVisCamera.orthographicSize = Mathf.Lerp(zoomStartFogCameraSize, zoomEndFogCameraSize, (Time.timeSinceLevelLoad - zoomStartTime ) / ZoomOutSeconds);
    }

    private void updateZoomIn() {
        if (Time.timeSinceLevelLoad - zoomStartTime >= ZoomOutSeconds) {
            isZoomingIn = false;
            return;
        }
        MainCamera.orthographicSize = Mathf.Lerp(zoomStartMainCameraSize, zoomEndMainCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
        FogVisCamera.orthographicSize = Mathf.Lerp(zoomStartFogCameraSize, zoomEndFogCameraSize, (Time.timeSinceLevelLoad - zoomStartTime) / ZoomOutSeconds);
    }

    private void updateTimer() {
        // Example: a deadline of 60 with 12.5 seconds elapsed shows "47.50". After the deadline
        // passes the value goes negative.
        float time = DefeatTimerSeconds - Time.timeSinceLevelLoad;

        Timer.text = time.ToString("0.00");
    }

    private void spawnTargetPlanets()
    {
        planets = new List<List<TargetPlanet>>();

        for (int j = 0; j < SpawnConfig.Length; j++)
        {
            planets.Add(new List<TargetPlanet>());
            for (int i = 0; i < SpawnConfig[j].PlanetsToSpawn; i++)
            {
                // The spacing check compares against planets placed in earlier levels and against
                // those already placed in this level.
                Vector3 pos = getSuitableRandomPosition(j);
                TargetPlanet toSpawn = Instantiate(TargetPlanetPrefabToSpawn, pos, Quaternion.identity);
                if (j == SpawnConfig.Length - 1) // this is the sun because its the last seed
                {
                    setPlanetToSun(toSpawn);
                }
                else
                {
                    toSpawn.RandomizePlanetSprite();
                }
                planets[j].Add(toSpawn);
            }
        }
    }

    private void setPlanetToSun(TargetPlanet tp) {
        tp.GetComponent<SpriteRenderer>().sprite = SunSprite;
    }


    /// <summary>
    /// Rejection sampling: each failed test recurses with a fresh draw and has no retry limit, so
    /// the bounds and spacing must leave room for a valid point.
    /// </summary>
    private Vector3 getSuitableRandomPosition(int level) {
        float xPos = Random.Range(-SpawnConfig[level].Bounds.maxXDistance, SpawnConfig[level].Bounds.maxXDistance);
        float yPos = Random.Range(-SpawnConfig[level].Bounds.maxYDistance, SpawnConfig[level].Bounds.maxYDistance);

        // Discard outside of target bounds
        if (Mathf.Abs(xPos) < SpawnConfig[level].Bounds.minXDistance || Mathf.Abs(yPos) < SpawnConfig[level].Bounds.minYDistance) {
            return getSuitableRandomPosition(level);
        }
        
        Vector3 proposedPosition = new Vector3(xPos, yPos, -1);

        // Discard too close
        float minDistanceFromTP = float.MaxValue;
        for (int i = 0; i < planets.Count; i++)
        {
            foreach (TargetPlanet tp in planets[i]) {
                Vector3 deltaVector = tp.transform.position - proposedPosition;
                if (deltaVector.magnitude < minDistanceFromTP)
                    minDistanceFromTP = deltaVector.magnitude;

                // The check runs inside the loop, so the draw is rejected as soon as any single
                // planet is closer than the threshold.
                if (minDistanceFromTP < TargetPlanetMinDistanceFromOthers) {
                    return getSuitableRandomPosition(level);
                }
            }
        }
        return proposedPosition;
    }

    private Vector3 getSuitableRandomPositionForEnemy(int level)
    {
        // A first-try enemy position skips the planet spacing test. A retry goes through the
        // planet routine, so only retried positions keep clear of planets.
        float xPos = Random.Range(-SpawnConfig[level].Bounds.maxXDistance, SpawnConfig[level].Bounds.maxXDistance);
        float yPos = Random.Range(-SpawnConfig[level].Bounds.maxYDistance, SpawnConfig[level].Bounds.maxYDistance);

        // Discard outside of target bounds
        if (Mathf.Abs(xPos) < SpawnConfig[level].Bounds.minXDistance || Mathf.Abs(yPos) < SpawnConfig[level].Bounds.minYDistance)
        {
            return getSuitableRandomPosition(level);
        }
        return new Vector3(xPos, yPos, -1);
    }

    /// <summary>
    /// This is set to false on victory or defeat and never set back to true.
    /// </summary>
    private bool isPlaying = true;
}
