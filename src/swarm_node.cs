/*
 * Drives a launched node: it flies toward its target, latches on and strikes it on a timer, then
 * flies back to its home base once the target is gone, notifies that base and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class swarm_node : MonoBehaviour 
{

	bool return_home;
	bool stabbing;
	public GameObject home_base;
	public GameObject TARGET;

	public GameObject bolt;


	// Use this for initialization
	void Start () 
	{
		StartCoroutine (stab ());

	}
	
	void FixedUpdate () 
	{
		if (return_home) 
		{
			transform.LookAt (home_base.transform.position);
			transform.position += transform.forward * 1.7f;

			if(Vector3.Distance (transform.position, home_base.transform.position) < 4)
			{
				home_base.GetComponent<swarmer>().nodes_returned();
				Destroy(gameObject);
			}

		} else if (!stabbing)
		{
			if(TARGET!=null)
			{
				transform.LookAt(TARGET.transform.position);
				transform.position += transform.forward * 1.7f;
				
				// Within 5 units the node switches to stabbing and takes a random orientation.
				if(Vector3.Distance (transform.position, TARGET.transform.position) < 5)
				{
					stabbing = true;
					GetComponent<Animation>().Play();
					transform.rotation = Random.rotation;
				}
			}
		}
		else if (stabbing)
		{
			if(TARGET != null)
			transform.position = TARGET.transform.position;
		}

	}

	IEnumerator stab()
	{
		while(true)
		{
			// Damage lands every 0.4 seconds while stabbing, and the loss of the target is checked
			// on the same tick.
			yield return new WaitForSeconds(.4f);

			if(!return_home)
			{
				if(TARGET==null)
				{
					GetComponent<Animation>().Stop();
					// Resetting the bolt's local pose undoes wherever the stopped animation left
					// it.
					bolt.transform.localPosition = Vector3.zero;
					bolt.transform.localRotation = Quaternion.identity;
					return_home = true;
				}
				else if(stabbing)
				{
					TARGET.GetComponent<ENEMY>().HIT(.9f, false);
				}
			}
		}

	}


}
