using UnityEngine;

public class SpeedlineEffect : MonoBehaviour
{
    public Ship m_ship;
    private ParticleSystem m_system;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
