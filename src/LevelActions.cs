using System.Collections;
using UnityEngine;

/// <summary>
/// The script of the level's "ActionManager" object: levers, locks, slots and triggers send it the
/// name of a scripted camera move, which it runs between the camera's wide-screen bars.
/// </summary>
public class LevelActions : MonoBehaviour
{
    void ActionManager(string action)
    {
        if (action == "Finish" || action == "FinishBonus")
        {
            GlobalVars.finish = true;
            return;
        }
        StartCoroutine(Run(action));
    }

    IEnumerator Run(string action)
    {
        // How long each move holds the camera before it is back on the hero, as Sidescroll seeds it.
        float time = 4;
        if (action == "Action4")
            time = 9;
        else if (action == "Teleport" || action == "Teleport2")
            time = 1;
        else if (action == "Action5" || action == "Action5a")
            time = 6;

        var _camera = Camera.main.gameObject;
        _camera.SendMessage("WideScreen", action);
        // The bars take 0.6 s before the move starts.
        yield return new WaitForSeconds(0.6f + time);
        _camera.SendMessage("UnWideScreen");
    }
}
