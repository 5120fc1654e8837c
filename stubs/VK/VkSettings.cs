// Stand-in for the VK plug-in's settings: the game only hands them around.
namespace com.calroRix.VkUnityPlugin
{
	public class VkSettings
	{
	}
}
