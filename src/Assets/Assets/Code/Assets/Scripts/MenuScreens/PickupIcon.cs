using UnityEngine;
using UnityEngine.UI;

public class PickupIcon : MonoBehaviour
{
	Image mImage;

	// Start is called before the first frame update
	void Start()
	{
		// Set and Clear rely on Start having run. If they are called earlier, mImage is null and
		// they throw.
		mImage = GetComponentInChildren<Image>();
	}

	public void ClearPickupIcon()
	{
		mImage.enabled = false;
	}

	public void SetPickupIcon( Sprite iconSprite )
	{
		mImage.enabled = true;

		GetComponentInChildren<Image>().sprite = iconSprite;
	}
}
