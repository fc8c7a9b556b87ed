/*
 * Spawns a coin at a random point inside spawnArea's renderer bounds on a repeating timer, silver
 * most of the time and gold after every goldCoinSpawnCount silver ones, and destroys it
 * destroyTime seconds later. SpawnCoin places the coin after CollisionCheck nudges its position
 * and switches guiImages to the appeared sprite; DestroyCoin switches them back. Only the latest
 * instance is kept in objRef.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class RandomSpawnCoin : MonoBehaviour
{
    public GameObject spawnArea;
    public Image[] guiImages;
    public Sprite coinAppeared;
    public Sprite coinDissappeared;
    public GameObject goldPrefab;
    public GameObject silverPrefab;

    public ObscuredFloat coinSpawnInterval = 30;
    public ObscuredInt goldCoinSpawnCount = 4;
    public ObscuredInt destroyTime = 7;

	ObscuredInt counter = 0;
    ObscuredVector3 max;
    ObscuredVector3 min;
    ObscuredVector3 randomPos;
    Object objRef;

    // Use this for initialization
    void Awake()
    {
        // Half the gold prefab's scale on x and z shrinks the bounds so the coin lies inside; e.g.
        // area x from -5 to 5 with scale x 1 gives -4.5 to 4.5.
        Vector3 goldPrefabExtent = new Vector3(goldPrefab.transform.localScale.x / 2, 0, goldPrefab.transform.localScale.z / 2);
        max = spawnArea.GetComponent<Renderer>().bounds.max - goldPrefabExtent;
        min = spawnArea.GetComponent<Renderer>().bounds.min + goldPrefabExtent;

        foreach (var item in guiImages)
        {
            item.sprite = coinDissappeared;
        }

        // The first spawn waits a whole number of seconds from 0 to 59, since integer Random.Range
        // excludes the max.
        InvokeRepeating ("SpawnCoin", Random.Range(0,60), coinSpawnInterval);
    }

    void SpawnCoin()
    {
        randomPos = new Vector3(Random.Range(min.x, max.x), 0.315f, Random.Range(min.z, max.z));

        // counter counts silver spawns since the last gold; with goldCoinSpawnCount 4 the pattern
        // is four silver, then one gold.
        if (counter == goldCoinSpawnCount){
            CollisionCheck ();
            objRef = Instantiate(goldPrefab, randomPos, Quaternion.identity);
            counter = 0;
        }
       	else{
            CollisionCheck ();
            objRef = Instantiate(silverPrefab, randomPos, Quaternion.identity);
			counter++;
		}

        foreach (var item in guiImages)
        {
            item.sprite = coinAppeared;
            item.GetComponent<Animation>().Play();
        }

        Invoke("DestroyCoin", destroyTime);
	}

    public void DestroyCoin()
    {
        if (objRef)
        {
            Destroy(objRef);
            foreach (var item in guiImages)
            {
                item.sprite = coinDissappeared;
            }
        }
    }

    public void CollisionCheck()
    {
        int mask = 1 << 10;
        // On a layer-10 hit within 0.115, moves randomPos straight away from the first collider's
        // position to exactly 0.115 from it on the horizontal plane; e.g. at 0.05 away it is
        // pushed a further 0.065.
        Collider[] hitColliders = Physics.OverlapSphere(randomPos, 0.115f, mask);
        if (hitColliders.Length > 0)
		{
            Vector3 pos = hitColliders[0].transform.position;
            pos.y = randomPos.y;
            Vector3 dir = randomPos - pos;
            float d = dir.magnitude;
            dir = dir/d;
            d = 0.115f - d;
            randomPos = randomPos + (dir*d);
        }
    }
}
