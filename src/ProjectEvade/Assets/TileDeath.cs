/*
 * Removes this object once it is more than 70 units behind the player on z.
 */
using UnityEngine;

public class TileDeath : MonoBehaviour
{
	private Transform PlayerTransform;

	void Start()
	{
		PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
	}

    // Update is called once per frame
	void Update()
	{
		if (this.transform.position.z < (PlayerTransform.position.z) - 70)
		{
			Destroy(this.gameObject);
		}
	}
}
