// Stand-in for TextMeshPro (TMPro.TextMeshProUGUI): a UI text that holds its string.
namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.MonoBehaviour
	{
		public string text = "";
	}
}
