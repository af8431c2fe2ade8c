using UnityEngine;

//this class controls the random sprite selection for clustered platforms such as
//floating grass, spiders, snakes, flies, spear enemies, and platforms

//all these sprites are stored in sprite sheets, this class loads and selects a random sprite in the sprite sheet
public class RandomSprite : MonoBehaviour
{
    private int spriteListLength;
    private SpriteRenderer renderer;
    private string spriteSheetName;

    //the name of the sprite sheet must be the same, the object selecting
    //the sprites to be placed on the player must have the exact same name
    //as the object holding all the sprites
    void Start()
    {
        renderer = gameObject.GetComponent<SpriteRenderer>();

        // The resource path comes from the parent's name, so renaming the parent breaks the sprite
        // lookup.
        spriteSheetName = gameObject.transform.parent.gameObject.name;

        var sprites = Resources.LoadAll<Sprite>(spriteSheetName);

        //ensures that the os can customize this to any 
        //number of sprites in the sprite sheet dynamically
        spriteListLength = sprites.Length;
        // With int arguments the upper bound is excluded, so the index runs from 0 to Length-1.
        // When the sheet is empty this returns 0, and the indexing below throws.
        int spriteIndex = Random.Range(0, spriteListLength);

        //catches the index exception when the
        //sprite sheet holds no sprites
        try
        {
            renderer.sprite = sprites[spriteIndex];
        } catch(System.IndexOutOfRangeException e)
        {
            Debug.Log("Sprite error: " + gameObject.name);
        }
    }
}
