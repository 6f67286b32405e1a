/*
 * Checks the host's start flow and its command parser. One test replays a boot-to-gameplay session
 * and checks the ship's orbit and the printed scene dump. The other feeds bad commands and expects
 * one error line for each while the host keeps running.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void ReadmeExampleLoadsGameplayAndShipOrbitsFirstPlanet()
	{
		// Engine statics persist between tests, and Play.Game sets this flag to true, so it is
		// reset here to make the countdown run.
		Play.SetStatic(typeof(BootstrapGameplay), "hasCountedDown", false);
		Play.Boot();
		Play.Run("show", "press MenuManager TapAnywhere", "wait 6", "show");

		Assert.Equal("Gameplay", Application.loadedLevelName);
		Ship ship = Play.Ship;
		Assert.Equal("FirstPlanet", ship.TargetPlanet.name);
		// The expected orbit radius is the private _planetRadius plus OrbitDistance, allowing 0.25
		// either way.
		float orbit = (float)Play.Field(ship, "_planetRadius") + ship.OrbitDistance;
		Assert.InRange(Vector3.Distance(ship.transform.position, ship.TargetPlanet.position), orbit - 0.25f, orbit + 0.25f);
		Assert.Contains("level Menu", Play.Printed);
		Assert.Contains("  Player Ship(Clone) at ", Play.Printed);
		Assert.Contains("  sprite EnergyBar: UI_energy_bar", Play.Printed);
		Assert.Matches("text Score: [1-9]", Play.Printed);
	}

	[Fact]
	public void UnknownInputIsAnsweredWithAnErrorLine()
	{
		Play.Boot();
		Play.Run("jump", "wait", "touch Nobody", "press Nobody OpenInfo", "press MenuManager Nothing", "show");

		Assert.Contains("error: unknown command: jump", Play.Printed);
		Assert.Contains("error: unknown command: wait", Play.Printed);
		Assert.Contains("error: no active object named or tagged Nobody", Play.Printed);
		Assert.Contains("error: no active object named Nobody", Play.Printed);
		Assert.Contains("SendMessage Nothing has no receiver!", Play.Printed);
		Assert.Contains("level Menu", Play.Printed);
	}
}
