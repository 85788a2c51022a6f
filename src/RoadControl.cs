using UnityEngine;

/// <summary>
/// Road segment in a recycled chain. When the player enters it, one road from Roads is moved to
/// this segment's end and shown, and showing it lays out its contents again.
/// </summary>
public class RoadControl : MonoBehaviour
{
	private Collider myCol;

	//starting position od the next road
	public Transform nextRoadSpot;

	//list of prefabs of the road
	public GameObject[] Roads;

	//reference to previous road
	public GameObject prevRoad;

	//list of coins
	public GameObject[] coins;

	//list of props
	public GameObject[] props;

	//list of hazards
	public GameObject[] hazards;

	//list of items
	public GameObject[] items;

	//index of the randpom road
	public int nextRoad;

	void Start()
	{        	
		nextRoadSpot = transform.Find("RoadEnd");
		myCol = transform.GetComponent<Collider>();
	}

	/// <summary>
	/// reactivate collider when enabled
	/// </summary>
	void OnEnable()
	{
		ManageObjects();
	}

	/// <summary>
	/// Place a new random road in the next spot
	/// </summary>
	/// <param name="target"></param>
	void OnTriggerEnter(Collider target)
	{
		// Only the player advances the chain. The collider is then switched off, so each
		// activation of a segment places exactly one successor.
		if(target.tag == "Player")
		{
			// The segment the player has already left is hidden so a later pick can reuse it.
			if(prevRoad != null)
				prevRoad.SetActive(false);

			// The int overload excludes the upper bound, so the index is 0..Roads.Length-1 and
			// Roads must not be empty.
			nextRoad = Random.Range(0, Roads.Length);

			//move next road to next position
			Roads[nextRoad].transform.position = nextRoadSpot.position;
			Roads[nextRoad].SetActive(true);
			RoadControl rcon = Roads[nextRoad].GetComponent<RoadControl>();
			// The new road keeps a link back to this one so it can hide this segment once the
			// player reaches it.
			rcon.prevRoad = this.gameObject;

			//disable collider after the player enters
			myCol.enabled = false;

		}
	}

	/// <summary>
	/// Runs on every enable, the first of which comes before Start. Props and coins get one random
	/// entry each. Hazards and items follow GameManager.itemSpawnTimer.
	/// </summary>
	void ManageObjects()
	{
		myCol = transform.GetComponent<Collider>();

		myCol.enabled = true;

		//pick random props
		if(props.Length > 0)
		{
			//disable all
			for(int i = 0; i < props.Length; i++)
			{
				props[i].SetActive(false);
			}

		//activate random prop
		int rand = Random.Range(0, props.Length);

		props[rand].SetActive(true);
		}

		//pick random coin
		if(coins.Length > 0)
		{
		//disable all
		for(int i = 0; i < coins.Length; i++)
		{
			coins[i].SetActive(false);
		}

		//activate random coin
		int rand = Random.Range(0, coins.Length);

		coins[rand].SetActive(true);

			//enable child
			for(int i=0; i <coins[rand].transform.childCount; i++)
			{
				coins[rand].transform.GetChild(i).gameObject.SetActive(true);
			}
		}


		// Counts down once per laid-out segment. Hazards appear while it is above zero, and an
		// item appears once it drops below 1.
		GameManager.itemSpawnTimer --;
		//pick random hazard
		if(hazards.Length > 0)
		{
         //disable all
		    for(int i = 0; i < hazards.Length; i++)
		    {
			    hazards[i].SetActive(false);
		    }

			int rand = Random.Range(0, hazards.Length);

			// On stage 0, hazards appear only while HiscoreA is still 0.
			if(SavesManager.SelectedStage == 0)
			{
			if(GameManager.itemSpawnTimer > 0 && SavesManager.HiscoreA == 0)
			{
				hazards[rand].transform.position = this.transform.position;
			    hazards[rand].SetActive(true);
			}
			}
			else
			{
				if(GameManager.itemSpawnTimer > 0)
				{
				    hazards[rand].transform.position = this.transform.position;
			        hazards[rand].SetActive(true);
				}
			}
		}



		//pick random item
		if(items.Length > 0)
		{
			if(GameManager.itemSpawnTimer < 1)
			{
				// The int overload gives 6..11 segments until the next item.
				GameManager.itemSpawnTimer = Random.Range(6, 12);
         //disable all
		    for(int i = 0; i < items.Length; i++)
		    {
			    items[i].SetActive(false);
		    }

			int rand = Random.Range(0, items.Length);

           Vector3 pos = transform.position;
		   // The item is placed 5 units back along z from the segment origin.
		   pos.z -= 5f;
		   items[rand].transform.position = pos;

			    items[rand].SetActive(true);
			}
		}


	}
}
