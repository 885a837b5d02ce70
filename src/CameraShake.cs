using UnityEngine;
 
/// <summary>
/// Shakes this object's local position each frame and returns it to zero once the shake ends.
/// </summary>
public class CameraShake : MonoBehaviour
{
    // Transform of the camera to shake.
    private Transform camTransform;
                                
    // How long the object should shake for.
    public float duration;

    // Should the object's shake never stop
    public bool infiniteDuration;
                                
    // Amplitude of the shake. A larger value shakes the camera harder.
    public float amount = 0.7f;
    public float decay = 1.0f;
                                
    void Awake()
    {
        camTransform = GetComponent<Transform>();
    }
                                
    void Update()
    {
        if (duration > 0f || infiniteDuration)
        {
            camTransform.localPosition = Random.insideUnitSphere * amount;  
            // The amplitude shrinks by decay per second and never goes below zero, so with amount
            // 0.7 and decay 1 the shake fades out in 0.7 seconds.
            amount = Mathf.Clamp(amount - (Time.deltaTime * decay), 0f, 10000f);  
            if (!infiniteDuration)
                duration -= Time.deltaTime;
        }
        else
        {
            // Resetting every idle frame keeps the object pinned at zero while no shake runs.
            duration = 0f;
            ResetPosition();
        }
    }

    public void ResetPosition()
    {
        camTransform.localPosition = Vector3.zero;
    }

    // Stops shake and resets position
    public void Clear()
    {
        duration = 0f;
        infiniteDuration = false;
        amount = 0f;
        decay = 1f;
        ResetPosition();
    }
}
