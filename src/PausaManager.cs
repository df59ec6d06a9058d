using UnityEngine;

/// <summary>
/// The pause menu's script: opening it pauses the game behind the wide-screen bars; Escape in
/// PlayerMovementMotor closes it and undoes both.
/// </summary>
public class PausaManager : MonoBehaviour
{
    void Start()
    {
        GlobalVars.isPause = true;
        Camera.main.SendMessage("WideScreen", string.Empty);
    }
}
