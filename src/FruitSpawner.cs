/*
 * Each frame, once more than timeBetweenSpawns seconds have passed since the last spawn, spawns a
 * random prefab from fruitParts as a child at this object's position.
 */
using UnityEngine;

public class FruitSpawner : MonoBehaviour {

    public GameObject[] fruitParts;
    public float timeBetweenSpawns = 1.0f;
    
    /// <summary>
    /// Starting at -1 with a 1-second interval makes the first spawn happen on the first frame
    /// where Time.time is above 0.
    /// </summary>
    private float lastSpawnTime= -1.0f;
    void Start () 
    {
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (Time.time > lastSpawnTime + timeBetweenSpawns && fruitParts.Length > 0)
        {
            // The integer Random.Range excludes its maximum, so every index from 0 to Length-1 can
            // be chosen.
            int index = Random.Range(0, fruitParts.Length);
            GameObject instance = GameObject.Instantiate(fruitParts[index], transform.position, Quaternion.identity);
            instance.transform.parent = transform;
            instance.transform.localScale = Vector3.one;
            lastSpawnTime = Time.time;
        }
    }
}
