// Stand-in for NGUI's UISprite: a widget that draws one sprite of an atlas, with its alpha.
// ChangeAtlas is the game's own patch of NGUI: it switches the sprite's atlas by name. Nothing is
// drawn here; the atlas, sprite and alpha are kept for whoever reads the screen.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string atlasName = "";
	public string spriteName = "";
	public float alpha = 1f;

	public void ChangeAtlas(string a_AtlasName)
	{
		atlasName = a_AtlasName;
	}

	/// <summary>NGUI rebuilds the widget's geometry on the next draw; there is none to rebuild here.</summary>
	public void SetDirty()
	{
	}
}
