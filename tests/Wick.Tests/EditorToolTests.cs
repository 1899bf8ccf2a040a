using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

// The path finder and the tree collider tool, called on the Main scene's objects as the level designer's editor calls them (the host's "call").
public class EditorToolTests
{
	// From the start to night 1 under way
	static string Night(params string[] then)
	{
		// Each call runs in a Session of its own, disposed at the end, so no test sees another's
		// changes.
		using (Session s = new Session())
		{
			List<string> commands = new List<string> { "wait 2", "key Return", "wait 12", "play 1", "wait 11", "key Return", "wait 0.5" };
			commands.AddRange(then);
			return s.Play(commands.ToArray());
		}
	}

	// A to E: by C and D (26 m) rather than by C and F (28.1 m), though D was first reached the dear way (by B) and waits in the queue;
	// a node to itself is itself; a node joined to nothing has no path.
	[Fact]
	public void TheCheaperOfTwoRoutesWinsEvenWhenFoundLater()
	{
		string o = Night("call PathFinder FindPath PathNode_A PathNode_E", "call PathFinder FindPath PathNode_A PathNode_A", "call PathFinder FindPath PathNode_A PathNode_G");
		// The trailing newline pins the whole list. From A to E the start is not listed, yet A to
		// itself gives A.
		Assert.Contains("FindPath: PathNode_C PathNode_D PathNode_E\n", o);
		Assert.Contains("FindPath: PathNode_A\n", o);
		// No path gives the warning, then an empty list.
		Assert.Contains("Warning: No path to destination node found!\nFindPath: \n", o);
	}

	// A node shows its spot only as a power or standby node (its material, at the node), and a travel node hides it.
	[Fact]
	public void ATravelNodeHidesItsSpotAndAPowerNodeShowsIt()
	{
		string o = Night("call PathNode_A set_SpotObject COLLECTIBLE_TIMOTHY_1", "call PathNode_B set_Type POWER", "call PathNode_B set_SpotObject COLLECTIBLE_TIMOTHY_2",
			"wait 0.5", "show COLLECTIBLE_TIMOTHY_1", "show COLLECTIBLE_TIMOTHY_2");
		Assert.Contains("COLLECTIBLE_TIMOTHY_1: inactive", o);
		Assert.Contains("COLLECTIBLE_TIMOTHY_2: active, position (60, 5, 54)", o);
		// Fails on any exception reported during the calls, which the checks above would miss.
		Assert.DoesNotContain("Exception in ", o);
	}

	// Eight trees of ten have a trunk's capsule (the ferns have none); a second run replaces the first's colliders. Running into the pine ahead
	// of the start knocks with the sound bank's tree clip.
	[Fact]
	public void GenerateCollidersReplacesTheOldOnesWithOnePerTreeThatSoundsWhenRunInto()
	{
		// Holding W with LeftShift for 2.8 s is the run into the pine.
		string o = Night("call Terrain GenerateColliders", "call Terrain GenerateColliders", "call Terrain get_childCount", "hold W+LeftShift 2.8", "sounds");
		// The scene starts with 12 colliders. The first run leaves 14, and the second removes and
		// adds those 14. '.*' takes exactly one line between the two runs.
		Assert.Matches(new Regex(@"Removed \[12\] Old Tree Colliders\.\nAdded \[14\] New Tree Colliders\.\n.*\nRemoved \[14\] Old Tree Colliders\.\nAdded \[14\] New Tree Colliders\.\n"), o);
		// 14 children after two runs: the first run's colliders are gone, not kept beside the
		// second's.
		Assert.Contains("get_childCount: 14\n", o);
		Assert.Contains("sound PlayerCollideTree_0 on TempAudio", o);
		Assert.DoesNotContain("Exception in ", o);
	}
}
