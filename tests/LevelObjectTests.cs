using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelObjectTests
{
    public LevelObjectTests()
    {
        Engine.Reset();
        GlobalVars.isSound = 0;
        GlobalVars.playerName = null;
    }

    [Fact]
    public void TextureScrollsDownAndFollowsTheSoundSwitch()
    {
        var water = new GameObject("Water");
        water.AddComponent<Renderer>().material = new Material();
        water.AddComponent<AudioSource>();
        water.AddComponent<TextureAnim>().iSpeed = 0.6f;

        Engine.Run(1);
        Assert.Equal(-0.6f, water.renderer.material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(1, water.audio.volume);

        GlobalVars.isSound = 1;
        Engine.Step();
        Assert.Equal(0, water.audio.volume);
        GlobalVars.isSound = 0;
        Engine.Step();
        Assert.Equal(1, water.audio.volume);
    }

    [Theory]
    [InlineData("Sili", "plecaSili")]
    [InlineData("Bili", "plecaBili")]
    [InlineData(null, "plecaBili")]
    public void BackpackShowsTheHerosTexture(string hero, string texture)
    {
        GlobalVars.playerName = hero;
        var pleca = new GameObject("Pleca");
        pleca.AddComponent<GUITexture>();
        var script = pleca.AddComponent<PlecaDerecha>();
        script.plecaSili = new Texture { name = "plecaSili" };
        script.plecaBili = new Texture { name = "plecaBili" };

        Engine.Step();
        Assert.Equal(texture, pleca.guiTexture.texture.name);
    }
}
