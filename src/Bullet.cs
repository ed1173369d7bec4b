/*
 * Bullet collision: touching anything except a RING or gRing collider removes the bullet, and an
 * ENEMY-tagged collider also gets a hit effect and damage.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    bool active = true;
    void OnTriggerEnter(Collider c) {
        // Destroy only takes effect at the end of the frame, so this flag stops a second trigger
        // in the same frame from hitting again.
        if (!active) {return;}
        if (c.tag == "RING" || c.tag == "gRing") {return;}
        active = false;
        Destroy(gameObject);

            if (c.tag == "ENEMY") {
                GameObject x = Instantiate(Scenic_controller.scenicCtr.HIT) as GameObject;
                x.transform.position = c.transform.position+Random.insideUnitSphere*0.3f;

                float bonus = c.GetComponent<ENEMY>().ENTITY == ENEMY.entity.enemy && Game_Data.LEVEL < 3 ? 2 : 0; // easier early levels
                // The damage is 0.35, plus 0.22 per cannon, plus 0.5 per heavy blast, plus the
                // bonus. For example, two cannons on level 1 against an enemy give 0.35 + 0.44 + 2
                // = 2.79.
                c.GetComponent<ENEMY>().HIT(0.35f+Game_Data.num_cannons*0.22f+Game_Data.num_heavyblast*0.5f+bonus,true);
            }
    }
}
