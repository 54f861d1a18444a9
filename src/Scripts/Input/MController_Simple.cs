/*
 * Moves and rotates its own transform every frame from six axis values that the input manager
 * pushes in. The three movement axes go into velocity and the three rotation axes into torque.
 */
using UnityEngine;

public class MController_Simple : MControllerBase
{
    private Vector3 velocity;
    private Vector3 torque;

    public string axis_MoveLeftRight = "horizontal";
    public string axis_MoveForwardBackward = "deep";
    public string axis_MoveUpDown = "vertical";
    public string axis_RotateYaw = "yaw";
    public string axis_RotateRoll = "roll";
    public string axis_RotatePitch = "pitch";

    public float speedMove = 10;
    public float speedRotate = 100;

    protected override string[] axies_
    {
        get
        {
            return new string[] { axis_MoveLeftRight, axis_MoveForwardBackward, axis_MoveUpDown,
                                  axis_RotateYaw, axis_RotateRoll, axis_RotatePitch };
        }
    }

    public override void SetAxisValue(string axisName, float value)
    {
        // Each axis name maps to one vector component. An unmatched name is ignored, and if two
        // fields hold the same name only the first matching branch is written.
        if (axisName == axis_MoveLeftRight) velocity.x = value;
        else if (axisName == axis_MoveForwardBackward) velocity.z = value;
        else if (axisName == axis_MoveUpDown) velocity.y = value;
        else if (axisName == axis_RotateYaw) torque.y = value;
        else if (axisName == axis_RotateRoll) torque.z = value;
        else if (axisName == axis_RotatePitch) torque.x = value;
    }

    void Update()
    {
        // Values are treated as per-second rates. A velocity of (1,0,0) with speedMove 10 moves
        // the object 10 units along its local x axis each second. A torque of (0,1,0) with
        // speedRotate 100 turns it 100 degrees of yaw per second.
        transform.Translate(velocity * Time.deltaTime * speedMove);
        transform.Rotate(torque * Time.deltaTime * speedRotate);
    }
}
