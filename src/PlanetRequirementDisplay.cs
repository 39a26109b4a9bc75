/*
 * Each frame, keeps this object's child Image icons matched to the parent TargetPlanet's
 * RequiredCrew list. It destroys surplus Images from the end of the child list or adds 10x10
 * Images for missing entries. It then gives each image the icon for the crew type at the same
 * index, and types without a case leave their image's sprite unchanged.
 */
using UnityEngine;
using UnityEngine.UI;


public class PlanetRequirementDisplay : MonoBehaviour
{
    public Sprite DogIcon, CatIcon, FrogIcon, RabbitIcon;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        TargetPlanet tp = this.GetComponentInParent<TargetPlanet>();
        

        // remove dead images
        int difference = this.GetComponentsInChildren<Image>().Length - tp.RequiredCrew.Count;
        Image[] images;
        if (difference > 0)
        {
            images = this.GetComponentsInChildren<Image>();
            for (int i = 0; i < difference; i++)
            {
                // Destroy takes effect at the end of the frame, so the array fetched below may
                // still hold these images. Because they are the last entries, they lie beyond the
                // first Count images that the loop uses.
                Destroy(images[images.Length - 1 - i].gameObject);
            }
        }
        else if (difference < 0)
        {
            // This is hacky but let's add some
            for (int i = 0; i > difference; i--)
            {
                GameObject go = new GameObject();
                go.AddComponent<Image>();
                go.AddComponent<CanvasRenderer>();
                go.transform.SetParent(this.gameObject.transform, false);
                go.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(10, 10);
            }
        }
        // The array is fetched again so that images created this frame are included.
        images = this.GetComponentsInChildren<Image>();

        // Set Sprites
        for (int i = 0; i < tp.RequiredCrew.Count; i++)
        {
            switch(tp.RequiredCrew[i])
            {
                case Crew.CrewType.Dog:
                    images[i].sprite = DogIcon;
                    break;
                case Crew.CrewType.Cat:
                    images[i].sprite = CatIcon;
                    break;
                case Crew.CrewType.Frog:
                    images[i].sprite = FrogIcon;
                    break;
                default:
                    break;
            }
        }
    }
}
