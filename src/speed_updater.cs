using TMPro;
using UnityEngine;

public class speed_updater : MonoBehaviour
{
    // find speed 
    public TMP_Text text;
    public GameObject car;
    float speed;
    private Vector3 localForwardVelocity;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Velocity projected on the car's forward axis gives signed forward speed in m/s.
        // Multiplying by 3.6 converts to km/h, so 10 m/s shows 36KM/H. Reversing shows a negative
        // value.
        speed = Mathf.Round(Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.forward) * 3.6f);
        text.text = speed.ToString() + "KM/H";
    }
}
