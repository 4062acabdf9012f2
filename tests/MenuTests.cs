/*
 * Drives the main menu: settings tweaked there reaching the training scene, help and escape,
 * settings kept across exit and reload, and the automatic start.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TweakedSettingsReachTheTraining()
	{
		Game.Start(1);
		Engine.Click("Tweak training");
		Engine.Click("Water");
		Engine.Click("Generations approach");
		Engine.Click("Enable topological mutations");
		Engine.Slide("genofond size", 40);
		Engine.Slide("evaluation time", 12);
		Engine.Slide("maximum population", 10);
		Engine.Click("Define initial limbs");
		Engine.Slide("Limbs", 3);
		Engine.Slide("Limb parts", 4);
		Engine.Click("Searching");
		Engine.Click("Start");
		rootscript root = Game.Training;
		Assert.Equal("trainground", Application.loadedLevelName);
		Assert.True(rootscript.genapproach);
		// Water gives environment 1 and Searching gives fitness type 4. Game.Start sets topo to 1
		// by default, so the click turns topological mutations off.
		Assert.Equal((1, 4, false), (root.environment, root.fitnesstype, root.TOPOENABLED));
		Assert.Equal((12, 10, 40), (rootscript.evaltime, root.maxpopulationtotal, PlayerPrefs.GetInt("gsize")));
		Assert.Equal((3, 4), (root.STARTLIMBS, root.STARTLIMBPARTS));
		Assert.True(RenderSettings.fog);
	}

	[Fact]
	public void HelpShowsTheControlsAndEscapeGoesBack()
	{
		Game.Start(1);
		Engine.Click("Help");
		Assert.True(Game.Shows("Common controls for evolution & library"));
		Engine.Key("escape");
		Assert.True(Game.Shows("[button] Tweak training"));
		Assert.True(Engine.running);
		// The first escape leaves help for the menu, and only the second stops the engine.
		Engine.Key("escape");
		Assert.False(Engine.running);
	}

	[Fact]
	public void ExitSavesTheSettingsThatTheNextStartReads()
	{
		Game.Start(1);
		Engine.Click("organic skin");
		Engine.Click("Tweak training");
		Engine.Slide("evaluation time", 33);
		Engine.Click("Height");
		Engine.Click("Back to main menu");
		Engine.Click("Exit");
		Assert.False(Engine.running);
		// The static fields are overwritten so that the reloaded menu can show the chosen values
		// only if it reads them from PlayerPrefs.
		main_menu.evaltime = 20;
		main_menu.activeSkin = 0;
		main_menu.fitnessType = 0;
		Engine.Load("menu");
		Engine.Frame();
		Assert.True(Game.Shows("*organic skin*"));
		Engine.Click("Tweak training");
		Assert.True(Game.Shows("[slider] 33"));
		Assert.True(Game.Shows("*Height*"));
	}

	[Fact]
	public void TrainingStartsByItselfAfter300Seconds()
	{
		Game.Start(1);
		Engine.Wait(299);
		Assert.Equal("menu", Application.loadedLevelName);
		// Waiting 299 and then 301 seconds brackets the 300-second start.
		Engine.Wait(2);
		Assert.Equal("trainground", Application.loadedLevelName);
	}
}
