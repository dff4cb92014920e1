using System.Linq;
using Assets.Scripts.LocalizationSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start: splash, loading scene, main menu requested.</summary>
public class StartTests
{
	[Fact]
	public void SplashFadesThenLoadsDataAndLanguagesAndAsksForTheMainMenu()
	{
		TestGame.Start("wait 0.5");
		var logo = TestGame.Find<Image>("Logo");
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
}
