using UnityEngine;

/// <summary>The Splash and LoadingScene scenes.</summary>
public static class StartScenes
{
	public static void Splash()
	{
		var camera = Build.MainCamera("Main Camera", new Vector3(0, 0, -10));
		var canvas = Build.Canvas("Canvas", camera);
		var logo = Build.Image("Logo", canvas.transform);
		Build.Comp<LogoSplashScript>("LogoSplash", null).logoImage = logo;
	}

	public static void Loading()
	{
		var camera = Build.MainCamera("Loading Camera", new Vector3(0, 0, -10));
		var canvas = Build.Canvas("LoadingCanvas", camera);
		Build.Label("LoadingText", canvas.transform, "LoadingScreenLoading");
		var slider = Build.Slider("LoadingSlider", canvas.transform);
		var manager = Build.Comp<LoadingSceneManager>("LoadingSceneManager", null);
		Build.Set(manager, "_slider", slider);
		// The loading objects go away with the manager once the target is in.
		camera.transform.SetParent(manager.transform, false);
		canvas.transform.SetParent(manager.transform, false);
	}
}
