using UnityEngine;

public class HorseFieldSpawner : MonoBehaviour
{
    public eHorseType PlayerHorseType;
    public GameObject[] playerOptions;
    public HorseFieldCamera fieldCam;

    // Use this for initialization
    void Start()
    {
        // The enum value indexes playerOptions, so prefab order must follow eHorseType order.
        GameObject player = Instantiate(playerOptions[(int)this.PlayerHorseType], this.transform.position, Quaternion.identity);

        fieldCam.horse = player.GetComponent<HorseController>();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
