/*
 * Plays the scrolling story. Start picks the close-button texture for the current character and
 * loads the story text for GlobalVars.lang. It then spawns one rising text mesh per line at
 * one-second intervals. Each mesh drifts upward and away in its own Manage coroutine, and its text
 * is cleared once it rises above y 2. Clicking close sends ShowHide(true) to the main camera and
 * destroys this object along with the child meshes.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StoryText : MonoBehaviour
{
    public GUITexture close;
    public Texture sclose;
    public Texture bclose;

    private TextAsset gdata;

    public IEnumerator Start()
    {
        // The close button is stretched by the same whFactor as the menu buttons.
        var temp = close.transform.localScale;
        temp.y = close.transform.localScale.y * GlobalVars.whFactor;
        close.transform.localScale = temp;
        
        if (GlobalVars.playerName == "Sili")
        {
            close.texture = sclose;
            var col = close.color;
            col.a = 0.5f;
            close.color = col;
        }
        else if (GlobalVars.playerName == "Bili")
        {
            close.texture = bclose;
            var col = close.color;
            col.a = 0.5f;
            close.color = col;
        }

        // Codes not listed, en included, read the plain story asset.
        if (GlobalVars.lang == "es")
            gdata = Resources.Load("story_es", typeof(TextAsset)) as TextAsset;
        else if (GlobalVars.lang == "cn")
            gdata = Resources.Load("story_cn", typeof(TextAsset)) as TextAsset;
        else if (GlobalVars.lang == "ru")
            gdata = Resources.Load("story_ru", typeof(TextAsset)) as TextAsset;
        else if (GlobalVars.lang == "pr")
            gdata = Resources.Load("story_pr", typeof(TextAsset)) as TextAsset;
        else if (GlobalVars.lang == "it")
            gdata = Resources.Load("story_it", typeof(TextAsset)) as TextAsset;
        else
            gdata = Resources.Load("story", typeof(TextAsset)) as TextAsset;

        // Each | becomes a blank line. For example, "a|b" splits into "a", "" and "b", so the
        // empty entry spawns an empty mesh and leaves a one-second gap.
        var story = gdata.text.Replace("|", "\n\n");
        string[] lines = story.Split('\n');

        foreach (var str in lines)
        {
            StartCoroutine(Manage(str));
            yield return new WaitForSeconds(1);
        }
    }

    public void Update()
    {
        // Destroying this object stops its coroutines and removes the meshes parented to it.
        if (Input.GetMouseButtonDown(0) && close.HitTest(Input.mousePosition))
        {
            Camera.main.SendMessage("ShowHide", true);
            Destroy(gameObject); 
        }
    }

    public IEnumerator Manage(string line)
    {
        var story = Instantiate(
            Resources.Load("StoryMesh"),
            new Vector3(0, -4.5f, -4.5f),
            Quaternion.identity) as GameObject;
        // Parenting ties each line's lifetime to this object.
        story.transform.parent = transform;

        var rotation = story.transform.rotation;
        var temp = rotation.eulerAngles;
        // Tilts the text 60 degrees around the x axis.
        temp.x = 60;
        rotation.eulerAngles = temp;
        story.transform.rotation = rotation;
        var textMesh = (TextMesh)story.GetComponent(typeof(TextMesh));
        textMesh.text = line;

        while (true)
        {
            // A line starts at y -4.5 and rises 0.2 units per second, so it reaches y 2 after
            // about 32.5 seconds and then goes blank. The loop never exits, so each mesh keeps
            // moving until its parent is destroyed.
            if (story.transform.position.y > 2)
                textMesh.text = string.Empty;

            var tempPos = story.transform.position;
            tempPos.y = story.transform.position.y + Time.deltaTime * 0.2f;
            story.transform.position = tempPos;

            var zTempPos = story.transform.position;
            zTempPos.z = story.transform.position.z + Time.deltaTime * 0.2f;
            story.transform.position = zTempPos;
            
            yield return null;
        }
    }
}
