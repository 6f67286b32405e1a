/*
 * Exercises single game components: the touch manager and buttons, mesh animation, background
 * scrolling, sorting layers, sprite choice, camera sizing, label scaling and the menu decoration.
 * Most tests boot a scene through Play, reach a component by name or tag, then step the engine one
 * frame at a time with Finger or by seconds with Play.Run, and assert on what is shown. Finger
 * sets a single touch for exactly one frame and then clears it, so each call stands for one touch
 * phase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ComponentTests
{
	/// <summary>
	/// The touch list is emptied after the frame, so later frames see no finger and the phase is
	/// not repeated.
	/// </summary>
	static void Finger(Vector2 at, TouchPhase phase)
	{
		Engine.touches = new[] { new Touch { position = at, phase = phase } };
		Engine.Frame();
		Engine.touches = new Touch[0];
	}

	/// <summary>
	/// Boots the menu and opens the info screen, whose BackButton is the target of the touch and
	/// button tests.
	/// </summary>
	static GameObject OpenInfo()
	{
		Play.Boot();
		Play.Run("press MenuManager OpenInfo");
		return GameObject.Find("BackButton");
	}

	[Fact]
	public void TouchManagerRaisesDownMoveAndUpWithTheObjectHit()
	{
		GameObject back = OpenInfo();
		UITouchManager touch = UITouchManager.Instance;
		var seen = new List<string>();
		// Each handler records the event, the name of the object hit (or none) and the over flag,
		// so the list shows what the finger was on at each phase.
		touch.OnTouchDown += (sender, at, over, id) => seen.Add("down " + (sender == null ? "none" : sender.name) + " " + over);
		touch.OnTouch += (sender, at, over, id) => seen.Add("move " + (sender == null ? "none" : sender.name) + " " + over);
		touch.OnTouchUp += (sender, at, over, id) => seen.Add("up " + (sender == null ? "none" : sender.name) + " " + over);
		Finger(Play.Pixel(back), TouchPhase.Began);
		Finger(Play.Pixel(back), TouchPhase.Stationary);
		// At (10,10) nothing is hit, so the move event has no sender and over is False, and the up
		// event that follows does the same.
		Finger(new Vector2(10, 10), TouchPhase.Moved);
		Finger(new Vector2(10, 10), TouchPhase.Ended);
		Assert.Equal(new[] { "down BackButton True", "move BackButton True", "move none False", "up none False" }, seen);

		// A touch while the manager is disabled and another while time is frozen must raise no
		// events, so the count stays at the four recorded above.
		touch.IsEnabled = false;
		Host.Touch(Play.Pixel(back), 0);
		touch.IsEnabled = true;
		Time.timeScale = 0;
		Host.Touch(Play.Pixel(back), 0);
		Time.timeScale = 1;
		Assert.Equal(4, seen.Count);
	}

	[Fact]
	public void TouchManagerSurvivesLevelLoadsAndASecondDestroysItself()
	{
		Play.Boot();
		UITouchManager touch = UITouchManager.Instance;
		// After the level change, the same instance must still be the only manager and must sit on
		// the only camera, the main one.
		Play.Run("press MenuManager TapAnywhere", "wait 1.1");
		Assert.Equal("Gameplay", Application.loadedLevelName);
		Assert.Same(touch, UITouchManager.Instance);
		Assert.Single(Object.FindObjectsOfType<UITouchManager>());
		Assert.Single(Object.FindObjectsOfType<Camera>());
		Assert.Same(touch.gameObject, Camera.main.gameObject);
	}

	[Fact]
	public void ButtonRaisesItsEventsAndTakesItsColours()
	{
		GameObject back = OpenInfo();
		UIButtonColor button = back.GetComponent<UIButtonColor>();
		var seen = new List<string>();
		button.OnClick += (b, at, over, id) => seen.Add("click");
		button.OnPressed += (b, at, over, id) => seen.Add("pressed");
		button.OnReleased += (b, at, over, id) => seen.Add("released " + button.BGRender.color);
		// On Began the button must already show both pressed colours, before any release.
		Finger(Play.Pixel(back), TouchPhase.Began);
		Assert.Equal(button.PressedStateStyle.BGColor, button.BGRender.color);
		Assert.Equal(button.PressedStateStyle.TextColor, button.TextRender.color);
		Finger(Play.Pixel(back), TouchPhase.Stationary);
		Finger(Play.Pixel(back), TouchPhase.Ended);
		// Click is raised on the down touch, ahead of pressed on the stationary one; when released
		// runs, the background is already back to its normal colour.
		Assert.Equal(new[] { "click", "pressed", "released " + button.NormalStateStyle.BGColor }, seen);

		// A fresh boot keeps the handlers above from running; lifting off the button must still
		// restore the normal colour.
		Play.Boot();
		Play.Run("press MenuManager OpenInfo");
		back = GameObject.Find("BackButton");
		button = back.GetComponent<UIButtonColor>();
		Finger(Play.Pixel(back), TouchPhase.Began);
		Finger(new Vector2(10, 10), TouchPhase.Ended);
		Assert.Equal(button.NormalStateStyle.BGColor, button.BGRender.color);
	}

	[Fact]
	public void BackButtonLoadsItsLevelOnlyWhenLiftedOverIt()
	{
		GameObject back = OpenInfo();
		Finger(Play.Pixel(back), TouchPhase.Began);
		// Lifting away from the button must leave the info screen open.
		Finger(new Vector2(10, 10), TouchPhase.Ended);
		Assert.True(back.activeInHierarchy);

		MenuManager menu = Play.Get<MenuManager>("MenuManager");
		Host.Touch(Play.Pixel(back), 0);
		Assert.Equal("Menu", Application.loadedLevelName);
		// Unity's overloaded == makes a destroyed component equal null, so this checks that
		// loading the menu destroyed the old scene's manager.
		Assert.True(menu == null);
		Assert.Null(GameObject.Find("BackButton"));
	}

	[Fact]
	public void MeshAnimatorLoopsOrPingPongsItsMeshesAtItsFrameRate()
	{
		Play.Game();
		MeshAnimator animator = GameObject.FindWithTag("Asteroid1").transform.Find("Asteroid_FX").GetComponent<MeshAnimator>();
		// The expected list holds laser_fx01 once, then each mesh for two frames, looping back to
		// laser_fx01 after laser_fx03.
		animator.FPS = 25;
		animator.gameObject.SetActive(true);
		var shown = new List<string>();
		for (int i = 0; i < 8; i++) {
			Engine.Frame();
			shown.Add(animator.GetComponent<MeshFilter>().sharedMesh.name);
		}
		Assert.Equal(new[] { "laser_fx01", "laser_fx02", "laser_fx02", "laser_fx03", "laser_fx03", "laser_fx01", "laser_fx01", "laser_fx02" }, shown);

		// Switching to PingPong mid-run carries on from the current mesh but turns back at the end
		// instead of wrapping: 03 goes to 02 and then 01 before rising again.
		animator.AnimationType = WrapMode.PingPong;
		shown.Clear();
		for (int i = 0; i < 8; i++) {
			Engine.Frame();
			shown.Add(animator.GetComponent<MeshFilter>().sharedMesh.name);
		}
		Assert.Equal(new[] { "laser_fx02", "laser_fx03", "laser_fx03", "laser_fx02", "laser_fx02", "laser_fx01", "laser_fx01", "laser_fx02" }, shown);
	}

	[Fact]
	public void MeshAnimatorStopsAfterOneStepWhenNotLooping()
	{
		Play.Game();
		MeshAnimator animator = GameObject.FindWithTag("Asteroid1").transform.Find("Asteroid_FX").GetComponent<MeshAnimator>();
		// Once advances a single step, from laser_fx01 to laser_fx02, then stops playing.
		animator.AnimationType = WrapMode.Once;
		animator.gameObject.SetActive(true);
		Play.Run("wait 0.5");
		Assert.False(animator.IsPlaying);
		Assert.Equal("laser_fx02", animator.GetComponent<MeshFilter>().sharedMesh.name);
	}

	[Fact]
	public void BackgroundScrollsItsTextureWhileItsRendererIsOn()
	{
		Play.Game();
		Renderer background = GameObject.FindWithTag("Background").GetComponent<Renderer>();
		Vector2 before = background.material.GetTextureOffset("_MainTex");
		Play.Run("wait 1");
		// The offset grows by 0.05 in y per second while the renderer is on; once it is disabled
		// the offset stays at the value reached after the first second.
		Assert.Equal(0.05f, background.material.GetTextureOffset("_MainTex").y - before.y, 4);
		background.enabled = false;
		Play.Run("wait 1");
		Assert.Equal(before.y + 0.05f, background.material.GetTextureOffset("_MainTex").y, 4);
	}

	[Fact]
	public void LaserRenderersTakeTheirSortingLayer()
	{
		Play.Game();
		SortingOrder[] orders = Play.Ship.GetComponentsInChildren<SortingOrder>();
		// Two SortingOrder components under the ship give both laser lines the Laser layer and
		// order 5.
		Assert.Equal(2, orders.Length);
		foreach (LineRenderer line in new[] { Play.Ship.LaserBeam.Laser1, Play.Ship.LaserBeam.Laser2 }) {
			Assert.Equal("Laser", line.sortingLayerName);
			Assert.Equal(5, line.sortingOrder);
		}
		// Only the first component is set to reapply every frame, so after both orders are reset
		// only Laser1 returns to 5, as the assertions expect.
		orders[0].AlwaysUpdate = true;
		Play.Ship.LaserBeam.Laser1.sortingOrder = Play.Ship.LaserBeam.Laser2.sortingOrder = 0;
		Play.Run("wait 0.02");
		Assert.Equal(5, Play.Ship.LaserBeam.Laser1.sortingOrder);
		Assert.Equal(0, Play.Ship.LaserBeam.Laser2.sortingOrder);
	}

	[Fact]
	public void EachEnabledAsteroidTakesOneOfItsSprites()
	{
		Play.Game();
		var names = new HashSet<string>();
		// Re-enabling the same asteroid twenty times must pick a sprite each time; both asteroid01
		// and asteroid02 must appear, and no other sprite.
		for (int i = 0; i < 20; i++) {
			GameObject rock = GameObject.FindWithTag("Asteroid1");
			rock.SetActive(false);
			rock.SetActive(true);
			names.Add(rock.GetComponent<SpriteRenderer>().sprite.name);
		}
		Assert.Equal(new[] { "asteroid01", "asteroid02" }, names.OrderBy(n => n));
	}

	[Fact]
	public void EachEnabledPlanetTakesAnAtmosphereAndItsChildrenTheScaleOfItsSprite()
	{
		Play.Game();
		foreach (GameObject planet in GameObject.FindGameObjectsWithTag("Planet")) {
			PlanetAdditionalGraphic graphic = planet.GetComponent<PlanetAdditionalGraphic>();
			// Finds the bounds entry whose planetSprite names the sprite the planet got; every
			// child, Atmo included, must be scaled to those bounds with z kept at 1.
			Vector2 bounds = graphic.graphicsBounds.Single(b => b.planetSprite == planet.GetComponent<SpriteRenderer>().sprite.name).spriteBounds;
			Assert.Contains(planet.transform.Find("Atmo").GetComponent<SpriteRenderer>().sprite, graphic.atmoSprites);
			foreach (Transform child in planet.transform)
				Assert.Equal(new Vector3(bounds.x, bounds.y, 1), child.localScale);
		}
	}

	[Fact]
	public void SpriteMaterialTakesTheSpritesTexture()
	{
		Play.Game();
		GameObject planet = (GameObject)Object.Instantiate(Play.Get<SpawnerManager>("SpawnerManager").ObjectsToSpawn[0].Object);
		SpriteRenderer sprite = planet.GetComponent<SpriteRenderer>();
		// A fresh instance of the first spawn type's object must have a material that uses its
		// sprite's texture.
		Assert.Same(sprite.sprite.texture, sprite.material.mainTexture);
	}

	[Fact]
	public void CameraSizeFitsTheScreensAspect()
	{
		// The width is 600 for the first boot only and is set back to 480 before the second, which
		// gives sizes of 7.5 and 10.
		Screen.width = 600;
		Play.Boot();
		Screen.width = 480;
		Assert.Equal(7.5f, Camera.main.orthographicSize, 4);
		Play.Boot();
		Assert.Equal(10f, Camera.main.orthographicSize, 4);
	}

	[Theory]
	[InlineData(320, 40)]
	[InlineData(100, 20)]
	public void LabelsGrowWithScreenDpi(float dpi, int scoreSize)
	{
		// dpi is reset to 0 once the game has started, so only the start-up sizing sees it; the
		// final-score font is the score font scaled by 30/20, so 40 gives 60.
		Screen.dpi = dpi;
		GameplayManager manager = Play.Game();
		Screen.dpi = 0;
		Assert.Equal(scoreSize, manager.guiTxScore.fontSize);
		Assert.Equal(scoreSize * 30 / 20, manager.FinalScoreGUI.fontSize);
	}

	[Fact]
	public void MenuDecorationCirclesItsPlanet()
	{
		Play.Boot();
		Transform planet = GameObject.Find("MenuPlanet").transform, ship = GameObject.Find("MenuShip").transform;
		Vector3 before = ship.position - planet.position;
		Play.Run("wait 1");
		Vector3 after = ship.position - planet.position;
		Assert.Equal(before.magnitude, after.magnitude, 4);
		// The angle between the offsets before and after, taken from their dot product through
		// acos, must be 10 degrees after one second at an unchanged distance, so the ship circles
		// at 10 degrees per second.
		Assert.Equal(10, System.Math.Acos((before.x * after.x + before.y * after.y) / (before.magnitude * after.magnitude)) * 180 / System.Math.PI, 2);
	}
}
