/*
 * These tests cover phasing by holding the right mouse button, the directional walls a phasing
 * player can pass through from one side only, and the channel filter that tints a global shader
 * colour. PhasingPlayer() gives the player a Phaser linked to a renderer feature that starts
 * inactive, so the tests can see phasing turn it on. Each wall is a trigger box with a child that
 * holds the solid collider the wall enables and disables. The Phase() helper holds or releases the
 * button and runs a short time so walls and filters can react.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Xunit;

/// <summary>Phasing, directional walls and the colour channel filter (jobs 16 to 18).</summary>
public class PhasingTests : GameTest
{
    /// <summary>
    /// Reassigned by every PhasingPlayer() call.
    /// </summary>
    private ScriptableRendererFeature effect;

    private GameObject PhasingPlayer(Vector3 position) => Player(position, go =>
    {
        effect = ScriptableObject.CreateInstance<ScriptableRendererFeature>();
        effect.SetActive(false);
        Add<Phaser>(go, "phasingFeature", effect);
    });

    [Fact]
    public void HoldingTheRightMouseButtonPhases()
    {
        int player = LayerMask.NameToLayer("Player"), phasable = LayerMask.NameToLayer("Phasable");
        Phaser phaser = PhasingPlayer(Vector3.zero).GetComponent<Phaser>();
        PlayerController body = null;
        Engine.Build("Rigidbody Player", new Vector3(5f, 0f, 0f), go =>
        {
            go.AddComponent<Rigidbody>();
            // A second player, built on a rigidbody with its own feature, shows that it also
            // reports phasing while the button is held.
            body = Add<PlayerController>(go, "phasingFeature", ScriptableObject.CreateInstance<ScriptableRendererFeature>());
        });

        Input.SetKey(KeyCode.Mouse1, true);
        Engine.Run(0.5f);
        Assert.True(phaser.IsPhasing);
        Assert.True(body.isPhasing);
        Assert.True(effect.isActive);
        // Phasing also makes physics ignore collisions between the Player and Phasable layers, and
        // releasing the button restores them.
        Assert.True(Physics.GetIgnoreLayerCollision(player, phasable));

        Input.SetKey(KeyCode.Mouse1, false);
        Engine.Step();
        Assert.False(phaser.IsPhasing);
        Assert.False(body.isPhasing);
        Assert.False(effect.isActive);
        Assert.False(Physics.GetIgnoreLayerCollision(player, phasable));
    }

    private BoxCollider solid;

    /// <summary>
    /// The trigger spans 4×2×4 around a thinner 4×0.5×4 child collider, and the wall switches that
    /// solid collider off while it is ghosted.
    /// </summary>
    private DirectionalWallScript Wall(DirectionalWallScript.PhaseDirection side)
    {
        DirectionalWallScript wall = null;
        Engine.Build("Wall", Vector3.zero, go =>
        {
            Box(go, new Vector3(4f, 2f, 4f), true);
            GameObject mesh = Engine.Build("Mesh", Vector3.zero);
            mesh.transform.SetParent(go.transform);
            solid = Box(mesh, new Vector3(4f, 0.5f, 4f));
            wall = Add<DirectionalWallScript>(go, "allowedSide", side, "wallLayer", 10, "solidMeshCollider", solid);
        });
        return wall;
    }

    private static void Phase(bool held)
    {
        Input.SetKey(KeyCode.Mouse1, held);
        Engine.Run(0.1f);
    }

    [Fact]
    public void AWallLetsAPhasingPlayerThroughFromItsAllowedSide()
    {
        // With Above as the allowed side, phasing from above ghosts the wall and disables its
        // solid collider; moving the player up to y = 3.5 ends this and restores the collider.
        DirectionalWallScript wall = Wall(DirectionalWallScript.PhaseDirection.Above);
        GameObject player = PhasingPlayer(new Vector3(0f, 1.5f, 0f));
        Engine.Run(0.1f);
        Assert.False(wall.IsGhosted);

        Phase(true);
        Assert.True(wall.IsGhosted);
        Assert.False(solid.enabled);

        player.transform.position = new Vector3(0f, 3.5f, 0f);
        Engine.Run(0.1f);
        Assert.False(wall.IsGhosted);
        Assert.True(solid.enabled);
    }

    [Fact]
    public void AWallRefusesTheOtherSideButNotSideOn()
    {
        DirectionalWallScript wall = Wall(DirectionalWallScript.PhaseDirection.Above);
        // A phasing player below an Above wall is refused, but at x = 2.2, beside the wall, it
        // still ghosts.
        GameObject player = PhasingPlayer(new Vector3(0f, -1.5f, 0f));
        Phase(true);
        Engine.Run(0.1f);
        Assert.False(wall.IsGhosted);

        player.transform.position = new Vector3(2.2f, 0f, 0f);
        Engine.Run(0.1f);
        Assert.True(wall.IsGhosted);
    }

    [Fact]
    public void AColouredWallPushesThePlayerOutOncePhasingStops()
    {
        DirectionalWallScript wall = Wall(DirectionalWallScript.PhaseDirection.Above);
        GameObject player = PhasingPlayer(new Vector3(0f, 1.5f, 0f));
        Phase(true);
        Assert.True(wall.IsGhosted);

        // Releasing the button while inside the wall moves the player out; within a second they
        // are below y = -2 and the wall is solid again.
        Phase(false);
        Engine.Run(1f);
        Assert.True(player.transform.position.y < -2f);
        Assert.False(wall.IsGhosted);
        Assert.True(solid.enabled);
    }

    [Fact]
    public void TheFilterTintsTheMaskWhileAPhasingPlayerIsInside()
    {
        // _ChannelMask is a global shader colour that stays white until a phasing player is inside
        // the filter, which then sets it to maskColor.
        int mask = Shader.PropertyToID("_ChannelMask");
        Engine.Build("Filter", Vector3.zero, go =>
        {
            Box(go, new Vector3(4f, 4f, 4f), true);
            Add<ColorChannelFilter>(go, "maskColor", Color.red);
        });
        GameObject player = PhasingPlayer(Vector3.zero);
        Engine.Run(0.1f);
        Assert.Equal(Color.white, Shader.GetGlobalColor(mask));

        Phase(true);
        Assert.Equal(Color.red, Shader.GetGlobalColor(mask));

        // Leaving the filter volume resets the mask to white on the next step.
        player.transform.position = new Vector3(10f, 0f, 0f);
        Engine.Step();
        Assert.Equal(Color.white, Shader.GetGlobalColor(mask));
    }
}
