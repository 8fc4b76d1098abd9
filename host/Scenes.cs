using UnityEngine;

/// <summary>
/// What Unity's scenes and prefabs would hold: for each scene name the game loads, the objects the
/// scripts find by name or tag and the components a scene would wire.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene("ASplashScreen", SplashScreenScene);
	}

	static void SplashScreenScene()
	{
		var logo = new GameObject("PublisherLogo");
		logo.AddComponent<exSprite>().color = new Color(1, 1, 1, 0);
		new GameObject("SplashScreen").AddComponent<SplashScreen>();
	}
}
