/*
 * Checks enemy streaming: starting play fills a grid of blocks around the player with bats and
 * slimes taken from pools, moving the player moves units to the new blocks, neighbor lookup maps
 * cells onto grid keys, an empty pool leaves a block's placeholder empty, and enemies move toward
 * the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Object pools and the block grid around the player.
public class StreamingTests
{
    [Fact]
    public void BlocksAroundThePlayerTakeUnitsFromThePoolsAndHandThemBack()
    {
        Play.Start();
        BatController[] bats = Object.FindObjectsOfType<BatController>();
        // Nine blocks, with ten bats and twenty slimes per block.
        Assert.Equal(9 * 10, bats.Length);
        Assert.Equal(9 * 20, Object.FindObjectsOfType<SlimeController>().Length);
        Assert.All(bats, l => Assert.Same(Play.Player.transform, l.target));
        Assert.All(bats, l => Assert.Equal("Bat", l.transform.parent.gameObject.name));

        // The player moves in four steps of 5 up to x = 20, and twenty frames per step let the
        // blocks update.
        for (int x = 5; x <= 20; x += 5)
        {
            Play.Player.transform.position = new Vector3(x, 0, 0);
            Host.Frames(20);
        }
        BatController[] moved = Object.FindObjectsOfType<BatController>();
        Assert.Equal(9 * 10, moved.Length);
        Assert.All(moved, l => Assert.InRange(l.transform.position.x, 5, 30));
        // At least one bat from the start is still present, so units are handed back and reused
        // rather than created again.
        Assert.Contains(moved, l => bats.Contains(l));
        Assert.All(moved, l => Assert.Same(Play.Player.transform, l.target));

        List<float> tiles = Object.FindObjectOfType<GroundController>().transform.GetComponentsInChildren<SpriteRenderer>().Select(l => l.transform.position.x).Distinct().OrderBy(l => l).ToList();
        Assert.Equal(new List<float> { 10, 20, 30 }, tiles);
        Assert.Contains(Object.FindObjectOfType<GroundController>().GetComponentInChildren<SpriteRenderer>().sharedMaterial.mainTexture.name, new[] { "grass", "sand" });
    }

    [Fact]
    public void NeighborsListTheCellsAroundAndWrapThemOntoGridKeys()
    {
        var grid = new GameObject("Environment").AddComponent<EnvironmentController>();
        Assert.Equal(new[] { new Vector2(-1, -1), new Vector2(0, -1), new Vector2(1, -1), new Vector2(-1, 0), new Vector2(0, 0),
            new Vector2(1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(1, 1) }, grid.GetNeighbors(Vector2.zero, 3));
        // Only the first three keys are checked; for cell (5, -6) their x and y values fall
        // outside the raw neighbor coordinates.
        Assert.Equal(new[] { new Vector2(4, -2), new Vector2(0, -2), new Vector2(1, -2) }, grid.GetNeighbors(new Vector2(5, -6), 3).Take(3));
    }

    [Fact]
    public void AnEmptyPoolGivesNullAndThePlaceholderStaysEmpty()
    {
        Play.Start();
        // Empties the bat pool so that the next request returns null.
        while (PoolFactory.GetFromPool("Bat") != null) { }
        var block = new GameObject("block");
        new GameObject("Bat").transform.SetParent(block.transform, false);
        block.SetActive(false);

        // The block still becomes active, but no bat is placed under its placeholder.
        Object.FindObjectOfType<EnvironmentController>().OnBlockVisibility(block, true);
        Assert.True(block.activeSelf);
        Assert.Equal(0, block.transform.GetChild(0).childCount);
    }

    [Fact]
    public void BatsAndSlimesChaseThePlayer()
    {
        Play.Start();
        BatController bat = Object.FindObjectOfType<BatController>();
        SlimeController slime = Object.FindObjectOfType<SlimeController>();
        Play.Place(bat, 3, 0);
        Play.Place(slime, 0, -3);
        // Two frames give the rigidbodies time to pick up a velocity, whose sign is checked on the
        // axis of each offset.
        Host.Frames(2);
        Assert.True(bat.GetComponent<Rigidbody>().velocity.x < 0);
        Assert.True(slime.GetComponent<Rigidbody>().velocity.z > 0);
    }
}
