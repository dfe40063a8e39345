// Stand-in for NGUI's UILabel: a widget that draws a text. Nothing is drawn here; the text is kept
// for whoever reads the screen (the example prints it).
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}
