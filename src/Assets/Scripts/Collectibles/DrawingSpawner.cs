/*
 * At level start, hides every listed drawing that belongs to another level. For the current level
 * it hides those already saved as collected and leaves the rest as placed.
 */
using UnityEngine;

public class DrawingSpawner : MonoBehaviour
{
    [System.Serializable]
    public struct DrawingSpawnData
    {
        public int mLevel;
        public Drawing mDrawing;
    }

    public DrawingSpawnData[] mDrawings;

    void Start()
    {
        int currentLevel = GameManager.Instance.Level;

        for(int i = 0; i < mDrawings.Length; ++i)
        {
            if(currentLevel == mDrawings[i].mLevel)
            {
                if (SaveGameController.Instance.GetDrawing(mDrawings[i].mDrawing.mDrawingType) == true)
                {
                    // Uncollected drawings for this level keep their authored active state.
                    mDrawings[i].mDrawing.gameObject.SetActive(false);
                }
            }
            else
            {
                mDrawings[i].mDrawing.gameObject.SetActive(false);
            }
        }
    }
}
