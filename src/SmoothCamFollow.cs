using UnityEngine;

/// <summary>
/// Eases the camera toward its target, keeping the offset it had from the target at Start.
/// </summary>
public class SmoothCamFollow : MonoBehaviour
{
    public Transform target;

    public float smooth = 5f;

    private Vector3 _offset;

    void Start ()
    {
        _offset = transform.position - target.position;
    }

    void LateUpdate ()
    {
        transform.position = Vector3.Lerp(transform.position, target.position + _offset, smooth * Time.deltaTime);
    }
}
