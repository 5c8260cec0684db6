/*
 * Checks MaterialFactory's cache. Get builds one material per shader name, named "PostFX - " plus
 * the name's last part and flagged DontSave, and returns that same instance again. It throws
 * ArgumentException until a Shader of that name has been constructed. Dispose destroys the cached
 * materials, so a later Get builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class MaterialFactoryTests
{
    [Fact]
    public void GetCachesOneMaterialPerShaderNameAndNothingForAMissingShader()
    {
        var factory = new MaterialFactory();
        new Shader("Hidden/Post FX/Bloom");
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);

        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Grain"));
        new Shader("Hidden/Post FX/Grain");
        Assert.Equal("PostFX - Grain", factory.Get("Hidden/Post FX/Grain").name);
    }

    [Fact]
    public void DisposeDestroysTheMaterialsAndClearsTheCache()
    {
        var factory = new MaterialFactory();
        new Shader("Hidden/Post FX/Fog");
        Material fog = factory.Get("Hidden/Post FX/Fog");
        factory.Dispose();
        // As in Unity, Destroy takes effect at the frame's end, so a step runs before the
        // destroyed material compares equal to null.
        Engine.Step();
        Assert.True(fog == null);
        Assert.NotSame(fog, factory.Get("Hidden/Post FX/Fog"));
    }
}
