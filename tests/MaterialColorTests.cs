/*
 * Checks that a MaterialColorModifier colours a material from a slider's hue while keeping the
 * saturation and brightness of its default colour, and that a MaterialColorManager fades its three
 * HueFader layers in together and leaves only the pressed modifier's layer visible. The scene is
 * built inside Load. Time is then stepped before each alpha is read, because the fades run over
 * several frames.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MaterialColorTests : EngineTest
{
    /// <summary>
    /// Compares red, green and blue to three decimal places and ignores alpha, so small float
    /// differences from the colour conversions still pass.
    /// </summary>
    private static void AssertColor(Color expected, Color actual)
    {
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
    }

    [Fact]
    public void ASliderColoursAMaterialByHueAndThePressedPanelShowsAlone()
    {
        var material = new Material((Shader)null) { color = Color.red };
        var defaultColor = new Color(1f, 0.5f, 0.5f);
        Slider slider = null;
        MaterialColorModifier player = null;
        var layers = new CanvasGroup[3];
        Load(() =>
        {
            slider = new GameObject("Slider").AddComponent<Slider>();
            player = Make<MaterialColorModifier>("Player", ("_material", material), ("_defaultColor", defaultColor), ("slider", slider));
            // Six interleaved pairs, a ColorLayer fader at index 2*i and a ColorModifier at 2*i+1,
            // for each of player, zombie and helper; only the player slot gets a modifier, the
            // other two stay null.
            var fields = new (string, object)[6];
            string[] names = { "_player", "_zombie", "_helper" };
            for (int i = 0; i < 3; i++)
            {
                layers[i] = new GameObject(names[i] + "Layer").AddComponent<CanvasGroup>();
                fields[2 * i] = (names[i] + "ColorLayer", Make<HueFader>(names[i], ("_canvasGroup", layers[i])));
                fields[2 * i + 1] = (names[i] + "ColorModifier", i == 0 ? player : null);
            }
            Make<MaterialColorManager>("Manager", fields);
        });
        EngineHost.StepSeconds(0.5f);
        // The layers start hidden; the slider starts at the material's hue.
        Assert.All(layers, l => Assert.Equal(0f, l.alpha));
        Assert.Equal(0f, slider.value);

        // The slider sets the hue; saturation and brightness are the default colour's.
        slider.value = 0.5f;
        // Worked example: the default (1, 0.5, 0.5) has saturation 0.5 and value 1, and hue 0.5 is
        // cyan, so HSV(0.5, 0.5, 1) gives (0.5, 1, 1).
        AssertColor(new Color(0.5f, 1f, 1f), material.color);
        // Restores the default colour and moves the slider back to 0, the hue of the red-based
        // default.
        player.SetDefaultHUE();
        AssertColor(defaultColor, material.color);
        Assert.Equal(0f, slider.value);

        MaterialColorManager._pInstance.ShowAllColorChangeLayers();
        EngineHost.StepSeconds(0.5f);
        Assert.All(layers, l => Assert.Equal(1f, l.alpha));
        // Null event data is enough here: the press leaves only this modifier's layer at alpha 1,
        // and keeps it interactable.
        player.OnPointerDown(null);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(new[] { 1f, 0f, 0f }, new[] { layers[0].alpha, layers[1].alpha, layers[2].alpha });
        Assert.True(layers[0].interactable);

        // A disabled modifier no longer follows its slider.
        player.enabled = false;
        // With the component disabled, moving the slider to 0.25 leaves the colour at its default.
        slider.value = 0.25f;
        AssertColor(defaultColor, material.color);
    }
}
