/*
 * Main-menu obstacle that slides along local -z at 1000 units per second while startMove is set,
 * and takes a random size for its obstacle type on request.
 */
using UnityEngine;

public class MainBox : MonoBehaviour
{

    public Transform ship;

    public Transform shadow;

    public bool startMove;

    public ObstacleType obstacleType;
    public Vector3 defaultScale;

    Transform box;

    float speed = 1000;

    // Use this for initialization
    void Start()
    {
        box = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (startMove)
        {
            Vector3 pos = box.localPosition;
            pos.z -= Time.deltaTime * speed;
            box.localPosition = pos;
        }
    }

    public void UpdateObstacleType()
    {
        float r = 0;
        switch (obstacleType)
        {
            case ObstacleType.Box:
                r = Random.Range(3, 5);
                // Integer ranges exclude the max, so a box is 3-4 wide and 15-39 tall.
                defaultScale = new Vector3(r, Random.Range(15, 40), r);
                break;
            case ObstacleType.Cone:
                r = Random.Range(6, 12);
                defaultScale = new Vector3(r, Random.Range(15, 35), r);
                break;
            case ObstacleType.Sphere:
                defaultScale = Vector3.one * Random.Range(5, 25);
                break;
            case ObstacleType.Rectangle:
                defaultScale = new Vector3(Random.Range(4, 8), Random.Range(10f, 20f), Random.Range(0.5f, 1f));
                break;
            case ObstacleType.Cylinder:
                r = Random.Range(4, 8);
                defaultScale = new Vector3(r, Random.Range(15, 35), r);
                break;
        }

        // Before Start has cached the transform, box is null and the new scale is only stored;
        // once it is set, the shadow's x scale follows the obstacle's height.
        if (box)
        {
            box.localScale = defaultScale;
            shadow.localScale = new Vector3(transform.localScale.y, 1, 1);
        }
    }
}
