// Stand-in for TextMeshPro's TMPro.TextMeshProFont (the font asset of the older TextMesh Pro): a named asset with nothing else.
namespace TMPro
{
	public class TextMeshProFont : UnityEngine.Object
	{
	}
}
