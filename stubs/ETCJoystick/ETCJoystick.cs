// Plain stand-in of ETCJoystick (the paid Easy Touch Controls asset): the skill scripts read these; whoever drives the joystick sets them.
using UnityEngine;

public class ETCJoystick : MonoBehaviour
{
    public class Axis
    {
        public float axisValue;
    }

    public bool activated = true;
    public Axis axisX = new Axis();
    public Axis axisY = new Axis();
}
