// Stand-in for Unity's UI (UnityEngine.UI.dll): what the game sets and reads on its texts, images, buttons and sliders.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int resizeTextMaxSize = 40;
		public TextGenerator cachedTextGenerator = new TextGenerator();
	}

	public class TextGenerator
	{
		public int fontSizeUsedForBestFit;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public bool interactable = true;

		public Animator animator { get { return GetComponent<Animator>(); } }
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}
}
