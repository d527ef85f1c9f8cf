/*
 * Drives the game through text commands passed to Program.Run in order (press, release, touch,
 * lift, wait, click, key) and checks the scene afterward: rope, death wall, texts, obstacles,
 * rooms and the save file. Each test starts from the fresh scene and temporary save folder that
 * GameTest builds. Helpers reach into the scene. Put teleports the player and clears its velocity,
 * so the next frames start from a known spot. DieAt ends a run at a chosen x.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
    private static GameObject Wall => Scene.DeathWall;
    private static Rigidbody2D Body => Scene.player.GetComponent<Rigidbody2D>();
    private static DistanceJoint2D Rope => Scene.player.GetComponent<DistanceJoint2D>();
    private static GenerateMap Map => Scene.manager.GetComponent<GenerateMap>();
    private static List<Obstacle> Obstacles => Get<List<Obstacle>>(Map, "obstacles");

    /// <summary>
    /// Index into the live obstacle list, so a block past its Count throws.
    /// </summary>
    private static Transform Collider(int block) => Get<GameObject>(Obstacles[block], "colliderObject").transform;

    private static void Put(float x, float y)
    {
        Player.position = new Vector3(x, y, 0);
        // Without this the body keeps its old momentum and drifts away from the spot just set.
        Body.velocity = Vector2.zero;
    }

    /// <summary>
    /// Swings once, lets the score catch up at x, then falls below y -16.
    /// </summary>
    private static void DieAt(float x)
    {
        Play("press", "release");
        Put(x, -5);
        Play("wait 20");
        Put(x, -17);
        Play("wait 2");
    }

    [Fact]
    public void StartShowsTheSaveAndThePlayerWaits()
    {
        Scene.manager.GetComponent<SaveSystem>().SaveProgress(9, 40);
        // Starts again so the scene reads the save written above; SaveProgress takes score then
        // length, so 9 shows as the highscore and 40 as the total length.
        Program.Start();
        Play("wait 60");
        Assert.Equal("Highscore: 9", Scene.maxScore.text);
        Assert.Equal("Total Length: 40", Scene.totalLength.text);
        Assert.True(Scene.mainMenu.activeSelf);
        Assert.Equal(new Vector3(0, -5, 0), Player.position);
    }

    [Fact]
    public void SwingAnchorsOnTheCeilingAheadUntilLetGo()
    {
        // A touch at (6, -10) leaves the menu up with no rope; only the touch at (500, 300) below
        // starts the run.
        Play("touch 6 -10", "lift");
        Assert.True(Scene.mainMenu.activeSelf && !Rope.enabled);
        Play("touch 500 300");
        Assert.False(Scene.mainMenu.activeSelf);
        Assert.True(Scene.scoreText.enabled);
        Assert.True(Scene.camera.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(Rope.enabled);
        Assert.Equal((2.5f, 0f), (Rope.connectedAnchor.x, Rope.connectedAnchor.y));
        Play("lift");
        Assert.False(Rope.enabled);

        Play("press", "wait 30");
        Assert.True(Rope.enabled && Rope.connectedAnchor.x > Player.position.x && Player.position.x > 0);
        Play("release");
        Assert.False(Rope.enabled);
        // At y 2 a press attaches no rope.
        Put(Player.position.x, 2);
        Play("press");
        Assert.False(Rope.enabled);

        // With the wall five units ahead, one frame is enough for game over, and the press after
        // it attaches no rope.
        Wall.transform.position = Player.position + new Vector3(5, 0, 0);
        Play("wait 1", "press");
        Assert.True(Scene.gameOver.activeSelf);
        Assert.False(Rope.enabled);
    }

    [Fact]
    public void TheWallChasesAndDeathEndsTheRunOnce()
    {
        Play("wait 30");
        Assert.Equal(-50f, Wall.transform.position.x);
        Play("press", "wait 30");
        float x = Wall.transform.position.x;
        Play("wait 6");
        // Far from the player the wall gains 1.25 in six frames (about 0.208 a frame); placed four
        // behind, it gains only 0.5 (about 0.083).
        Assert.Equal(1.25f, Wall.transform.position.x - x, 3);
        Wall.transform.position = Player.position - new Vector3(4, 0, 0);
        x = Wall.transform.position.x;
        Play("wait 6");
        Assert.Equal(0.5f, Wall.transform.position.x - x, 3);

        DieAt(35);
        Assert.True(Scene.gameOver.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        // Dying at x 35 scores (int)(35 / 10) = 3, which beats the empty save.
        Assert.Equal("New Highscore: \n3", Scene.finalScore.text);
        Play("wait 30");
        // The save is read after a further 30 frames.
        Assert.Equal((3, 3), Saved());

        Play("click restart", "press", "release");
        Wall.transform.position = Player.position + new Vector3(2, 0, 0);
        Play("wait 1");
        // After the restart the run scores 0, below the saved best of 3, and the text reads Score
        // rather than New Highscore.
        Assert.Equal("Score: \n0", Scene.finalScore.text);
    }

    [Fact]
    public void ACleanPassAddsTwoAndTouchingAWallCancelsIt()
    {
        Play("press", "release");
        Put(44, -5);
        Play("wait 20");
        // At x 44 the distance gives (int)(44 / 10) = 4, and the clean pass of the first block
        // adds 2, giving 6.
        Assert.Equal("6", Scene.scoreText.text);

        Put(55, -5);
        Play("wait 2");
        float obstacleX = Obstacles[1].transform.position.x;
        // Just above the top of collider 1, 0.4 over its centre plus half its height; the expected
        // score below keeps only the first pass's 2. With the obstacle at 91, that is 2 +
        // (int)(94.5 / 10) = 11.
        Put(obstacleX, Collider(1).position.y + Collider(1).localScale.y / 2 + 0.4f);
        Play("wait 2");
        Put(obstacleX + 3.5f, -5);
        Play("wait 20");
        Assert.Equal((2 + (int)((obstacleX + 3.5f) / 10)).ToString(), Scene.scoreText.text);
    }

    [Fact]
    public void TheAdGivesOneExtraLifeAndTheLengthCountsOnce()
    {
        Assert.False(Scene.adButton.interactable);
        Play("press", "release");
        Put(Obstacles[1].transform.position.x, Collider(1).position.y + Collider(1).localScale.y / 2 + 0.4f);
        Play("wait 20");
        Wall.transform.position = Player.position + new Vector3(2, 0, 0);
        Play("wait 2");
        Assert.True(Scene.adButton.interactable);
        float wall = Wall.transform.position.x;
        Obstacle old = Obstacles[0];
        // The ad puts the player back at y -5, pushes the wall back 50 and hides game over. The
        // old first obstacle compares equal to null because destroyed engine objects do, and three
        // obstacles remain.
        Play("click ad");
        Assert.Equal(-5f, Player.position.y);
        Assert.Equal(wall - 50, Wall.transform.position.x);
        Assert.False(Scene.gameOver.activeSelf);
        Assert.True(old == null && Obstacles.Count == 3);
        Play("wait 3", "press");
        Assert.True(Rope.enabled);

        DieAt(65);
        // After the second death the ad stays off, and the save holds 6 = (int)(65 / 10) once, not
        // added twice.
        Assert.False(Scene.adButton.interactable);
        Assert.Equal((6, 6), Saved());
    }

    [Fact]
    public void RestartBuildsANewSceneAndKResetsTheSave()
    {
        GameManager first = GameManager.Instance;
        Scene.manager.GetComponent<SaveSystem>().SaveProgress(9, 40);
        Play("click restart");
        // The old manager now compares equal to null, while Instance holds a new one.
        Assert.True(first == null && GameManager.Instance != null);
        Assert.Equal("Highscore: 9", Scene.maxScore.text);
        Play("key K");
        Assert.Equal((0, 0), Saved());
        Assert.Equal("Highscore: 0", Scene.maxScore.text);
    }

    [Fact]
    public void ObstaclesSpawnAheadAndRoomsFollowThePlayer()
    {
        Play("wait 4");
        // Four frames in, all three obstacles sit at x 40 and the first two colliders' heights sum
        // to 10.
        Assert.All(Obstacles, o => Assert.Equal(40f, o.transform.position.x));
        Assert.Equal(3, Obstacles.Count);
        Assert.Equal(10f, Collider(0).localScale.y + Collider(1).localScale.y);
        Assert.True(Collider(2).position.y < -14);

        Put(51, -5);
        Play("wait 2");
        // At player x 51 the obstacles move to 91, 40 ahead as at the start; the rooms sit 30
        // apart.
        Assert.All(Obstacles, o => Assert.Equal(91f, o.transform.position.x));
        var rooms = Get<List<GameObject>>(Map, "rooms");
        Assert.Equal(new[] { 30f, 60f, 90f, 120f }, rooms.Select(r => r.transform.position.x));
    }

    [Fact]
    public void AFloorBlockDropsTheRopeAndPushesAStillPlayerRight()
    {
        Play("press", "wait 5");
        // Puts the top of collider 1 0.4 below the player.
        Collider(1).position = Player.position - new Vector3(0, Collider(1).localScale.y / 2 + 0.4f, 0);
        Play("wait 2");
        Assert.False(Rope.enabled);
        Play("release", "press");
        Assert.False(Rope.enabled);
        Play("wait 30");
        Assert.True(Body.velocity.x > 3.5f);
    }

    [Fact]
    public void BackgroundParticlesDriftAgainstThePlayer()
    {
        Play("press", "wait 30");
        var particles = new ParticleSystem.Particle[1];
        Scene.background.GetComponent<ParticleSystem>().GetParticles(particles);
        Assert.NotEqual(0f, Body.velocity.x);
        // GetParticles copies the first live particle. A zero velocity would make this equality
        // pass trivially, hence the check above.
        Assert.Equal(new Vector3(Body.velocity.x * -0.75f, 0, 0), particles[0].velocity);
    }

    [Fact]
    public void TheLeaderboardGetsTheBestScoreAndQuitEndsTheRun()
    {
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        // Captures the leaderboard report; stdout is restored before the asserts.
        Console.SetOut(output);
        Scene.manager.GetComponent<SaveSystem>().SaveProgress(5000, 1);
        Play("click leaderboard", "click quit");
        Console.SetOut(stdout);
        Assert.Contains("YOUR_LEADERBOARD_ID: 5000", output.ToString());
        Assert.True(Program.Ended);
    }
}
