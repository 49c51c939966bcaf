/*
 * Moves an object along its right axis at MoveSpeed while bobbing along its starting up axis in a
 * sine wave. Once its x drops below -5 it is shifted 30 units forward along its right axis.
 * Objects tagged "hp" start hidden. OnEnableHp puts one back at its Awake position, and
 * OnEnablePaticcal spawns the hpPaticcal effect and hides it again.
 */
using UnityEngine;

public class FlyflowSin : MonoBehaviour
{
    Vector3 axis;
    Vector3 pos;
    public float MoveSpeed = 5.0f;
    public float TimeDeath = 10;
    public float frequency = 20f;
    public float magnitude = 0.5f;
    public GameObject hpPaticcal;
    public GameObject TypeLoaiDan;
    public Vector3 ptvate;
    public GameObject showpaticcalaa;
    void Awake()
    {
        // Awake runs before Start hides "hp" objects, so the spawn position is recorded first.
        ptvate = transform.position;
    }

    void Start()
    {
        pos = transform.position;
        axis = transform.up;
        if (gameObject.CompareTag("hp"))
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {

        pos += transform.right * Time.deltaTime * MoveSpeed;
        // pos holds the straight-line path and the sine term is added on top of it. With frequency
        // 20 the bob period is 2π/20, about 0.31 seconds, and the swing is ±magnitude.
        transform.position = pos + axis * Mathf.Sin(Time.time * frequency) * magnitude;
        if (transform.position.x < -5)
        {
            transform.Translate(30, 0, 0);
            // pos gets the same shift, because otherwise the next frame would recompute the
            // position from the old path and undo the jump.
            pos += transform.right * 30;
        }
    }
    public void OnEnableHp()
    {
        transform.position = ptvate;
        pos = transform.position;
    }
    public void OnEnablePaticcal()
    {
        Instantiate(hpPaticcal, transform.position, Quaternion.identity);
        gameObject.SetActive(false);

    }

    void OnEnable()
    {

    }
    void OnTriggerEnter2D(Collider2D other)
    {

    }
    int destroyCalls;
    public void OnDestroyOb()
    {
        // Only the first call acts. It activates child index 2, detaches it so it survives, and
        // destroys this object 0.1 seconds later.
        destroyCalls++;
        if (destroyCalls == 1)
        {
            transform.GetChild(2).gameObject.SetActive(true);
            transform.GetChild(2).SetParent(null);
            Destroy(gameObject, 0.1f);
        }
    }
}
