// What the level designer's editor tools work on in the "Main" scene (the host's `call` does the editor's part): a PathManager with its PathFinder
// over a small graph of MoveNodes joined by MoveEdges, and a tall tree kind among the terrain's trees for TreeCollisionGeneratorScript.
using System.Collections.Generic;
using UnityEngine;
using static Wick.Host.Build;

namespace Wick.Host
{
	public static class EditorTools
	{
		public static void Build(Terrain terrain)
		{
			MakePathGraph();
			AddTallTrees(terrain);
		}

		// The graph, a metre above the ground's highest: A to E along C and D (26 m) is cheaper than along C and F (28.1 m) or B and D (32.7 m);
		// D is first reached by way of B, so the cheaper way to it is found while D waits in the queue. G is joined to nothing yet.
		static void MakePathGraph()
		{
			GameObject go = Obj("PathFinder", null, new Vector3(60.0f, 5.0f, 60.0f));
			PathManager manager = Add<PathManager>(go);
			Add<PathFinder>(go);
			MoveNode a = Node(manager, "PathNode_A", 0.0f, 0.0f);
			MoveNode b = Node(manager, "PathNode_B", 0.0f, -6.0f);
			MoveNode c = Node(manager, "PathNode_C", 12.0f, 0.0f);
			MoveNode d = Node(manager, "PathNode_D", 24.0f, 0.0f);
			MoveNode e = Node(manager, "PathNode_E", 26.0f, 0.0f);
			MoveNode f = Node(manager, "PathNode_F", 19.0f, 4.0f);
			Node(manager, "PathNode_G", -10.0f, 10.0f);
			Join(a, b);
			Join(b, d);
			Join(a, c);
			Join(c, d);
			Join(d, e);
			Join(c, f);
			Join(f, e);
		}

		static MoveNode Node(PathManager manager, string name, float x, float z)
		{
			MoveNode node = Add<MoveNode>(Obj(name, manager.gameObject, manager.transform.position + new Vector3(x, 0.0f, z)));
			node.NodeName = name;
			manager.NodeList.Add(node);
			return node;
		}

		// Both ways, as the editor's two-way connection saves them
		static void Join(MoveNode from, MoveNode to)
		{
			Edge(from, to);
			Edge(to, from);
		}

		static void Edge(MoveNode from, MoveNode to)
		{
			MoveEdge edge = new MoveEdge();
			edge.name = "Edge " + from.EdgeList.Count;
			edge.ParentNode = from;
			edge.DestinationNode = to;
			from.EdgeList.Add(edge);
		}

		// Tall pines (their trunks' capsules wider than the small firs'), one a few steps ahead of night 1's start: their colliders knock with the
		// tree sound where the small firs rustle like bushes
		static void AddTallTrees(Terrain terrain)
		{
			TerrainData data = terrain.terrainData;
			TreePrototype prototype = MainScene.TreeKind("Pine_Tall", 0.6f, 20.0f);
			List<TreePrototype> prototypes = new List<TreePrototype>(data.treePrototypes) { prototype };
			data.treePrototypes = prototypes.ToArray();

			List<TreeInstance> instances = new List<TreeInstance>(data.treeInstances);
			foreach (Vector2 spot in new[] { new Vector2(190.0f, 202.0f), new Vector2(215.0f, 180.0f) })
			{
				TreeInstance instance = new TreeInstance();
				Vector3 local = new Vector3(spot.x, 0.0f, spot.y) - terrain.transform.position;
				instance.position = new Vector3(local.x / data.size.x, terrain.SampleHeight(new Vector3(spot.x, 0.0f, spot.y)) / data.size.y, local.z / data.size.z);
				instance.prototypeIndex = prototypes.Count - 1;
				instances.Add(instance);
			}
			data.treeInstances = instances.ToArray();
		}
	}
}
