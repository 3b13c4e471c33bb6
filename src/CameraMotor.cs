/*
 * Steers a camera rig from the mouse. Each frame the mouse's viewport position, or the centre when
 * the mouse is off the view, becomes a target that a smoothed point chases at a capped speed. The
 * point's y drives the rig's depth and pitch, and its x drives the child camera's sideways offset
 * and yaw.
 */
using UnityEngine;

public class CameraMotor : MonoBehaviour
{
    Transform itsBaseTransform;
    Transform itsCameraTransform;

    Camera itsCamera;

    Vector3 itsBasePosition;
    Vector3 itsBaseEuler;
    Vector3 itsCameraPosition;
    Vector3 itsCameraEuler;

    float itsPointX = 0.5f;
    float itsPointY = 0.5f;

    readonly Rect itsUnitRect = new(0f, 0f, 1f, 1f);

    void Awake()
    {
        itsBaseTransform = transform;
        // Needs a child named "Main Camera" with a Camera on it. Starting local values are cached
        // so that Update rewrites only one axis of each vector, and the other axes keep their
        // scene values.
        itsCameraTransform = itsBaseTransform.Find("Main Camera");

        itsCamera = itsCameraTransform.GetComponent<Camera>();

        itsBasePosition = itsBaseTransform.localPosition;
        itsBaseEuler = itsBaseTransform.localEulerAngles;

        itsCameraPosition = itsCameraTransform.localPosition;
        itsCameraEuler = itsCameraTransform.localEulerAngles;
    }

    void Update()
    {
        var aPoint = itsCamera.ScreenToViewportPoint(Input.mousePosition);
        float aTargetPointX;
        float aTargetPointY;
        float aSpeed;

        if (itsUnitRect.Contains(aPoint))
        {
            aTargetPointX = aPoint.x;
            aTargetPointY = aPoint.y;
            aSpeed = 3f;
        }
        else
        {
            aTargetPointX = 0.5f;
            aTargetPointY = 0.5f;
            aSpeed = 0.5f;
        }

        var aX = aTargetPointX - itsPointX;
        var aY = aTargetPointY - itsPointY;

        var aDistance = Mathf.Sqrt(aX * aX + aY * aY);

        // Nothing is written below this gap. So at start, with the mouse outside the view, the rig
        // keeps its scene pose until the point first moves.
        if (0.002f < aDistance)
        {
            var aStep = aSpeed * Time.deltaTime;

            // The step is clamped so it never overshoots. For example, speed 3 and deltaTime 0.02
            // give a step of 0.06; with a gap of 0.1 the ratio is 0.6, so the point covers 0.06 of
            // it.
            if (aStep < aDistance)
            {
                var aRatio = aStep / aDistance;

                itsPointX += aX * aRatio;
                itsPointY += aY * aRatio;
            }
            else
            {
                itsPointX += aX;
                itsPointY += aY;
            }

            // At point (0.5, 0.5) the mapping gives z of about -0.005, pitch 90, camera x -0.3 and
            // yaw 0.
            itsBasePosition.z = Mathf.Lerp(-1.38f - 1.2f,  1.37f + 1.2f, itsPointY);
            itsBaseTransform.localPosition = itsBasePosition;

            itsBaseEuler.x = Mathf.Lerp(80f, 100f, itsPointY);
            itsBaseTransform.localEulerAngles = itsBaseEuler;

            itsCameraPosition.x = Mathf.Lerp(-1.9f - 1f, 1.3f + 1f, itsPointX);
            itsCameraTransform.localPosition = itsCameraPosition;

            itsCameraEuler.y = Mathf.Lerp(10f, -10f, itsPointX);
            itsCameraTransform.localEulerAngles = itsCameraEuler;
        }
    }
}
