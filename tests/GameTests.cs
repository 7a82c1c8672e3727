/*
 * Plays the game and the DOTween examples through Program's scenes and text commands, then checks
 * what the stub engine's objects show: positions, alphas, fill amounts, scores and clips. Each
 * test first builds a scene with Program.GameScene or Program.ExampleScene, which the static
 * properties below depend on, since they read Program's fields and the Instance members. Commands
 * such as play, click, wait, help, mlg and menu go through Do, and Until advances frames of 1/60
 * second until a condition holds. Play and Sneeze bundle the setup and the click timing that the
 * game tests share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The game and the DOTween examples, played through the example's scenes.
public class GameTests
{
	static Gameplay Game => Program.gameplay;
	static ParticleThrower Thrower => Game.thrower;
	static float Angle => Thrower.particles.transform.rotation.eulerAngles.z;
	static float Countdown => Thrower.countdownBar.timerImage.fillAmount;
	static AudioClip Reaction => PlayRandomSneeze.Instance.reactionSource.clip;
	static string Score => PointCounter.Instance.textTarget.text;
	static CanvasGroup Menu => Program.menu.menuGroup;

	static void Do(string command) => Program.Command(command);

	/// <summary>
	/// The condition is checked before each frame, for at most 9000 frames of 1/60 second, which is
	/// 150 seconds of game time; the final Assert makes a condition that never comes true fail the
	/// test instead of looping without end.
	/// </summary>
	static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 9000 && !condition(); i++)
			Engine.Frame(1 / 60f);
		Assert.True(condition());
	}

	/// <summary>
	/// These tests take the angle pointer's alpha reaching 1 as the sign that the thrower is ready
	/// for the angle click.
	/// </summary>
	static void UntilSneezing() => Until(() => Thrower.anglePointerImage.color.a == 1);

	// Plays with the next human 10 away.
	static void Play()
	{
		Program.GameScene();
		Game.minSpawnDistance = Game.maxSpawnDistance = 10;
		Do("play");
	}

	// Aims the next sneeze: at 45 degrees with a power that reaches 10 away, or at once, which falls short.
	static void Sneeze(bool hit)
	{
		UntilSneezing();
		// With hit false this condition is true at once, so the click comes on the first frame of
		// the sneeze; waiting for the power canvas between the two clicks keeps the second click
		// out of the angle phase.
		Until(() => !hit || Angle >= 45);
		Do("click");
		Until(() => Thrower.powerCanvas.alpha == 1);
		Until(() => !hit || Thrower.powerImage.fillAmount >= 0.7f);
		Do("click");
	}

	[Fact]
	public void PlayStartsTheGame()
	{
		Program.GameScene();
		Do("play");
		Assert.InRange(Program.Target().transform.position.x, 7, 15);
		Do("wait 1");
		Assert.Equal(0f, Game.camControl.transform.position.y);
		Assert.True(Game.groundTarget.position.x < 0);
		UntilSneezing();
		Do("wait 1");
		Assert.True(Countdown < 1);
	}

	[Fact]
	public void ClicksFixTheAngleThenLaunchAtThePowerChosenWhileTheCountdownPauses()
	{
		Play();
		UntilSneezing();
		Do("wait 0.3");
		Do("click");
		// Both values are taken right at the angle click, so the Assert after the power canvas
		// appears shows that neither moved while it faded in.
		float angle = Angle, atAngle = Countdown;
		Until(() => Thrower.powerCanvas.alpha == 1);
		Assert.Equal((angle, atAngle), (Angle, Countdown));
		Do("wait 0.2");
		// The countdown dropping again within 0.2 seconds shows that its pause lasts only while
		// the power canvas appears.
		Assert.True(Countdown < atAngle);
		float power = Thrower.powerImage.fillAmount, atLaunch = Countdown;
		Do("click");
		Do("wait 2");
		// The expected launch speed is 9 per unit of power plus 3: a fill of 0.5 gives 7.5,
		// compared to 3 decimal places.
		Assert.Equal(power * 9 + 3, Thrower.particles.main.startSpeed, 3);
		Assert.True(Thrower.particles.isPlaying && PlayRandomSneeze.Instance.source.isPlaying);
		// Two seconds after launch the countdown still equals its value at the launch click, so it
		// stays paused while the particle flies.
		Assert.Equal(atLaunch, Countdown);
	}

	[Fact]
	public void AHitScoresAndMovesOnToTheNextHuman()
	{
		Play();
		var first = Gameplay.currentHuman;
		var target = Program.Target();
		Sneeze(hit: true);
		Do("wait 2.5");
		Assert.Equal("1", Score);
		Assert.StartsWith("hit", Reaction.name);
		Do("wait 2");
		Assert.Equal(target, Gameplay.currentHuman);
		Assert.NotEqual(target, Program.Target());
		UntilSneezing();
		// The first human's GameObject must be gone from Engine.objects, which the stub's Flush
		// empties only of destroyed trees.
		Assert.DoesNotContain(first.gameObject, Engine.objects);
	}

	[Fact]
	public void AMissBringsTheMenuBack()
	{
		Play();
		Sneeze(hit: false);
		Do("wait 4");
		Assert.StartsWith("avoid", Reaction.name);
		Assert.False(Menu.gameObject.activeSelf);
		Do("wait 2.5");
		Assert.Equal(1f, Menu.alpha);
	}

	[Fact]
	public void TheCountdownRunningOutEndsTheGame()
	{
		Play();
		UntilSneezing();
		// No reaction after 11.9 seconds but an avoid reaction 0.2 seconds later means the
		// countdown runs out inside that window.
		Do("wait 11.9");
		Assert.Null(Reaction);
		Do("wait 0.2");
		Assert.StartsWith("avoid", Reaction.name);
		Do("wait 2.5");
		Assert.True(Menu.gameObject.activeSelf);
	}

	[Fact]
	public void PlayAgainStartsFromZero()
	{
		Play();
		Sneeze(hit: true);
		Sneeze(hit: false);
		Until(() => Program.menu.playButton.interactable);
		Assert.Equal("1", Score);
		Do("play");
		Assert.Equal("0", Score);
		UntilSneezing();
	}

	[Fact]
	public void HelpFadesInAndOutAndIgnoresAClickMidFade()
	{
		Program.GameScene();
		var group = Program.help.helpGroup;
		Do("help");
		Do("wait 0.3");
		Do("help");
		Assert.InRange(group.alpha, 0.1f, 0.9f);
		Do("wait 0.5");
		Assert.Equal(1f, group.alpha);
		Do("help");
		Do("wait 0.8");
		Assert.False(group.gameObject.activeSelf);
	}

	[Fact]
	public void MlgSwitchesGlassesObjectsAndSongAndBack()
	{
		Play();
		var humans = UnityEngine.Object.FindObjectsOfType<Human>();
		Assert.Equal(2, humans.Length);
		foreach (var on in new[] { true, false })
		{
			Do("mlg");
			Assert.All(humans.Select(h => h.mlgGlasses).Concat(Program.mlg.mlgObjects), o => Assert.Equal(on, o.activeSelf));
			Assert.Equal(on ? "mlgSong" : "song", Program.mlg.soundMaster.songPlayer.clip.name);
		}
	}

	[Fact]
	public void CloudsScrollLeftAndWrap()
	{
		Program.GameScene();
		for (int i = 0; i < 310; i++)
			Engine.Frame(1);
		Assert.Equal("(58, 8.7, 0)", Program.clouds.clouds1.position.ToString());
	}

	[Fact]
	public void DOTweenExamplesMoveAsTheirScriptsSay()
	{
		var cubes = Program.ExampleScene(basics: true);
		Engine.Frame(1 / 60f);
		Program.Wait(1);
		// One second in, the two basic cubes stand at x -1 and 1 and 2 up; a second later both are
		// back at y 0.
		Assert.Equal("(-1, 2, 0) (1, 2, 0)", string.Join(" ", cubes.Select(c => c.position)));
		Program.Wait(1);
		Assert.All(cubes, c => Assert.Equal(0, c.position.y, 3));
		var target = Program.ExampleScene(basics: false)[0];
		Func<string> shown = () => $"{target.position} {target.rotation.eulerAngles} {target.localScale}";
		Engine.Frame(1 / 60f);
		Program.Wait(1);
		Assert.Equal("(4, 2, 0) (0, 135, 0) (1, 1, 1)", shown());
		Program.Wait(1);
		Assert.Equal("(5, 2, 0) (0, 135, 0) (1, 0.2, 1)", shown());
		Program.Wait(6);
		Assert.Equal("(1, 0, 0) (0, 0, 0) (1, 1, 1)", shown());
	}

	[Fact]
	public void MenuCommandsTestTheSneezeAndMoveTheTilesAndFloorAndBackgroundResetOncePassed()
	{
		Program.GameScene();
		Do("menu Test Sneeze");
		Do("wait 2.5");
		Assert.Equal(1f, Thrower.countdownBar.mainGroup.alpha);
		Game.tweenTime = 0.01f;
		// With each Move tiles the floor's local x rises by 5 and the background's x falls by
		// 17.5, until the fourth move, where the background comes back to -17 instead of -70.
		foreach (var (floor, background) in new[] { (-70f, -17.5f), (-65f, -35f), (-60f, -52.5f), (-55f, -17f) })
		{
			Do("menu Move tiles");
			Do("wait 3");
			Assert.Equal(floor, Game.groundTarget.localPosition.x, 3);
			Assert.Equal(background, Game.backgroundTarget.position.x, 3);
		}
	}

	[Fact]
	public void EveryOutfitAndClipComesUpAndNoSneezeClipTwiceRunning()
	{
		Program.GameScene();
		var creator = Gameplay.currentHuman.creator;
		var sounds = PlayRandomSneeze.Instance;
		var seen = new HashSet<UnityEngine.Object>();
		for (int i = 0; i < 200; i++)
		{
			var last = sounds.source.clip;
			creator.CreateCharacter();
			sounds.PlayRandomSneezeClip();
			sounds.PlayReactionClip(i % 2 == 0);
			Assert.NotEqual(last, sounds.source.clip);
			// The set collects every head, shirt and bottom sprite and every sneeze and reaction
			// clip the 200 rounds produce, with hit and miss reactions alternating by i.
			seen.UnionWith(new UnityEngine.Object[] { creator.headTarget.sprite, creator.shirtTarget.sprite, creator.bottomTarget.sprite, sounds.source.clip, sounds.reactionSource.clip });
		}
		// Sixteen distinct sprites and clips must have come up in all.
		Assert.Equal(16, seen.Count);
	}
}
