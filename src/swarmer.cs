/*
 * Launches a swarm node at the first active enemy within 140 units, checking once per second, and
 * waits for that node to come back before launching again. While a node is out, the spinning nodes
 * are hidden and nodes_flying blocks new launches. swarm_node calls nodes_returned on arrival,
 * which shows the spinning nodes again and clears the flag one second later.
 */
using UnityEngine;
using System.Collections;

public class swarmer : MonoBehaviour 
{
	public GameObject type_swarmer;
	public GameObject spinning_node_A;
	public GameObject spinning_node_B;
	public GameObject part;

	bool nodes_flying;

	public GameObject flying_node_A;


	void OnEnable()
	{
		StartCoroutine (search_for_targets ());
	}

	IEnumerator search_for_targets()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);

			if(Scenic_controller.scenicCtr!=null)
			{
				if(!nodes_flying)
				{
					for(int i = 0; i < Scenic_controller.scenicCtr.active_enemies.Count; i++)
					{
						if( Vector3.Distance (transform.position, Scenic_controller.scenicCtr.active_enemies[i].transform.position) < 140)
						{
							spinning_node_A.SetActive(false);
							spinning_node_B.SetActive(false);

							nodes_flying = true;

							flying_node_A = Instantiate(type_swarmer) as GameObject;
							flying_node_A.transform.position = spinning_node_A.transform.position;
							flying_node_A.GetComponent<swarm_node>().TARGET = Scenic_controller.scenicCtr.active_enemies[i];
							flying_node_A.GetComponent<swarm_node>().home_base = gameObject;

							SoundManager.soundManager.source.PlayOneShot(SoundManager.soundManager.swarm_fire, .5f);
							break;
						}
					}
				}
			}
			else
			{
				// Without a scene controller, launching goes back to its idle state.
				spinning_node_A.SetActive(true);
				spinning_node_B.SetActive(true);
				nodes_flying = false;
			}
		}

	}


	public void nodes_returned()
	{
		spinning_node_A.SetActive(true);
		spinning_node_B.SetActive(true);

		StartCoroutine (re_enable ());
	}

	IEnumerator re_enable()
	{
		// The one-second delay keeps a new launch from following a return at once.
		yield return new WaitForSeconds(1);
		nodes_flying = false;

	}


}
