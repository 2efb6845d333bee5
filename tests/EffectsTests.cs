/*
 * Tests for visual and audio effect components on hand-made objects: texture scrolling and frame
 * stepping, alpha and tint animators, a pulsing rotating sprite, weighted random sounds with
 * distance-based volume, skinned mesh bounds, and a sprite manager that packs sprites into one
 * mesh. Each test configures components, advances frames, and reads back materials, colours, audio
 * state or mesh arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EffectsTests : GameTest
{
    private static Material Textured(GameObject go)
    {
        var material = new Material();
        go.AddComponent<MeshRenderer>().material = material;
        return material;
    }

    [Fact]
    public void Textures_scroll_and_step_through_frames()
    {
        var scrolling = GameScenes.Make("Water");
        var water = Textured(scrolling);
        water.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        scrolling.AddComponent<AnimatedTexture>().PerSecondOffset = new Vector2(0.4f, -0.3f);
        var framed = GameScenes.Make("Fire");
        var fire = Textured(framed);
        var frames = framed.AddComponent<SpriteTexture>();
        frames.ColCount = 2;
        frames.RowCount = 2;

        Run(2);
        // Over 2 s, x goes 0.5 + 0.8 = 1.3 and is expected as 0.3, while y goes 0 - 0.6 = -0.6 and
        // is expected unchanged, which fits a remainder that keeps the sign.
        Assert.Equal(0.3f, water.GetTextureOffset("_MainTex").x, 2);
        Assert.Equal(-0.6f, water.GetTextureOffset("_MainTex").y, 2);
        // A 2 by 2 grid halves the texture scale in each direction, so one frame fills the mesh.
        Assert.Equal(new Vector2(0.5f, 0.5f), fire.GetTextureScale("_MainTex"));
        Run(0.15f);
        Assert.Equal(new Vector2(0.5f, 0.5f), fire.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void Alpha_animators_pulses_and_tints_change_colours()
    {
        var sprite = GameScenes.Make("Sprite");
        sprite.AddComponent<tk2dSprite>();
        var spriteAlpha = sprite.AddComponent<AnimatedSpriteAlpha>();
        var text = GameScenes.Make("Text");
        text.AddComponent<tk2dTextMesh>();
        var textAlpha = text.AddComponent<AnimatedTextAlpha>();
        var tinted = GameScenes.Make("Tinted").AddComponent<tk2dSprite>();
        tinted.gameObject.AddComponent<TempBackgroundEffect>();
        var rays = GameScenes.Make("Rays").AddComponent<tk2dSprite>();
        var part = rays.gameObject.AddComponent<FinishPointPartController>();
        part.RotationPerSecond = Mathf.PI;
        part.PulsPeriod = 1;
        part.MininumAlpha = 0.5f;

        spriteAlpha.Alpha = 0.4f;
        textAlpha.Alpha = 0.2f;
        Run(0.5f);
        Assert.Equal(0.4f, sprite.GetComponent<tk2dSprite>().color.a);
        Assert.Equal(0.2f, text.GetComponent<tk2dTextMesh>().color.a);
        Assert.Equal(Color.red, tinted.color);
        // π per second for 0.5 s is π/2, the expected 90 degrees, so RotationPerSecond reads as
        // radians.
        Assert.Equal(90, rays.transform.eulerAngles.z, 0);
        // With a period of 1 the alpha sits at the 0.5 minimum after half a period and is back at
        // 1 after a whole one.
        Assert.Equal(0.5f, rays.color.a, 1);
        Run(0.5f);
        Assert.Equal(1, rays.color.a, 1);
    }

    [Fact]
    public void Weighted_random_sounds_play_after_a_delay_and_volume_falls_with_distance()
    {
        GameScenes.Make("Listener").AddComponent<AudioListener>();
        var birds = GameScenes.Make("Birds", null, 25, 0);
        // The object stays inactive while the sounds and periods are set, so they are already in
        // place when it activates.
        birds.SetActive(false);
        var sounds = birds.AddComponent<SoundsController>();
        sounds.Sounds = new List<SoundInfo>
        {
            new SoundInfo { Clip = new AudioClip("never", 1), Weight = 0 },
            new SoundInfo { Clip = new AudioClip("tweet", 0.5f), Weight = 3 }
        };
        sounds.MinPlayPeriod = 1;
        sounds.MaxPlayPeriod = 2;
        birds.AddComponent<AudioSource2dVolumeController>();
        birds.SetActive(true);
        var audio = birds.GetComponent<AudioSource>();

        Run(0.1f);
        // The weight 0 clip is never chosen, and with MinPlayPeriod 1 nothing has played yet at
        // 0.1 s.
        Assert.Equal("tweet", audio.clip.name);
        Assert.False(audio.isPlaying);
        Assert.Equal(0.25f, audio.volume, 3);
        var played = false;
        for (var i = 0; i < 300; i++)
        {
            EngineHost.Frame(Dt);
            played |= audio.isPlaying;
        }
        Assert.True(played);

        birds.transform.position = new Vector3(60, 0);
        Run(0.1f);
        Assert.Equal(0, audio.volume);
        // Full volume at 30 units along z shows that only the x and y distance counts; at 25 units
        // the volume is 0.25 and at 60 it is 0.
        birds.transform.position = new Vector3(0, 0, 30);
        Run(0.1f);
        Assert.Equal(1, audio.volume);
    }

    [Fact]
    public void Skinned_mesh_bounds_are_provided()
    {
        var provider = GameScenes.Make("Fox").AddComponent<TransformProvider>();
        Assert.Equal(Vector3.zero, provider.CurrentCenter());
        var skin = provider.GetComponent<SkinnedMeshRenderer>();
        skin.bounds = new Bounds(new Vector3(1, 2), Vector3.one);
        skin.localBounds = new Bounds(Vector3.zero, new Vector3(3, 4, 5));
        Run(0.1f);
        Assert.True(skin.updateWhenOffscreen);
        Assert.Equal(new Vector3(1, 2), provider.CurrentCenter());
        Assert.Equal(new Vector3(3, 4, 5), provider.CurrentSize());
    }

    [Fact]
    public void Sprites_share_one_mesh_and_animate_their_UVs()
    {
        Scene(() =>
        {
            var manager = GameScenes.Make("Sprites").AddComponent<LinkedSpriteManager>();
            manager.material = new Material { mainTexture = new Texture2D(1024, 256) };
            GameScenes.Make("Coin", null, 10, 0).AddComponent<TempSpriteController>();
            GameScenes.Make("Gem", null, -10, 0).AddComponent<TempSpriteController>();
        });
        var mesh = Object.FindObjectOfType<SpriteManager>().SharedMesh;
        EngineHost.Frame(Dt);
        // Two sprites make two quads: 8 vertices and 12 triangle indices, 2 triangles of 3 indices
        // each.
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Equal(12, mesh.triangles.Length);
        // The coin at x 10 has its first vertex 2.5 left and up of its centre, and that vertex
        // follows it to 17.5 when the coin moves to 20.
        Assert.Equal(new Vector3(7.5f, 2.5f), mesh.vertices[0]);
        Assert.Equal(new Vector2(0, 1), mesh.uv[0]);

        Find("Coin").transform.position = new Vector3(20, 0);
        Run(0.3f);
        Assert.Equal(new Vector3(17.5f, 2.5f), mesh.vertices[0]);
        // The UVs step along the texture and then return to the start; uv[4] is the first vertex
        // of the second sprite.
        Assert.Equal(new Vector2(0.25f, 1), mesh.uv[0]);
        Run(0.75f);
        Assert.Equal(new Vector2(0, 1), mesh.uv[0]);
        Assert.Equal(new Vector2(0, 1), mesh.uv[4]);
    }
}
