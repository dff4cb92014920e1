/*
 * Covers the start path and shared infrastructure: splash timing and scene order,
 * LoadingSceneManager's progress and teardown, GenericPanel's Escape handling, the two singleton
 * base classes and the pause popup's real-time wait. Scenes are built on the fly through
 * Host.Scenes and the Build helpers, and the output lines record each scene load.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: splash, loading scene, main menu requested; panels, singletons, real-time waits.</summary>
public class StartTests
{
	[Fact]
	public void SplashFadesThenLoadsDataAndLanguagesAndAsksForTheMainMenu()
	{
		TestGame.Start("wait 0.5");
		var logo = TestGame.Find<Image>("Logo");
		// The logo is near half alpha at 0.5 s, full at 2.5 s and gone by 3.9 s; localization
		// starts only after the fade.
		Assert.InRange(logo.canvasRenderer.GetAlpha(), 0.4f, 0.6f);
		TestGame.Run("wait 2");
		Assert.Equal(1f, logo.canvasRenderer.GetAlpha());
		Assert.False(LocalizationManager.IsInitialized);
		TestGame.Run("wait 1.4");
		Assert.Equal(0f, logo.canvasRenderer.GetAlpha());
		TestGame.Run("wait 1");
		Assert.True(LocalizationManager.IsInitialized);
		Assert.Equal(15, GameData.nrOfTresholds);
		var scenes = TestGame.Output.Where(l => l.StartsWith("scene: ")).ToList();
		Assert.Equal(new[] { "scene: Splash", "scene: LoadingScene", "scene: MainMenu" }, scenes);
	}

	[Fact]
	public void LoadingShowsItsSceneWhoseSliderFollowsTheLoadThenGoes()
	{
		TestGame.Start();
		// A throwaway scene holding one object, so loading it can be checked.
		Host.Scenes["Target"] = () => Build.Obj("TargetThing", null);
		LoadingSceneManager.LoadLevel("Target");
		TestGame.Run("wait 0.02");
		var manager = TestGame.Find<LoadingSceneManager>("LoadingSceneManager");
		var slider = TestGame.Find<Slider>("LoadingSlider");
		var progress = new List<float>();
		var shown = new List<float>();
		bool done = false;
		// Fresh events are set once the loader exists, so its progress and completion are
		// recorded.
		manager.OnLoadingProgress = new UnityEvent<float>();
		manager.OnLoadingProgress.AddListener(progress.Add);
		manager.OnLoadingCompleted = new UnityEvent();
		manager.OnLoadingCompleted.AddListener(() => done = true);
		// The slider is read only while loading is still running, giving one reading per recorded
		// progress step.
		for (int i = 0; i < 20 && !done; i++)
		{
			TestGame.Run("wait 0.02");
			if (!done) shown.Add(slider.value);
		}
		Host.Scenes.Remove("Target");
		Assert.True(done);
		Assert.Contains(progress, p => p > 0 && p < 0.34f);
		// The slider stays at 0 while progress is below 0.34 and follows it after that; a progress
		// of 0.2, for example, shows 0.
		Assert.Equal(progress.Select(p => p < 0.34f ? 0f : p), shown);
		Assert.Null(TestGame.Find<LoadingSceneManager>("LoadingSceneManager"));
		Assert.Null(TestGame.Find<Slider>("LoadingSlider"));
		Assert.NotNull(TestGame.Find<Transform>("TargetThing"));
		Assert.Equal(new[] { "scene: Splash", "scene: LoadingScene", "scene: Target" }, TestGame.Output.Where(l => l.StartsWith("scene: ")));
	}

	[Fact]
	public void EscapeGoesBackFromAPanelAndClosesAPopup()
	{
		TestGame.Fresh();
		GenericPanel first = null, second = null, popup = null;
		Host.Scenes["Panels"] = () =>
		{
			var canvas = Build.Canvas("Canvas");
			// The popup updates before the panels beneath it.
			popup = Build.Panel<GenericPanel>("Popup", canvas.transform);
			// The true argument makes First the starting panel.
			first = Build.Panel<GenericPanel>("First", canvas.transform, true);
			second = Build.Panel<GenericPanel>("Second", canvas.transform);
			popup.isPopup = true;
		};
		Host.LoadScene("Panels", false);
		Host.Scenes.Remove("Panels");
		Assert.Same(first, GenericPanel.CurrentPanel);
		first.SwitchTo(second);
		// Escape returns to First and records Second as its BackPanel.
		TestGame.Run("wait 0.1", "key Escape");
		Assert.True(first.gameObject.activeSelf);
		Assert.False(second.gameObject.activeSelf);
		Assert.Same(first, GenericPanel.CurrentPanel);
		Assert.Same(second, first.BackPanel);
		// A popup opens over First without hiding it, and Escape closes only the popup.
		first.SwitchTo(popup);
		Assert.True(first.gameObject.activeSelf);
		TestGame.Run("wait 0.1", "key Escape");
		Assert.False(popup.gameObject.activeSelf);
		Assert.True(first.gameObject.activeSelf);
		Assert.Same(first, GenericPanel.CurrentPanel);
	}

	[Fact]
	public void SingletonsAreMadeOnDemandOrKeptFromTheScene()
	{
		TestGame.Fresh();
		TestGame.ResetStatics(typeof(SingletonMonoBehaviour<OnDemandThing>));
		TestGame.ResetStatics(typeof(PreexistingSingletonMonoBehaviour<SceneThing>));
		Assert.Null(SceneThing.Instance);
		var made = OnDemandThing.Instance;
		// An on-demand instance is a new object named after its type with " singleton".
		Assert.Equal("OnDemandThing singleton", made.name);
		Assert.Same(made, OnDemandThing.Instance);
		OnDemandThing.ClearInstance();
		Assert.False(OnDemandThing.IsInstantiated);
		TestGame.Run("wait 0.02");
		// ClearInstance takes effect after a frame; Unity's overloaded == then reports the
		// destroyed object as null.
		Assert.True(made == null);
		var inScene = Build.Comp<OnDemandThing>("InScene", null);
		var kept = Build.Comp<SceneThing>("Kept", null);
		Assert.Same(inScene, OnDemandThing.Instance);
		// The preexisting kind finds an instance only once one is in the scene, and gives null
		// again once it is destroyed.
		Assert.Same(kept, SceneThing.Instance);
		Object.Destroy(kept.gameObject);
		TestGame.Run("wait 0.02");
		Assert.Null(SceneThing.Instance);
		Host.Shutdown();
		// After shutdown, Instance gives null instead of making a new object.
		Assert.Null(OnDemandThing.Instance);
	}

	[Fact]
	public void PauseMenuWaitsInRealTimeWhileTimeStands()
	{
		TestGame.Fresh();
		var pause = Build.Comp<PausePopupScreen>("PausePopup", null);
		// With time stopped, the menu action still fires after about one second of real time, then
		// restores timeScale and loads the loading scene.
		Time.timeScale = 0;
		pause.OnMenu();
		TestGame.Run("wait 0.9");
		Assert.Equal(0f, Time.timeScale);
		Assert.DoesNotContain("scene: LoadingScene", TestGame.Output);
		TestGame.Run("wait 0.2");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(TestGame.Printed("scene: LoadingScene"));
	}
}

/// <summary>
/// Concrete subclasses with empty bodies, so the singleton test sees only the base classes'
/// behaviour.
/// </summary>
public class OnDemandThing : SingletonMonoBehaviour<OnDemandThing> { }

public class SceneThing : PreexistingSingletonMonoBehaviour<SceneThing> { }
