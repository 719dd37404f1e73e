/*
 * Plays the example host through typed commands, as a player would, and checks the screen text it
 * prints. Start resets the engine, registers the scenes on this test's data folder, loads scene 0
 * and makes a new Commands writing to a fresh StringWriter. Play runs lines against that Commands
 * and returns their output followed by a look. A test that calls Start twice keeps the same
 * folder, so the second start reads whatever the first one saved.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The example host as a player uses it: typed commands from the start screen on, and a second
/// start on the same data folder.
/// </summary>
public class HostTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own folder from the Guid.
	/// Two starts inside one test still share it.
	/// </summary>
	readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid());
	StringWriter output;
	Commands commands;

	void Start()
	{
		// The reset and scene registration must come before LoadScene, so that scene 0 loads
		// against this folder.
		EngineHost.Reset();
		Scenes.Register(data);
		EngineHost.LoadScene(0);
		// A new writer and Commands are made on every start, so no output from before a restart
		// can match a later assertion.
		output = new StringWriter();
		commands = new Commands(output);
		// The first second of frames runs before any tap; the result of this command is not
		// checked.
		commands.Execute("wait 1");
	}

	/// <summary>
	/// Runs the lines and returns what they printed, then what look prints.
	/// </summary>
	string Play(params string[] lines)
	{
		// Clearing the builder limits the result to this call. For example, Play() with no lines
		// returns only what look prints.
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
		{
			// A false return fails the test, with the line as the message. This is why "tap Yes",
			// which returns false when it quits, is run directly further down instead of through
			// Play.
			Assert.True(commands.Execute(line), line);
		}
		commands.Execute("look");
		return output.ToString();
	}

	[Fact]
	public void TheStartScreenLeadsToTheMainMenu()
	{
		Start();
		Assert.Contains("Panels: StartScreenPanel", Play());
		string menu = Play("tap StartScreenPanel");
		Assert.Contains("Panels: MainMenuPanel", menu);
		Assert.Contains("[Play]", menu);
		Assert.Contains("Music: menu music", menu);
	}

	[Fact]
	public void ASecondStartContinuesFromTheSavedProgress()
	{
		Start();
		// Without progress Continue is shown but does nothing.
		string newGame = Play("tap StartScreenPanel", "tap Play", "tap Continue");
		Assert.Contains("Continue is not interactable", newGame);
		Assert.Contains("Panels: NewGamePanel", newGame);
		Assert.Contains("Panels: StageSelectPanel", Play("tap NewGame", "wait 8"));
		string level = Play("tap Stage1", "wait 3", "tap SkipTutorial", "wait 2", "tap SkipTutorial", "wait 2", "tap Play");
		Assert.Contains("Toolbar: ArrowDetonator 2", level);
		// These moves use the two toolbar arrows to win level 1, and winning prints the
		// achievement and the summary panel.
		string won = Play("drag slot:arrow 0,2", "drag slot:arrow 0,0", "cell 0 0", "rotate right", "wait 2");
		Assert.Contains("Achievement unlocked", won);
		Assert.Contains("SummaryPanel", won);

		// This restart reads the progress just saved, so Continue now leads on to stage select.
		Start();
		Assert.Contains("Panels: StageSelectPanel", Play("tap StartScreenPanel", "tap Play", "tap Continue", "wait 2"));
		// The tutorial was passed, so the stage opens its level select, with level 1 complete.
		string levels = Play("tap Stage1", "wait 3");
		Assert.Contains("Panels: LevelSelectPanel, Stage1MapPanel", levels);
		Assert.Contains("[Level1] 1 (Complete)", levels);
		Assert.Contains("[Level2] 2 (Open, KeyToWin)", levels);
	}

	[Fact]
	public void SettingsChangeWhatTheySayAndAreKeptForTheNextStart()
	{
		Start();
		Play("tap StartScreenPanel", "tap Settings", "tap Languages");
		string polish = Play("tap Polski");
		Assert.Contains("[Polski] Polski (Selected)", polish);
		Assert.Contains("[English] English (Unselected)", polish);
		string audio = Play("tap Back", "tap Audio", "tap Music", "slide SoundVolume 0.3");
		Assert.Matches(@"\[Music\].*\(Off\)", audio);
		Assert.Contains("SoundVolume: 0.30", audio);
		Assert.Contains("Music: none", audio);
		Assert.Contains("; windowed", Play("tap Back", "tap FullScreen"));

		Start();
		string again = Play("tap StartScreenPanel", "tap Settings", "tap Audio");
		Assert.Contains("Music: none", again);
		Assert.Contains("SoundVolume: 0.30", again);
		Assert.Contains("[Polski] Polski (Selected)", Play("tap Back", "tap Languages"));
	}

	[Fact]
	public void ExitAsksAndQuitsOnlyOnYes()
	{
		Start();
		Assert.Contains("Panels: ExitPanel", Play("tap StartScreenPanel", "tap Exit"));
		// Escape answers No.
		Assert.Contains("Panels: MainMenuPanel", Play("key escape"));
		Play("tap Exit");
		// The quitting command returns false and prints the quit call rather than ending the
		// process.
		Assert.False(commands.Execute("tap Yes"));
		Assert.Contains("Application.Quit", output.ToString());
	}

	[Fact]
	public void ATapOnWhatIsNotOnScreenIsRefused()
	{
		Start();
		// Before the start screen is tapped, Play is not on screen, so the tap throws with its
		// name in the message. A cell command with no level open throws InvalidOperationException.
		ArgumentException refused = Assert.Throws<ArgumentException>(() => commands.Execute("tap Play"));
		Assert.Contains("Play", refused.Message);
		Assert.Throws<InvalidOperationException>(() => commands.Execute("cell 0 0"));
	}
}
