/*
 * Feeds the device accelerometer into three claimed axes each frame. Each component is multiplied
 * by the matching correction factor, so a factor of -1 flips an axis and 0 silences it.
 */
using UnityEngine;

public class MInputDevice_Acceleration : MInputDeviceBase
{
    [Header("X-Axis Name:")]
    public string axisX = "horizontal";
    [Header("Y-Axis Name:")]
    public string axisY = "vertical";
    [Header("Z-Axis Name:")]
    public string axisZ = "deep";

    [Header("Input Correction:")]
    public Vector3 correction = Vector3.one;

    protected override void Awake()
    {
        base.Awake();

        ClaimAxis(axisX);
        ClaimAxis(axisY);
        ClaimAxis(axisZ);
    }

    void Update()
    {
        SetAxisValue(axisX, Input.acceleration.x * correction.x);
        SetAxisValue(axisY, Input.acceleration.y * correction.y);
        SetAxisValue(axisZ, Input.acceleration.z * correction.z);
    }
}
