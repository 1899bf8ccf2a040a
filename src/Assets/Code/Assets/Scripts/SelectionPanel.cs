/*
 * Serves as the hover target that SelectionManager looks for. EnterCollider stops its optional
 * CanvasGroup from blocking raycasts and fires m_OnHoverEnter. ExitCollider re-activates the
 * object, restores raycast blocking and fires m_OnHoverExit. GetDrawRect gives the manager the
 * rect to outline.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

#pragma warning disable 0618


public class SelectionPanel : MonoBehaviour
{
	public UnityEvent 			m_OnHoverEnter;
	public UnityEvent 			m_OnHoverExit;

	public Selectable 			m_SelectableCollider;
	public RectTransform 		m_SelectableDrawRect;

	public bool 				m_HideSelectionMarker;
	public bool 				m_HideFlameCursor;

	CanvasGroup 				m_CanvasGroup;

	public bool					m_IsWorldSpace = true;


	void Awake()
	{
		m_CanvasGroup = GetComponent<CanvasGroup>();
	}

	public void EnterCollider()
	{
		if( m_CanvasGroup != null )
		{
			m_CanvasGroup.blocksRaycasts = false;
		}

		if( m_OnHoverEnter != null )
		{
			m_OnHoverEnter.Invoke();
		}
	}

	public void ExitCollider()
	{
		gameObject.SetActive( true );

		if( m_CanvasGroup != null )
		{
			m_CanvasGroup.blocksRaycasts = true;
		}

		if( m_OnHoverExit != null )
		{
			m_OnHoverExit.Invoke();
		}
	}

	public RectTransform GetDrawRect()
	{
		return m_SelectableDrawRect;
	}
}
