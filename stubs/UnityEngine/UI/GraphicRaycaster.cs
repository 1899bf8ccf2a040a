// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity 5.x): a component with its enabled flag; the host's pointer does no raycast.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
