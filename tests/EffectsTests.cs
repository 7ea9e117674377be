/*
 * Builds small scenes through Engine, advances simulated frames and asserts how effect components
 * respond. Area and GameTest.Player give a trigger box and a player capsule that overlap once the
 * player is moved in and Engine.Step runs; other tests drive components through pointer calls,
 * activation changes or timed steps. Each test starts from the engine that GameTest's constructor
 * has just reset.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Triggers that reveal things, small effects and the wall cycle config (jobs 25, 26, 29 to 33).</summary>
public class EffectsTests : GameTest
{
    /// <summary>
    /// Centred at z = 5 with size 2, the trigger spans z 4 to 6 and x, y −1 to 1; setup adds the
    /// component under test to that same object.
    /// </summary>
    private static GameObject Area(Action<GameObject> setup) => Engine.Build("Area", new Vector3(0f, 0f, 5f), go =>
    {
        Box(go, new Vector3(2f, 2f, 2f), true);
        setup(go);
    });

    [Fact]
    public void MapIconsAppearWhenThePlayerEnters()
    {
        GameObject icon = Engine.Build("Icon", Vector3.zero);
        icon.SetActive(false);
        MapIconModifier map = null;
        Area(go => map = Add<MapIconModifier>(go, "posterIcons", new[] { icon }));
        // The default capsule is 1 wide and 2 high, so at the origin it spans z −0.5 to 0.5,
        // outside the area.
        GameObject player = Player(Vector3.zero);

        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Step();
        Assert.True(icon.activeSelf);
        Assert.False(map.enabled);
    }

    [Fact]
    public void OnlyThePlayerActivatesTheObject()
    {
        GameObject door = Engine.Build("Hidden Door", Vector3.zero);
        door.SetActive(false);
        Area(go => Add<ActivateObject>(go, "objectToActivate", door));
        // The crate's default unit box has no Rigidbody yet still overlaps the trigger in this
        // engine, so the door staying hidden tests who entered, not whether contact happened.
        GameObject crate = Engine.Build("Crate", Vector3.zero, go => go.AddComponent<BoxCollider>());
        GameObject player = Player(new Vector3(10f, 0f, 0f));

        crate.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Step();
        Assert.False(door.activeSelf);

        player.transform.position = new Vector3(0f, 0f, 5f);
        Engine.Step();
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void APlatformSwingsForwardAndBackByItsTwoDistances()
    {
        GameObject platform = Engine.Build("Platform", Vector3.zero, go =>
        {
            // A 90 degree turn about y points the platform's forward along +x.
            go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            go.AddComponent<BackAndForth>();
        });

        // After π/2 seconds it is expected 5 units forward, then after a further π, 3 units back.
        Engine.Step((float)Math.PI / 2f);
        Assert.Equal(5f, platform.transform.position.x, 3);
        Engine.Step((float)Math.PI);
        Assert.Equal(-3f, platform.transform.position.x, 3);
    }

    [Fact]
    public void AMenuButtonSwapsToItsHoverFrame()
    {
        GameObject normal = Engine.Build("Frame", Vector3.zero), hover = Engine.Build("Hover Frame", Vector3.zero);
        ButtonHoverSwap button = null;
        Engine.Build("Button", Vector3.zero, go => button = Add<ButtonHoverSwap>(go, "defaultFrame", normal, "hoverFrame", hover));
        Engine.Step();
        Assert.False(hover.activeSelf);

        button.OnPointerEnter(null);
        Assert.True(hover.activeSelf);
        Assert.False(normal.activeSelf);
        button.OnPointerExit(null);
        Assert.False(hover.activeSelf);
        Assert.True(normal.activeSelf);

        button.OnPointerEnter(null);
        // Deactivating while hovered must restore the normal frame without an exit call.
        button.gameObject.SetActive(false);
        Assert.False(hover.activeSelf);
        Assert.True(normal.activeSelf);
    }

    [Fact]
    public void CreditsScrollUpAndRestartWhenShownAgain()
    {
        // Passing RectTransform makes the cast below valid; Credits is added while inactive so
        // that its activation comes with the SetActive(true).
        var credits = new GameObject("Credits", typeof(RectTransform));
        credits.SetActive(false);
        var rect = (RectTransform)credits.transform;
        rect.anchoredPosition = new Vector2(0f, -100f);
        credits.AddComponent<Credits>();
        credits.SetActive(true);

        Engine.Run(1f);
        // From −100 it should rise to about −60 in one second.
        Assert.InRange(rect.anchoredPosition.y, -61f, -59f);
        credits.SetActive(false);
        credits.SetActive(true);
        Assert.Equal(-100f, rect.anchoredPosition.y);
    }

    [Fact]
    public void EachObjectGetsItsOwnTiling()
    {
        Renderer renderer = null;
        Engine.Build("Tile", Vector3.zero, go =>
        {
            renderer = go.AddComponent<Renderer>();
            Add<IndividualTiling>(go, "tiling", new Vector2(2f, 3f), "offset", new Vector2(0.5f, 0.25f));
        });
        Engine.Step();

        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Assert.Equal(new Vector4(2f, 3f, 0.5f, 0.25f), block.GetVector("_BaseMap_ST"));
    }

    [Fact]
    public void TheWallCycleWrapsAndFindsStatesByLayer()
    {
        var config = ScriptableObject.CreateInstance<WallCycleConfig>();
        config.states = new[]
        {
            new WallCycleConfig.WallState { name = "Red", layer = 10, color = Color.red },
            new WallCycleConfig.WallState { name = "Blue", layer = 11, color = Color.green },
            new WallCycleConfig.WallState { name = "Also Red", layer = 10, color = Color.white },
        };

        Assert.Equal(1, config.GetNextIndex(0));
        Assert.Equal(0, config.GetNextIndex(2));
        // States 0 and 2 share layer 10; the first, red, wins over white, and an unknown layer
        // gives the fallback passed in.
        Assert.Equal(Color.red, config.GetColorByLayer(10, Color.clear));
        Assert.Equal(Color.clear, config.GetColorByLayer(3, Color.clear));
        Assert.True(config.HitPhasableOrMaterialWall(11));
        Assert.False(config.HitPhasableOrMaterialWall(3));
    }
}
