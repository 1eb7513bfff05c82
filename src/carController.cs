using UnityEngine;

/// <summary>
/// Drives the car while it can be used and the camera follows it. Reaching its checkpoint parks it
/// and hands over to the next car.
/// </summary>
public class carController : MonoBehaviour
{
    public bool canUse = true;

    public Transform checkpoint;

    public float speed = 5f;

    // How near the checkpoint counts as parked.
    public float parkDistance = 0.5f;

    private gameController _game;

    private SmoothCamFollow _camLook;

    void Start ()
    {
        _game = Camera.main.GetComponent<gameController>();

        _camLook = Camera.main.GetComponent<SmoothCamFollow>();
    }

    void Update ()
    {
        if (!canUse || _camLook.target != transform)
        {
            return;
        }

        transform.position = transform.position + new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed * Time.deltaTime;

        if (Vector3.Distance(transform.position, checkpoint.position) < parkDistance)
        {
            canUse = false;

            _game.parkedCars++;

            _game.StartCoroutine(_game.takeTimerChangeCars());
        }
    }
}
