/*
 * Builds each TouchScript example by hand after TestGame.Fresh, drives it with player tap commands
 * or direct TouchManager touches, then checks the resulting position, rotation or colour. The
 * camera at z -10 maps 72 pixels to one world unit around the screen centre (640, 360), so screen
 * points convert directly to world points.
 */
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>The TouchScript examples, touched through the player's taps (the camera sees 17.78 x 10 units).</summary>
public class TouchExampleTests
{
	static Camera Camera() { return Build.MainCamera("Main Camera", new Vector3(0, 0, -10)); }

	[Fact]
	public void InputExampleSpawnsItsPrefabWhereATouchBeginsAndTheBallFliesOffPastZ100()
	{
		TestGame.Fresh();
		Camera();
		var ball = Build.Prefab("Ball", typeof(InputExample_Ball));
		ball.GetComponent<InputExample_Ball>().Speed = 60;
		Build.Comp<InputExample>("Input", null).Prefab = ball;
		TestGame.Run("tap 960 540");
		var spawned = TestGame.Find<InputExample_Ball>("Ball(Clone)");
		// 320 pixels right and 180 up of the centre, at 72 pixels per unit, give x 40/9 and y 2.5.
		ComponentTests.Near(new Vector3(40 / 9f, 2.5f, 1.2f), spawned.transform.position);
		Host.Run(1);
		// At speed 60, one second of run carries the ball from z 1.2 to about 61.2.
		Assert.InRange(spawned.transform.position.z, 61f, 61.5f);
		Host.Run(1);
		// Another second takes it past z 100, where it is destroyed, and a destroyed Unity object
		// compares equal to null.
		Assert.True(spawned == null);
	}

	/// <summary>The pan example: an object with a flat Button child one unit up (screen y 432).</summary>
	static Transform Pan()
	{
		Camera();
		var pan = Build.Obj("Pan", null);
		var button = Build.Obj("Button", pan.transform, typeof(SphereCollider), typeof(TapGesture), typeof(PressGesture), typeof(ReleaseGesture));
		button.transform.localPosition = new Vector3(0, 1, 0);
		button.transform.localScale = new Vector3(1, 0.2f, 1);
		button.AddComponent<Pan_Button>();
		pan.AddComponent<Pan_Object>();
		return pan.transform;
	}

	[Fact]
	public void PanButtonSinksOnPressAndReturnsOnRelease()
	{
		TestGame.Fresh();
		var button = Pan().FindChild("Button");
		// 72 pixels above the screen centre is one unit up, where the Button sits.
		var at = new Vector2(640, 432);
		Host.Frame(() => TouchManager.Instance.BeginTouch(0, at));
		ComponentTests.Near(new Vector3(0, 0.82f, 0), button.localPosition);
		Host.Frame(() => TouchManager.Instance.EndTouch(0, at));
		ComponentTests.Near(new Vector3(0, 1, 0), button.localPosition);
	}

	[Fact]
	public void PanObjectTurns90DegreesPerTapOnItsButton()
	{
		TestGame.Fresh();
		var pan = Pan();
		TestGame.Run("tap 640 432", "wait 2");
		// Forward starts as Vector3.forward, so one 90 degree turn gives right and a second gives
		// back.
		ComponentTests.Near(Vector3.right, pan.forward);
		TestGame.Run("tap 640 432", "wait 2");
		ComponentTests.Near(Vector3.back, pan.forward);
		// This point misses the button, so the pan keeps its last facing.
		TestGame.Run("tap 100 100", "wait 2");
		ComponentTests.Near(Vector3.back, pan.forward);
	}

	[Fact]
	public void LayersSpriteChangesToAnotherColourOnEachTap()
	{
		TestGame.Fresh();
		Camera();
		var renderer = Build.Comp<SpriteRenderer>("Sprite", null);
		renderer.gameObject.AddComponent<SphereCollider>();
		renderer.gameObject.AddComponent<TapGesture>();
		renderer.gameObject.AddComponent<Layers_Sprite>();
		var colours = new[] { Color.yellow, Color.red, Color.magenta, Color.green, Color.cyan, Color.blue };
		for (int i = 0; i < 6; i++)
		{
			var before = renderer.material.color;
			TestGame.Run("tap 640 360");
			Assert.Contains(renderer.material.color, colours);
			// Each tap must pick a listed colour that differs from the current one.
			Assert.NotEqual(before, renderer.material.color);
		}
	}
}
