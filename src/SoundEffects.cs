/*
 * Holds the shared audio sources that other scripts fetch from the object named SoundEffects and
 * play.
 */
using UnityEngine;

public class SoundEffects : MonoBehaviour
{
    public AudioSource swipeSound;
    public AudioSource rockHit;
    public AudioSource treeHit;
    public AudioSource saberPounce;
    public AudioSource bridgeExplode;
    public AudioSource mammothSpawn;
    public AudioSource mammothHit1;
    public AudioSource mammothHit2;
    public AudioSource arrowHit;
}
