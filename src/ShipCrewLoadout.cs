/*
 * Holds the crew types queued for a player's next launch and shows them as Image icons under this
 * object. PlayerActor toggles types in, reads LoadedCrewTypes at launch and then clears it; each
 * Update adds or destroys child Images until their count matches the list, then sets each icon's
 * sprite by list position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipCrewLoadout : MonoBehaviour {

    public List<Crew.CrewType> LoadedCrewTypes = new List<Crew.CrewType>();

    public bool CanLaunch;
    public Sprite DogIcon;
    public Sprite CatIcon;
    public Sprite FrogIcon;
    public Sprite RabbitIcon;

    // Start is called before the first frame update
    void Start() {

    }

    public void ToggleCrewType(Crew.CrewType ct)
    {
        // Adding only when absent means this method never puts the same type in twice.
        if (LoadedCrewTypes.Contains(ct))
        {
            LoadedCrewTypes.Remove(ct);
        }
        else
        {
            LoadedCrewTypes.Add(ct);
        }
    }

    public void ClearLoadedCrew()
    {
        LoadedCrewTypes.Clear();
    }

    // Update is called once per frame
    void Update() {
       int crewNumberDelta = this.GetComponentsInChildren<Image>().Length - LoadedCrewTypes.Count;

        // destroy sprites
        if (crewNumberDelta > 0)
        {
            var loadedSprites = this.GetComponentsInChildren<Image>();
            for (int x = 0; x < crewNumberDelta; ++x)
            {
                // Destroy waits until the end of the frame, so the lookup below still returns
                // these; taking them from the end keeps the surviving icons in front, where
                // sprites are assigned.
                Destroy(loadedSprites[loadedSprites.Length - 1 - x].gameObject );
            }
        }
        else if (crewNumberDelta < 0)
        {
            // With a delta of -2 the loop runs for x = 0 and -1, adding two 10 by 10 icons;
            // passing false keeps each icon's local placement under this object.
            for (int x = 0; x > crewNumberDelta; --x)
            {
                GameObject go = new GameObject();
                go.AddComponent<Image>();
                go.AddComponent<CanvasRenderer>();

                go.transform.SetParent(this.gameObject.transform, false);
                ((RectTransform)go.transform).sizeDelta = new Vector2(10, 10);
            }
        }

        // now just set the sprites, assuming their order matches the loaded crew
        var loadedSpritesFinal = this.GetComponentsInChildren<Image>();
        for (int x = 0; x < LoadedCrewTypes.Count; ++x )
        {
            switch(LoadedCrewTypes[x])
            {
                case Crew.CrewType.Dog:
                    loadedSpritesFinal[x].sprite = DogIcon;
                    break;
                case Crew.CrewType.Cat:
                    loadedSpritesFinal[x].sprite = CatIcon;
                    break;
                case Crew.CrewType.Frog:
                    loadedSpritesFinal[x].sprite = FrogIcon;
                    break;

            }
        }
    }
}
