// Stand-in for the on-screen joystick plug-in (Joystick, JoystickBase): a named stick whose axes
// the host sets.
using UnityEngine;

public class JoystickBase : MonoBehaviour
{
    public float AxisX, AxisY;

    public static JoystickBase GetInstance(string name)
    {
        var go = GameObject.Find(name);
        return go ? go.GetComponent<JoystickBase>() : null;
    }
}

public class Joystick : JoystickBase { }
