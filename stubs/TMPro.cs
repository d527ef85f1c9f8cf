// Stand-in for TextMeshPro (namespace TMPro): a UI text that holds its string; nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text = "";
    }
}
