/*
 * Picks a random texture tile for the billboard plane at start. On a missile hit it plays an
 * explosion sound, destroys the missile and itself, and calls the police. Destruction adds 250 to
 * the score and, when asked, shows the detonator.
 */
using UnityEngine;
using System.Collections;

public class BillboardScript : MonoBehaviour {

    public GameObject detonator;
    public GameObject plane;
	public int maxPicktures;

	public bool isHorizontal = true;
	
	void Start () {
		float top = 0;
		float left = 0;


	    int randomSkinIndex =  Random.Range(0, maxPicktures); 

		if (isHorizontal)
		{
			// Horizontal sheets stack tiles in rows 0.33 high, so index 2 gives top 0.66.
			top = 0.33f * randomSkinIndex;
		}
		else
		{
			// Vertical sheets use two rows of three, so index 4 moves to top 0.5 and left 0.33.
			if (randomSkinIndex > 2)
			{
				top = 0.5f;
				randomSkinIndex -= 3;
			}
			left = 0.33f * randomSkinIndex;
		}

		plane.renderer.material.mainTextureOffset = new Vector2(left, top);
	}

	void OnTriggerEnter(Collider misslie)
	{
        
		if (misslie.name.Contains("missile"))
		{
            AudioController.Instance.playExplosion();
	        if (misslie.name.Contains("missile_5"))
	        {
                CargoSpawner.Instance.removeNearestCargo(gameObject);
                InfinityObjectManager.Instance.removeNearestBillboards(gameObject);
	        }
            
            
            Destroy(misslie.gameObject);
			missileDestroyMe(false);
            PoliceController.Instance.callThePolice();
		}
	}

    public void missileDestroyMe(bool withExplosion= true)
    {
        GameManager.Instance.currentFloatScore += 250;
        StatisticsManager.Instance.includeAction("collect_score", string.Empty, 250);
		if (detonator != null && gameObject.activeInHierarchy && withExplosion) 
		{
			detonator.SetActive(true);
			StartCoroutine (destroyBang());
		}
	

		Destroy(gameObject);
	}

	IEnumerator destroyBang()
	{
		yield return new WaitForSeconds (0.5f);
		if (detonator)
        { 
            Destroy(detonator.gameObject);
        }
	}

}
