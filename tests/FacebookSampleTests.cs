/*
 * Runs two Facebook SDK example menus, found by name in the game's assembly. It checks what the
 * graph sample shows signed out and signed in, and how the pay dialog answers.
 */
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using Xunit;

public class FacebookSampleTests : EngineTest
{
    public override void Dispose()
    {
        // Signs out, so the next test starts signed out.
        FB.IsLoggedIn = false;
        base.Dispose();
    }

    /// <summary> The samples are internal to the game's assembly, so they are found by name. </summary>
    private static MenuBase MakeSample(string name)
    {
        MenuBase sample = null;
        Load(() => sample = (MenuBase)new GameObject(name).AddComponent(typeof(FidelityFacade).Assembly.GetType("Facebook.Unity.Example." + name)));
        return sample;
    }

    private static object ProfilePic(MenuBase sample)
    {
        // Reads the sample's private profilePic field.
        return sample.GetType().GetField("profilePic", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(sample);
    }

    [Fact]
    public void GraphRequestFailsSignedOutAndShowsThePictureSignedIn()
    {
        MenuBase graph = MakeSample("GraphRequest");
        // Signed out, two frames leave no picture and log no error.
        EngineHost.Step(2);
        Assert.Null(ProfilePic(graph));
        Assert.Empty(Debug.Errors);

        FB.IsLoggedIn = true;
        EngineHost.Step();
        Assert.IsType<Texture2D>(ProfilePic(graph));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void PayDialogAnswersUnpaid()
    {
        MenuBase pay = MakeSample("Pay");
        EngineHost.Step();
        Rect button = GUI.Drawn.First(c => c.text == "Open Product").rect;
        // GUI rects count y from the top of the screen and mouse input from the bottom, hence the
        // flip.
        Input.mousePosition = new Vector3(button.center.x, Screen.height - button.center.y, 0f);
        Input.SetMouseButton(0, true);
        EngineHost.Step();
        Assert.Equal("OG Payment response: {\"cancelled\":true}", pay.LastResponse);
    }
}
