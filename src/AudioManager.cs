/*
 * Holds the game's sounds as AudioSource slots assigned in the inspector; other scripts call Play
 * on a slot, as the menu code does for selection sounds.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource music;
    public AudioSource scoreMusic;
    public AudioSource catching;
    public AudioSource explode;
    public AudioSource bounce;
    public AudioSource goal;
    public AudioSource ballSpawn;
    public AudioSource endOfGame;
    public AudioSource blasterFire;
    public AudioSource speedBoost;
    public AudioSource mineSet;
    public AudioSource mineArm;
    public AudioSource mineDetonate;
    public AudioSource menuChangeSelection;

    public AudioSource menuSelect;
    public AudioSource menuBack;
    public AudioSource blasterHit;
    public AudioSource pickUp;
    public AudioSource countdownBeep;

}
