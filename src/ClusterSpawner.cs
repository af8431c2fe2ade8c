/*
 * Chooses which cluster prefabs may spawn and spawns them at a fixed point under
 * SpawnedObjectsHolder. SetClusters refills the clusters list from the children of the holder that
 * matches a difficulty name. SpawnRandomCluster then draws from that list, but only after
 * StartSpawner sets isPlaying and before StopSpawner clears it. Picking the boss difficulty also
 * puts the game manager into boss mode and clears the current terrain: enemies die, trees, rocks
 * and pitfalls come under physics, and projectiles and sabertooths are removed. Three seconds
 * later every spawned object whose name lacks Mammoth is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClusterSpawner : MonoBehaviour {
    private bool isPlaying;
    private float cameraHeight;
    private float cameraWidth;
    private GameObject objectHolder;

    [SerializeField]
    private GameObject objectSpawnPoint;

    public Transform clusterHolderEasy;
    public Transform clusterHolderAverage;
    public Transform clusterHolderMedium;
    public Transform clusterHolderHard;
    public Transform clusterHolderExtreme;
    public Transform clusterHolderBoss;
    private GameObject previousCluster;

    /// <summary>
    /// These are the prefabs SpawnRandomCluster can pick from. SetClusters empties the list and
    /// refills it from a holder's children.
    /// </summary>
    public List<GameObject> clusters;

    private void Start() {
        objectHolder = GameObject.Find("SpawnedObjectsHolder");
        cameraHeight = Camera.main.orthographicSize * 2;
        cameraWidth = Camera.main.aspect * cameraHeight;
    }
    /// <summary>
    /// Gets a random prefab of the cluster list and spawns it in a predefined position.
    /// </summary>
    public void SpawnRandomCluster() {
        if (isPlaying) {
            // With int arguments the upper bound is excluded, so any index from 0 to Count-1 can
            // come out. An empty list makes index 0 out of range and throws.
            var clusterNumber = UnityEngine.Random.Range(0, clusters.Count);
            GameObject spawnedCluster = Instantiate(clusters[clusterNumber], objectSpawnPoint.transform.position, objectSpawnPoint.transform.rotation, objectHolder.transform);
            // Each spawned cluster gets a ClusterController, which numbers its enemy groups when
            // it starts.
            spawnedCluster.AddComponent<ClusterController>();
        }
    }

    public void SetClusters(string difficulty) {
        // A difficulty string that matches no case leaves the list empty.
        clusters.Clear();
        switch (difficulty) {
            case "easy":
                foreach (Transform cluster in clusterHolderEasy) {
                    clusters.Add(cluster.gameObject);
                }
                break;
            case "average":
                foreach (Transform cluster in clusterHolderAverage) {
                    clusters.Add(cluster.gameObject);
                }
                break;
            case "medium":
                foreach (Transform cluster in clusterHolderMedium) {
                    clusters.Add(cluster.gameObject);
                }
                break;
            case "hard":
                foreach (Transform cluster in clusterHolderHard) {
                    clusters.Add(cluster.gameObject);
                }
                break;
            case "extreme":
                foreach (Transform cluster in clusterHolderExtreme) {
                    clusters.Add(cluster.gameObject);
                }
                break;
            case "boss":
                foreach (Transform cluster in clusterHolderBoss) {
                    clusters.Add(cluster.gameObject);
                }
                // In boss mode scrolling stops at once, the score stops rising, and RotateScroll
                // is invoked on the game manager one second later. BossController sets these flags
                // back when the boss dies.
                GameManager.Instance.bossLevel = true;
                GameManager.Instance.scrollSpeed = 0;
                GameManager.Instance.maxScrollSpeed = 0;
                GameManager.Instance.AdjustExistingObjects();
                GameManager.Instance.increaseScore = false;
                GameManager.Instance.Invoke("RotateScroll", 1f);
                GameObject.Find("SoundEffects").GetComponent<SoundEffects>().mammothSpawn.Play();
                AddForceToCurrentChunk();
                break;
        }
    }

    public void StartSpawner() {
        isPlaying = true;
        // Every run starts on the easy set. A first cluster spawns right away, since isPlaying is
        // already true.
        SetClusters("easy");
        SpawnRandomCluster();
    }

    public void StopSpawner() {
        isPlaying = false;
    }

    public void AddForceToCurrentChunk() {
        // Gets enemies in the scene, kills them and removes their floors
        EnemyController[] enemies = FindObjectsOfType<EnemyController>();

        if (enemies != null) {
            foreach (EnemyController enemy in enemies) {
                enemy.Die();
                // Each enemy's parent must have a child named enemyFloor, and that child is
                // destroyed along with the kill.
                Destroy(enemy.gameObject.transform.parent.Find("enemyFloor").gameObject);
            }
        }

        // Get all trees in the scene and make them dynamic
        TreeController[] trees = FindObjectsOfType<TreeController>();

        if (trees != null) {
            foreach (TreeController tree in trees) {
                // Dynamic bodies respond to gravity and forces instead of staying where they were
                // placed.
                tree.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }

        // Get all rocks in the scene and make them dynamic
        RockController[] rocks = FindObjectsOfType<RockController>();

        if (rocks != null) {
            foreach (RockController rock in rocks) {
                rock.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
            }
        }

        // Get all pitfalls in the scene, make them dynamic and disable their colliders
        PitfallController[] pitfalls = FindObjectsOfType<PitfallController>();
        if (pitfalls != null) {
            foreach (PitfallController pitfall in pitfalls) {
                pitfall.gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                // Its box collider is also switched off, so that collider produces no more
                // contacts while the pitfall moves.
                pitfall.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
        }

        // Get all projectiles in the scene and destroy them
        ProjectileController[] projectiles = FindObjectsOfType<ProjectileController>();
        if (projectiles != null) {
            foreach (ProjectileController projectile in projectiles) {
                Destroy(projectile.gameObject);
            }
        }

        // Get the sabertooth and destroy it
        SabertoothController[] sabertooths = FindObjectsOfType<SabertoothController>();
        if (sabertooths != null) {
            foreach (SabertoothController sabertooth in sabertooths) {
                Destroy(sabertooth.gameObject);
            }
        }

        // Destroy previous chunk
        Invoke("DestroyPreviousClusters", 3f);
    }

    private void DestroyPreviousClusters() {
        foreach (Transform child in GameObject.Find("SpawnedObjectsHolder").transform) {
            // Any child whose name contains Mammoth is kept, and every other child under the
            // holder is destroyed.
            if (!child.gameObject.name.Contains("Mammoth")) {
                Destroy(child.gameObject);
            }
        }
    }
}
