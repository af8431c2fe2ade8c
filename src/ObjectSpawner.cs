using UnityEngine;

//handles the spawning of ambient plants, separate from clusters, usually due to desire for control
//placement of other assets, implemented this way. In this case, ambient plants which
//simply bob up and done are spawned in this way. Ambient plants can only be spawned
//at spaces where there no other objects, similar to clusters.
public class ObjectSpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject plant;

    [SerializeField]
    private GameObject objectSpawnPoint;

    private bool isPlaying;
    private float cameraHeight;
    private float cameraWidth;
    private GameObject objectHolder;

    private void Start()
    {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
        cameraHeight = Camera.main.orthographicSize * 2;
        cameraWidth = Camera.main.aspect * cameraHeight;
    }

    //create ambient plants above (2-8 above ground, top of screen) or below ground
    private float randomYPosition() 
    {
        // Rounding a float from 1 to 2 picks the upper half about half the time.
        float randomBoolean = Mathf.Round(Random.Range(1.0f, 2.0f));
        float yPosition;

        if(randomBoolean == 1)
        {
            yPosition = Random.Range(2.0f, 8.0f);
        } else
        {
            // Range with its arguments swapped still returns a value from -8 to -2.
            yPosition = Random.Range(-2.0f, -8.0f);
        }

        return yPosition;
    }

    //create ambient plants along width of the game (between -10 and 10), around an spawn point
    //(right outside the bounds of the game)
    private float randomXPosition()
    {
        float spawnPointX = objectSpawnPoint.transform.position.x;
        float offset = Random.Range(-10.0f, 10.0f);

        float xPosition = spawnPointX + offset;

        return xPosition;
    }

     //uses the OverlapCircleAll method to check for a space where there are
     //no other objects (empty space)
    private bool spaceForNewObject(Vector3 spawnPosition)
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(spawnPosition, 1f);

        if(colliders.Length == 0)
        {
            return true;
        }

        return false;
    }

    //tells the object that spawning should begin
    public void StartSpawner()
    {
        isPlaying = true;
        SpawnAmbientPlants();
    }

    //stops the spawning of an object (done when the game is finished, object spawner started again when play again is clicked)
    public void StopSpawner()
    {
        isPlaying = false;
    }

    //spawn an ambient plant every second to prevent screen overload
    private void SpawnAmbientPlants()
    {
        if (isPlaying)
        {
            Vector3 spawnPosition = new Vector3(randomXPosition(), randomYPosition(), 0);

            if (spaceForNewObject(spawnPosition))
            {
                Instantiate(plant, spawnPosition, Quaternion.identity, GameObject.Find("Plants").transform);
            }

            // Invoke repeats this once per second until StopSpawner clears isPlaying. Calling
            // StartSpawner again while it is still running starts a second chain.
            Invoke("SpawnAmbientPlants", 1f);
        }
    }

    
}
