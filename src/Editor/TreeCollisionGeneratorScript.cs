/*
 * An editor helper that rebuilds tree collision for the terrain on its object. It deletes the
 * terrain's children, creates one temporary instance per tree prototype to read its capsule
 * radius, and spawns a 100 unit tall collider and nav obstacle for each tree instance whose
 * prototype has a capsule. Each spawned collider gets a collision sound, is parented to the
 * terrain, and the temporary prototypes are destroyed at the end.
 */
using UnityEngine;

public class TreeCollisionGeneratorScript : MonoBehaviour
{
	public void GenerateColliders()
	{
		Terrain terrain = GetComponent<Terrain>();
	
		if (terrain != null)
		{	
			int treeCount = 0;

			// Deletes every child of the terrain, not only earlier colliders, counting from the
			// end so indices stay valid.
			for (int i = transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(terrain.transform.GetChild(i).gameObject);
				treeCount++;
			}

			Debug.Log("Removed ["+treeCount+"] Old Tree Colliders.");
			
			treeCount = 0;
			TerrainData data = terrain.terrainData;

			int size = data.treePrototypes.Length;

			GameObject[] pGameObjectArray = new GameObject[size];

			for (int i = 0; i < size; i++)
			{
				// Temporary instances, used only to read the capsule collider and name of each
				// prototype.
				pGameObjectArray[i] = Instantiate(data.treePrototypes[i].prefab) as GameObject;
			}
			
			for (int i = 0; i < data.treeInstanceCount; i++)
			{
				GameObject curTree = pGameObjectArray[data.treeInstances[i].prototypeIndex];

				CapsuleCollider treeCapsuleCollider = curTree.GetComponentInChildren<CapsuleCollider>();
				if (treeCapsuleCollider != null)
				{
					GameObject pCollision = Instantiate(Resources.Load("Prefabs/TreeColliderObstacle")) as GameObject;
					CapsuleCollider pCapsuleCollider = pCollision.GetComponent<CapsuleCollider>();
					pCapsuleCollider.radius = treeCapsuleCollider.radius;
                    pCapsuleCollider.height = 100; // Super tall

					NavMeshObstacle navMeshObstacle = pCollision.GetComponent<NavMeshObstacle>();
					navMeshObstacle.radius = treeCapsuleCollider.radius;
					navMeshObstacle.height = 100;

					// Tree positions are stored as 0..1 fractions of terrain size. On a 1000 wide
					// terrain at x=100, a tree at 0.5 lands at x=600; y is scaled but not offset
					// by the terrain position.
					Vector3 tPosition = new Vector3(
						terrain.transform.position.x + (data.treeInstances[i].position.x * terrain.terrainData.size.x),
						(data.treeInstances[i].position.y * terrain.terrainData.size.y),
						terrain.transform.position.z + (data.treeInstances[i].position.z * terrain.terrainData.size.z));

					pCollision.transform.position = tPosition;
					pCollision.name = "TreeColliderObstacle " + treeCount;
					pCollision.transform.parent = terrain.transform;

					// Sound!
					PropCollisionSound propSound = pCollision.AddComponent<PropCollisionSound>();
					// Small firs get two bush clips, wind shake, and sound on any contact; other
					// trees get one tree clip.
					if (curTree.name.Contains("DouglasFir_Small"))
					{
						propSound.mWindzoneShake = true;
						propSound.mRunOnly = false;
						propSound.mCollisionAudioClips = new AudioClip[2];
						propSound.mCollisionAudioClips[0] = SoundBank.Instance.mPlayerCollideBush[0];
						propSound.mCollisionAudioClips[1] = SoundBank.Instance.mPlayerCollideBush[1];
					}
					else
					{
						propSound.mCollisionAudioClips = new AudioClip[1];
						propSound.mCollisionAudioClips[0] = SoundBank.Instance.mPlayerCollideTree[0];
					}

					treeCount++;
				}
			}

			Debug.Log("Added ["+treeCount+"] New Tree Colliders.");
			
			// Clean up
			foreach (GameObject go in pGameObjectArray)
			{
				DestroyImmediate(go);
			}
		}
	}
}
