using UnityEngine;

public class Spinner : MonoBehaviour
{
    public enum Axis
    {
        X,  // Rotate around the x-axis
        Y,  // Rotate around the y-axis
        Z   // Rotate around the z-axis
    }

    public Axis rotationAxis = Axis.Z;
    public float speed = 0.25f;

    void Update()
    {
        // This applies a per-frame rotation about the chosen axis of the object itself.
        Quaternion localRot = this.transform.rotation;
        Vector3 currentRotation = Vector3.zero;
        // speed is in full turns per second. At 0.25 and 60 fps this adds 1.5 degrees per frame.
        float deltaRotation = this.speed * Time.deltaTime * 360;

        switch (rotationAxis)
        {
            case Axis.X:
                currentRotation.x += deltaRotation;
                break;
            case Axis.Y:
                currentRotation.y += deltaRotation;
                break;
            case Axis.Z:
                currentRotation.z += deltaRotation;
                break;
        }

        localRot = localRot * Quaternion.Euler(currentRotation);
        this.transform.rotation = localRot;
    }
}
