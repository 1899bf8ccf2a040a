// Stand-in for Unity's Standard Assets first-person character namespace: LostItemsScreen.cs imports it and uses nothing from it.
namespace UnityStandardAssets.Characters.FirstPerson
{
	internal static class FirstPersonNamespace
	{
	}
}
