/*
 * Wobbles this object's local x and y with Perlin noise while keeping its local z. Each axis moves
 * through the noise at speed units per second from a random start, along its own fixed random row.
 */
using UnityEngine;

public class CameraBobber : MonoBehaviour {
    public float speed = 1f;
    public float scale = 2f;

    private float startx;
    private float starty;
    private float staticx;
    private float staticy;
    private Vector3 originalPosition;

    void Start() {
        startx = Random.Range(1, 900);
        starty = Random.Range(1, 900);

        staticx = Random.Range(1, 900);
        staticy = Random.Range(1, 900);
        originalPosition = transform.localPosition;
    }

    void Update() {
        startx += Time.deltaTime * speed;
        starty += Time.deltaTime * speed;

        // The noise lies near 0 to 1, so after centring, a scale of 2 gives offsets near -1 to 1.
        float x = Mathf.PerlinNoise(startx, staticy) - 0.5f;
        float y = Mathf.PerlinNoise(staticx, starty) - 0.5f;

        transform.localPosition = new Vector3(x * scale, y * scale, transform.localPosition.z);
    }
}
