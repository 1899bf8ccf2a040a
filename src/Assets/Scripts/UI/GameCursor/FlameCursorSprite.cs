/*
 * Places a UI cursor beside a target RectTransform. PlaceCursor copies the target's position and
 * rotation, pushes the cursor past the edge chosen by m_AnchorEdge by the target's transformed
 * size, and then adds m_OffsetFromSelection along the cursor's own right and up axes. ToggleOn
 * only shows or hides the GameObject, and Awake must run before PlaceCursor because it caches the
 * RectTransform that PlaceCursor uses.
 */
using UnityEngine;

public class FlameCursorSprite : MonoBehaviour 
{
    [HideInInspector]
    private RectTransform m_RectTransform;
    public Edge m_AnchorEdge;
    public SelectionManager m_SelectionManager;
    public Vector2 m_OffsetFromSelection = Vector2.zero;

    public enum Edge {LEFT = 0, UP, RIGHT, DOWN};

    void Awake()
    {
        m_RectTransform = GetComponent<RectTransform>();
    }

    public void ToggleOn(bool on = true)
    {
        this.gameObject.SetActive(on);
    }

    public void PlaceCursor(RectTransform targetRect)
    {
        // equalize position and rotation first..
        m_RectTransform.position = targetRect.position;
        m_RectTransform.rotation = targetRect.rotation;

        Vector3 offset = Vector3.zero;
        // Offset by the target's size along the anchored edge, considering the "sign" of the edge
        Vector3 localBounds = targetRect.localToWorldMatrix * (Vector3)targetRect.sizeDelta;
        // Example: with RIGHT, a transformed width of 100 and a cursor right axis of (1,0,0), the
        // offset is (100,0,0); with LEFT it is (-100,0,0).
        switch (m_AnchorEdge)
        {
            case Edge.LEFT:
                    offset = new Vector3(m_RectTransform.right.x * -localBounds.x, 
                        m_RectTransform.right.y * -localBounds.x, 
                        m_RectTransform.right.z * -localBounds.x);
                break;
            case Edge.UP:
                    offset = new Vector3(m_RectTransform.up.x * localBounds.y,
                        m_RectTransform.up.y * localBounds.y,
                        m_RectTransform.up.z * localBounds.y);
                break;
            case Edge.RIGHT:
                    offset = new Vector3(m_RectTransform.right.x * localBounds.x,
                        m_RectTransform.right.y * localBounds.x,
                        m_RectTransform.right.z * localBounds.x);
                break;
            case Edge.DOWN:
                    offset = new Vector3(m_RectTransform.up.x * -localBounds.y,
                        m_RectTransform.up.y * -localBounds.y,
                        m_RectTransform.up.z * -localBounds.y);
                break;
        }

        // Continuing the example with m_OffsetFromSelection (10,5) and an up axis of (0,1,0), the
        // total offset becomes (110,5,0).
        offset += new Vector3(m_RectTransform.right.x * m_OffsetFromSelection.x,
            m_RectTransform.right.y * m_OffsetFromSelection.x,
            m_RectTransform.right.z * m_OffsetFromSelection.x) +
            new Vector3(m_RectTransform.up.x * m_OffsetFromSelection.y,
                m_RectTransform.up.y * m_OffsetFromSelection.y,
                m_RectTransform.up.z * m_OffsetFromSelection.y);

        // transform is the same component as m_RectTransform, so this adds the offset to the
        // target position copied above.
        transform.position += offset;
    }

	void Update() 
	{
    }
}
