/*
 * Drives the main-menu obstacle stream. After initializing the model, it starts a coroutine half a
 * second later. Every 0.5 s that coroutine sends six pooled obstacles from the far end toward the
 * camera.
 */
using Bingo;
using System.Collections;
using UnityEngine;

public class MainMenuBoxController : Controller
{

    MainMenuBoxView boxView;
    MainMenuBoxModel boxModel;

    // Use this for initialization
    public void Initialize()
    {
        boxView = GetComponent<MainMenuBoxView>();
        boxModel = GetComponent<MainMenuBoxModel>();
        boxModel.Initialize();

        Invoke("StartObstacle", 0.5f);
    }

    public void StartObstacle()
    {
        // Because the coroutine is started by name, stopping it by name first keeps a single loop
        // running.
        StopCoroutine("PlaceObstacle");
        StartCoroutine("PlaceObstacle");
    }

    public void ResetObstacle()
    {
        // Stops every obstacle and returns it to the pool's origin.
        for (int i = 0; i < boxModel.obstacleList.Count; i++)
        {
            GameObject o = boxModel.obstacleList[i];
            o.GetComponent<MainBox>().startMove = false;
            o.transform.localPosition = Vector3.zero;
        }
    }

    IEnumerator PlaceObstacle()
    {
        // wait one frame before placing
        yield return new WaitForEndOfFrame();
        // loop forever until GameView is set to inactive
        while (true)
        {
            // amount of obstacle that will be spawned every cycle
            for (int i = 0; i < 6; i++)
            {
                // Takes the front obstacle and moves it to the back, so with 30 pooled each one is
                // relaunched every 2.5 s; x lands 50-999 to a random side and z at 2700-3009.
                GameObject g = boxModel.obstacleList[0];
                int side = Random.Range(0, 2);
                g.transform.localPosition = new Vector3((side > 0 ? -1 : 1) * Random.Range(50, 1000), 0, 3000 + Random.Range(-300, 10));
                g.GetComponent<MainBox>().startMove = true;

                g.transform.GetChild(0).gameObject.SetActive(true);
                g.transform.GetChild(1).gameObject.SetActive(true);

                boxModel.obstacleList.Remove(g);
                boxModel.obstacleList.Add(g);

                g.GetComponent<MainBox>().UpdateObstacleType();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
