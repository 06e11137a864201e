/*
 * Builds the track ahead of the player in 100-unit sections. Each frame, Update compares the
 * player's z with the shared spawn field, and SpawnFloor adds a section while the player is within
 * two sections of it. SpawnFloor places a top and a bottom tile at spawn, then fills each with two
 * obstacles, four collectibles and one healing item, all positioned from the same spawn value. The
 * 'c' key switches between two cameras.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
	private bool camFlag = true;
	/// <summary>
	/// z of the next section to build; it starts at 50 and grows by 100 with each section.
	/// </summary>
	private float spawn = 50;
	private int floorOnScreen = 2;
	private Transform PlayerTransform;
	public Camera cam1;
	public Camera cam2;
	public GameObject top;
	public GameObject bot;
	public GameObject obstacle1;
	public GameObject obstacle2;
	public GameObject obstacle3;
	public GameObject collectible;
	public GameObject healing;
	private Material red;
	private Material blu;
	private Material grn;
	private Material ylw;

	void Start()
	{
		PlayerTransform = GameObject.FindGameObjectWithTag("Player").transform;
		cam1.gameObject.SetActive(true);
		cam2.gameObject.SetActive(false);
		red = Resources.Load("RedMaterial", typeof(Material)) as Material;
		grn = Resources.Load("GreenMaterial", typeof(Material)) as Material;
		blu = Resources.Load("BlueMaterial", typeof(Material)) as Material;
		ylw = Resources.Load("YellowMaterial", typeof(Material)) as Material;
	}

	// Update is called once per frame
	void Update()
	{
		if(Input.GetKeyDown("c"))
		{
			SwitchCamera();
		}

		// At start the player is at z 0, so 0 > 50-200 and then 0 > 150-200 both hold, and one
		// section is built per frame for the first two frames (z 50 and 150); after that a section
		// is added each time the player passes spawn-200.
		if(PlayerTransform.position.z > spawn - (floorOnScreen * 100))
		{
			SpawnFloor();
		}
	}

	public void SwitchCamera()
	{
		// camFlag is true while cam1 is the active camera, and it is inverted after each swap.
		if(camFlag == true)
		{
			cam1.gameObject.SetActive(false);
			cam2.gameObject.SetActive(true);
		}
		else
		{
			cam1.gameObject.SetActive(true);
			cam2.gameObject.SetActive(false);
		}
		camFlag =! camFlag;
	}

	private void SpawnFloor()
	{
		// Both tiles become children of this object and are placed at z = spawn, the top one then
		// offset 10 units down its own y axis.
		GameObject tempTop = Instantiate(top, transform);
		GameObject tempBot = Instantiate(bot, transform);
		tempTop.transform.position = Vector3.forward * spawn;
		tempTop.transform.Translate(0,-10,0);
		tempBot.transform.position = Vector3.forward * spawn;
		SpawnObstacles(tempTop.transform, 0 , true);
		SpawnObstacles(tempBot.transform, 0, false);
		SpawnObstacles(tempTop.transform, 1, true);
		SpawnObstacles(tempBot.transform, 1, false);

		for(int i=0; i<4; i++)
		{
			SpawnCollectibles(tempTop.transform, i, true);
			SpawnCollectibles(tempBot.transform, i, false);
		}

		SpawnHealing(tempTop.transform, true);
		SpawnHealing(tempBot.transform, false);

		// The increment must come last, because every spawn helper above reads the current spawn
		// to place its object inside this section.
		spawn = spawn + 100;
	}

	private void SpawnCollectibles(Transform tile, int colNum, bool onTop)
	{
		float rand = Random.value;
		GameObject tempCol = Instantiate(collectible, tile, true);
		// Colour split: rand up to 0.34 gives red, up to 0.68 blue, and the remaining 0.32 yellow.
		if(rand <= 0.34)
		{
			tempCol.GetComponent<MeshRenderer>().material = red;
		}
		else if(rand <= 0.68)
		{
			tempCol.GetComponent<MeshRenderer>().material = blu;
		}
		else
		{
			tempCol.GetComponent<MeshRenderer>().material = ylw;
		}

		// Each colNum gets its own 25-unit band: colNum 2 gives an integer from 51 to 74, placing
		// the item at z spawn+1 to spawn+24. The x offset is an integer from -9 to 8.
		rand = Random.Range((colNum*25)+1, (colNum*25)+25);
		float rand2 = Random.Range(-9, 9);
		tempCol.transform.position = Vector3.forward * (spawn-50);
		tempCol.transform.Translate(Vector3.forward * rand);
		tempCol.transform.Translate(Vector3.right * rand2);
		if(onTop == true)
		{
			tempCol.transform.Translate(0, 9, 0);
		}
		else
		{
			tempCol.transform.Translate(0, 1, 0);
		}
	}

	private void SpawnHealing(Transform tile, bool onTop)
	{
		GameObject tempHeal = Instantiate(healing, tile, true);
		tempHeal.GetComponent<MeshRenderer>().material = grn;

		// One healing item per tile, at any integer offset 0 to 98 from spawn-50, so anywhere
		// along the section.
		float rand = Random.Range(0, 99);
		float rand2 = Random.Range(-9, 9);
		tempHeal.transform.position = Vector3.forward * (spawn-50);
		tempHeal.transform.Translate(Vector3.forward * rand);
		tempHeal.transform.Translate(Vector3.right * rand2);
		if(onTop == true)
		{
			tempHeal.transform.Translate(0, 9, 0);
		}
		else
		{
			tempHeal.transform.Translate(0, 1, 0);
		}
	}

	private void SpawnObstacles(Transform tile, int obsNum, bool onTop)
	{
		float rand = Random.value;
		GameObject tempObs;
		// rand up to 0.13 gives obstacle1 shifted 5 left, up to 0.26 shifted 5 right, and up to
		// 0.39 centred. Up to 0.59 gives obstacle2 shifted 3 left, up to 0.79 shifted 3 right, and
		// otherwise obstacle3 centred; for example, 0.5 yields obstacle2 three units left.
		if(rand <= 0.39)
		{
			tempObs = Instantiate(obstacle1, tile);
			// Obstacle 0 sits at spawn+50 and obstacle 1 at spawn, so each tile gets two obstacles
			// 50 units apart.
			if(obsNum == 0)
			{
				tempObs.transform.position = Vector3.forward * (spawn+50);
			}
			else
			{
				tempObs.transform.position = Vector3.forward * spawn;
			}
			if(rand <= 0.13)
			{
				tempObs.transform.Translate(Vector3.left * 5);
			}
			else if(rand <= 0.26)
			{
				tempObs.transform.Translate(Vector3.right * 5);
			}
		}
		else if(rand <= 0.79)
		{
			tempObs = Instantiate(obstacle2, tile);
			if(obsNum == 0)
			{
				tempObs.transform.position = Vector3.forward * (spawn+50);
			}
			else
			{
				tempObs.transform.position = Vector3.forward * spawn;
			}
			if(rand <= 0.59)
			{
				tempObs.transform.Translate(Vector3.left * 3);
			}
			else
			{
				tempObs.transform.Translate(Vector3.right * 3);
			}
		}
		else
		{
			tempObs = Instantiate(obstacle3, tile);
			if(obsNum == 0)
			{
				tempObs.transform.position = Vector3.forward * (spawn+50);
			}
			else
			{
				tempObs.transform.position = Vector3.forward * spawn;
			}
		}

		if(onTop == true)
		{
			tempObs.transform.Translate(0, -9, 0);
		}
		else
		{
			tempObs.transform.Translate(0, 1, 0);
		}
	}
}
