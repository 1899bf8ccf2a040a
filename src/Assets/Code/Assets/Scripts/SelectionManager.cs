/*
 * Keeps a single hover highlight for menus. It tracks the object last hovered and finds the
 * SelectionPanel among that object's children. It fires the panel's enter and exit hooks and
 * places a highlight around the panel's draw rect, either a world-space sprite bar or an overlay
 * UI image bar, along with a flame cursor. It also mirrors the tracked object into the EventSystem
 * selection. Hovers are taken at most once per frame, and Update restores the EventSystem
 * selection whenever it drops to null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectionManager : MonoBehaviour
{
	/// <summary>
	/// World-space highlight. Awake requires both a SpriteRenderer and a RectTransform on it.
	/// </summary>
	public GameObject 	m_WS_SelectBar;
	/// <summary>
	/// Overlay highlight. Awake requires both an Image and a RectTransform on it.
	/// </summary>
	public GameObject 	m_OS_SelectBar;
	/// <summary>
	/// This tint is applied only to the world-space bar.
	/// </summary>
	public Color 		m_SelectionColorOverride;

	SpriteRenderer 		m_WS_SelectBarSprite;
	Image 				m_OS_SelectBarImage;
	GameObject			m_CurrentSelectedObject;
	/// <summary>
	/// The panel whose EnterCollider was last called; ExitCollider is called on it when the
	/// selection moves away.
	/// </summary>
	SelectionPanel 		m_LastSelectionPanel;

	RectTransform 		m_WS_SelectBarMarkerRect;
	RectTransform 		m_OS_SelectBarMarkerRect;

	[HideInInspector]
	public FlameCursorSprite m_FlameCursorSprite;

	public GameObject CurrentSelectedObject
	{
		get
		{
			return m_CurrentSelectedObject;
		}
		private set
		{ 
		}
	}

	static SelectionManager sInstance = null;
	public static SelectionManager Instance
	{
		get
		{
			if( sInstance == null )
			{
				sInstance = new SelectionManager();
			}

			return sInstance;
		}
	}

	// Use this for initialization
	public void Awake()
	{
		// The static instance is assigned here. Both bars and the flame cursor start hidden until
		// the first hover.
		sInstance = this;

		m_WS_SelectBarSprite = m_WS_SelectBar.GetComponent<SpriteRenderer>();
		m_WS_SelectBarMarkerRect = m_WS_SelectBar.GetComponent<RectTransform>();
		m_WS_SelectBarSprite.gameObject.SetActive( false );

		m_OS_SelectBarImage = m_OS_SelectBar.GetComponent<Image>();
		m_OS_SelectBarMarkerRect = m_OS_SelectBar.GetComponent<RectTransform>();
		m_OS_SelectBarImage.gameObject.SetActive( false );

		m_FlameCursorSprite = GetComponentInChildren<FlameCursorSprite>();
		m_FlameCursorSprite.ToggleOn( false );

		// Starting at the current frame makes any OnHover during the Awake frame get ignored.
		m_LastHoverFrameCount = Time.frameCount;
	}

	public void ClearLastSelection()
	{
		if( m_LastSelectionPanel != null )
		{
			m_LastSelectionPanel.ExitCollider();
			m_LastSelectionPanel = null;
		}
	}

	public void ResetSelectionMarker()
	{
		ClearLastSelection();

		m_CurrentSelectedObject = null;
		// Zero lets the next OnHover proceed even if it comes in the same frame as this reset.
		m_LastHoverFrameCount = 0;

		if( m_WS_SelectBarSprite != null )
		{
			m_WS_SelectBarSprite.gameObject.SetActive( false );
		}

		if( m_OS_SelectBarImage != null )
		{
			m_OS_SelectBarImage.gameObject.SetActive( false );
		}

		if( m_FlameCursorSprite != null )
		{
			m_FlameCursorSprite.gameObject.SetActive( false );
		}
	}

	public void PlaceSelectionMarker( RectTransform targetRect, bool inWorldSpace = true )
	{
		if( inWorldSpace )
		{
            m_WS_SelectBarSprite.gameObject.SetActive(true);
	        m_WS_SelectBarMarkerRect.position = targetRect.position;
	        m_WS_SelectBarMarkerRect.rotation = targetRect.rotation;
	        
	        Vector3 scale = Vector3.one;
	        
	        // The target's world width divided by the sprite's width in units. Example:
	        // sizeDelta.x 200 × lossyScale.x 0.01 = 2 units, and a 100 px sprite at 100 pixels per
	        // unit is 1 unit, so scale.x = 2.
	        scale.x = ( targetRect.sizeDelta.x * targetRect.lossyScale.x ) /
	        				( ( m_WS_SelectBarSprite.sprite.rect.width / m_WS_SelectBarSprite.sprite.pixelsPerUnit ) );
	        				
	        scale.y = ( targetRect.sizeDelta.y * targetRect.lossyScale.y ) / 
	        				( ( m_WS_SelectBarSprite.sprite.rect.height / m_WS_SelectBarSprite.sprite.pixelsPerUnit ) );
	        
	        m_WS_SelectBar.transform.localScale = scale;
	        m_WS_SelectBarSprite.color = m_SelectionColorOverride;
		}
		else
		{
			// Reparenting to the target's parent makes the copied anchors and anchoredPosition
			// mean the same thing as they do for the target.
			m_OS_SelectBarImage.gameObject.transform.SetParent( targetRect.transform.parent );

            m_OS_SelectBarImage.gameObject.SetActive(true);
	        m_OS_SelectBarMarkerRect.rotation = targetRect.rotation;
	        m_OS_SelectBarMarkerRect.localScale = targetRect.localScale;
	        
	        m_OS_SelectBarMarkerRect.anchoredPosition = targetRect.anchoredPosition;
	        m_OS_SelectBarMarkerRect.anchorMin = targetRect.anchorMin;
	        m_OS_SelectBarMarkerRect.anchorMax = targetRect.anchorMax;
	        m_OS_SelectBarMarkerRect.sizeDelta = targetRect.sizeDelta;
	        
	        // The world position is copied last, so it overrides whatever the anchored values
	        // produced.
	        m_OS_SelectBarMarkerRect.position = targetRect.position;
		}
	}

	int m_LastHoverFrameCount;

	/// <summary>
	/// Keeps the current selection unless asked to overwrite it. For example, with an EventSystem
	/// selection already present and overwriteCurrentSelection false, the hover is dropped.
	/// </summary>
	public void OnHover( GameObject go, bool overwriteCurrentSelection )
	{
		if( overwriteCurrentSelection || !AlreadySelectingObject() )
		{
			OnHover( go );
		}
	}

	public void OnHover( GameObject go )
	{
		// Only the first hover in a frame counts, and null is ignored.
		if( ( m_LastHoverFrameCount == Time.frameCount ) || ( go == null ) )
		{
			return;
		}
		
        // Re-hovering the current object skips the panel work but still refreshes the EventSystem
        // selection below.
        if (go != m_CurrentSelectedObject)
        {
     		// Get the new selection panel 
			SelectionPanel tempPanel = go.GetComponentInChildren<SelectionPanel>();
			if( tempPanel != null )
			{
				// If we're selecting a new panel, clear our last selection
				if( m_LastSelectionPanel != null ) 
				{
					m_LastSelectionPanel.ExitCollider();
					// Both bars are hidden before the new panel's marker is placed.
					m_WS_SelectBarSprite.gameObject.SetActive( false );
					m_OS_SelectBarImage.gameObject.SetActive( false );
				}

				// Track the latest panel inside the object we just selected
				m_LastSelectionPanel = tempPanel;

				tempPanel.EnterCollider();

				RectTransform tempRT = tempPanel.GetDrawRect();

				// We're selecting something new, spawn selection panels around it
				if( !tempPanel.m_HideSelectionMarker )
				{
					PlaceSelectionMarker( tempRT, tempPanel.m_IsWorldSpace );
				}
				else
				{
					m_WS_SelectBarSprite.gameObject.SetActive( false );
					m_OS_SelectBarImage.gameObject.SetActive( false );
				}

				if( !tempPanel.m_HideFlameCursor )
				{
					m_FlameCursorSprite.ToggleOn( true );
					m_FlameCursorSprite.PlaceCursor( tempRT );
				}
				else
				{
					m_FlameCursorSprite.ToggleOn( false );
				}
			}
			else
			{
				// An object without a panel clears all markers, yet the object is still recorded
				// as the current one below.
				ResetSelectionMarker();
			}

            m_CurrentSelectedObject = go;
        }

        m_LastHoverFrameCount = Time.frameCount;

        // Keeps the EventSystem's selection in step with the hovered object.
        if( ( EventSystem.current.currentSelectedGameObject == null ) || ( EventSystem.current.currentSelectedGameObject != m_CurrentSelectedObject ) ) 
        {
        	if( m_CurrentSelectedObject != null )
        	{
	        	EventSystem.current.SetSelectedGameObject( m_CurrentSelectedObject );
	        }
		}
	}

	public bool AlreadySelectingObject()
	{
		// True if either the EventSystem or this manager holds a selection.
		if( EventSystem.current.currentSelectedGameObject != null || m_CurrentSelectedObject != null )
		{
			return true;
		}

		return false;
	}

	void Update()
	{
		if( EventSystem.current.currentSelectedGameObject == null )
		{
			// Restores the tracked object whenever the EventSystem loses its selection; this may
			// set null if nothing is tracked.
			EventSystem.current.SetSelectedGameObject( m_CurrentSelectedObject );
		}

		if( EventSystem.current.currentSelectedGameObject != null )
		{
			// Selecting the panel component's own object is treated as wrong and is only logged.
			SelectionPanel tempSel = EventSystem.current.currentSelectedGameObject.GetComponent<SelectionPanel>();
			if( tempSel != null )
			{
				Debug.LogWarning( "We should not be stuck selecting a selection panel!" );
			}
		}
	}
}
