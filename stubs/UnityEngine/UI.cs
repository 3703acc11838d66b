// Stand-in for UnityEngine.UI (the debug scenes' uGUI controls): each keeps the value set on it; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn = true;
	}

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}
}
