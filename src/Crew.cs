/*
 * One player's animal crew member: Start shows the sprite for its CType, and TransferTo moves it
 * between ship, planet and player by reparenting.
 */
using UnityEngine;

public class Crew : MonoBehaviour
{
    public enum CrewType
    {
        Dog,
        Cat,
        Frog
    }

    public Sprite DogSprite;
    public Sprite CatSprite;
    public Sprite BunnySprite;
    public Sprite FrogSprite;

    public int PlayerNum;
    public CrewType CType;

    // Start is called before the first frame update
    void Start()
    {
        // CType must be set before the first frame, as SpawnCrew does; a later change keeps the
        // old sprite.
        switch(CType)
        {
            case CrewType.Cat:
                GetComponentInChildren<SpriteRenderer>().sprite = CatSprite;
                break;
            case CrewType.Dog:
                GetComponentInChildren<SpriteRenderer>().sprite = DogSprite;
                break;
            case CrewType.Frog:
                GetComponentInChildren<SpriteRenderer>().sprite = FrogSprite;
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void TransferTo(GameObject target)
    {
        // SetParent keeps world position by default, so the crew stays put and from then on moves
        // with its new parent.
        this.transform.SetParent(target.transform); 
    }
}
