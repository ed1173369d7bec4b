/*
 * Holds the game's audio clips plus an effects source and a music source. Start registers the
 * static soundManager and plays the first music track.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    public static SoundManager soundManager;

    public AudioSource source;
    public AudioSource music_src;

    public AudioClip generic_click;

   // player
    public AudioClip shoot;
    public AudioClip shootBomb;
    public AudioClip autolaser_fire;
    public AudioClip hitBomb;
    public AudioClip swarm_fire;
    public AudioClip player_hit;
    public AudioClip player_boost;
    // enemy
    public AudioClip enemy_explode;
    public AudioClip enemy_shoot;
    public AudioClip enemy_shootB;
    public AudioClip enemy_hit;

    public AudioClip[] music_tracks;

    public AudioClip shield_bonker;
    public AudioClip[] building_explode;

    public AudioClip[] coinGet;
    public AudioClip game_win;
    public AudioClip game_death;

    public AudioClip game_intro;

    public AudioClip cha_ching;
    void Start() {
        soundManager = this;
        music_src.clip = music_tracks[0];
        music_src.Play();
    }

    int iteratorB=0;
    public void coin_sfx() {
        // Each call moves to the next coinGet index in the order 1, 2, 0, 1 and so on, so coinGet
        // needs at least three clips.
        iteratorB++;
        if (iteratorB == 3) {iteratorB = 0;}
        source.PlayOneShot(coinGet[iteratorB],0.4f);
    }
}
