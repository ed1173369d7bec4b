/*
 * Handles damageable buildings, enemies and bosses. Non-buildings join
 * Scenic_controller.active_enemies at Start and leave it when destroyed, and bosses also report to
 * boss_mob_killed so the level can end. HIT lowers HEALTH, counts the hit and shakes the model. On
 * the first lethal hit it also spawns an explosion, awards POINTS and bumps a kill stat.
 */
using UnityEngine;
using System.Collections;

public class ENEMY : MonoBehaviour {
    public enum entity {
        building,
        enemy,
        boss
    }
    public entity ENTITY;
    public Renderer model;

    Vector3 model_start;

    public float HEALTH = 2;
    public int POINTS = 5;

    bool alive = true;
    // Use this for initialization
    void Start () {
        model_start = model.transform.localPosition;

        if (ENTITY != entity.building) {
            Scenic_controller.scenicCtr.active_enemies.Add(gameObject);
        }
    }

    IEnumerator hit_shake;
    public void HIT(float DMG, bool countStat) {
        float multiple = 1;
        if (ENTITY != entity.building) {
            // Non-buildings take less damage at higher levels: at half of HARDEST_LEVEL the
            // multiplier is 1 - 0.425 = 0.575, and it never drops below 0.15.
            multiple -= Mathf.Clamp((((float)Game_Data.LEVEL/(float)Game_Data.HARDEST_LEVEL)*0.85f),0,0.85f);
        }
        HEALTH -= (DMG*multiple);
        
        SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.enemy_hit,0.09f);

        if (countStat) {Ship_Controller.shipCtr.stat_hits++;}
        // Restarting stops the running shake, so two coroutines never move the model at once.
        if (hit_shake != null) {StopCoroutine(hit_shake);}
        hit_shake = HIT_SHAKE();
        StartCoroutine(hit_shake);
        
        // alive blocks further lethal hits before the deferred Destroy runs, so points, the
        // explosion and the stat are granted only once.
        if (HEALTH <= 0 && alive) {
            alive = false;
            GameObject e = Instantiate(Scenic_controller.scenicCtr.EXPLOSION) as GameObject;
            e.transform.position = transform.position;
            Destroy(gameObject);

            Ship_Controller.shipCtr.get_points(POINTS);

            switch (ENTITY) {
                case entity.building :
                    Ship_Controller.shipCtr.stat_building++;
                    SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.building_explode[Random.Range(0,SoundManager.soundManager.building_explode.Length)], 0.2f);
                break;
                case entity.enemy :
                case entity.boss:
                    Ship_Controller.shipCtr.stat_enemy++;
                    SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.enemy_explode, 0.3f);
                break;
            }
        }
    }

    void OnDestroy() {
        if (ENTITY != entity.building) {
            Scenic_controller.scenicCtr.active_enemies.Remove(gameObject);
        }

        if (ENTITY == entity.boss) {
            Scenic_controller.scenicCtr.boss_mob_killed(gameObject);
        }
    }

    IEnumerator HIT_SHAKE() {
        float iterations = 6;
        // Seven steps (0 to 6 inclusive), 0.06 s apart, fade the model from red to white, and the
        // original position is then restored.
        for (float i=0;i<=iterations;i++) {
            model.transform.localPosition = model_start+Random.insideUnitSphere*0.2f;
            model.material.color = Color.Lerp(Color.red, Color.white, i/iterations);
            yield return new WaitForSeconds(0.06f);
        }
        model.transform.localPosition = model_start;
        hit_shake = null;
    }
}
