/*
 * At start, shows plecaSili when the player is named "Sili" and plecaBili for anyone else.
 */
using UnityEngine;

public class PlecaDerecha : MonoBehaviour
{
	//texutures 00
	public Texture plecaSili;
	public Texture plecaBili;
	
	public GUIText goldText;
	
	void Start()
	{
		if (GlobalVars.playerName == "Sili")
			guiTexture.texture = plecaSili;
		else
			guiTexture.texture = plecaBili;
	}
	
}
