/*
 * Runs short input scripts through the player and checks the printed lines, the requests the
 * scripts made, and the scene left behind. Player.Run and Player.NewScene both reset the one
 * static scene, input and request list, so each test starts from the same state and the tests must
 * not overlap. Play collects the player's output as lines, and Line picks out the single line of a
 * named object.
 */
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the scene, run one after another.
public class SceneTests
{
    const string Home = "OpenURL https://portal.example", About = "OpenURL https://portal.example/Pg/Index/PgF-PgFNP_NeuroPortalAbout-GP";

    static string[] Play(string lines)
    {
        StringWriter output = new StringWriter();
        Player.Run(new StringReader(lines), output);
        // WriteLine ends each line with Environment.NewLine, so splitting on it gives the lines
        // back, and removing empty entries drops the last, empty piece.
        return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// The space after the name keeps a name from matching a longer name that begins with it, and
    /// Single throws unless exactly one line matches.
    /// </summary>
    static string Line(string[] output, string name) => output.Single(line => line.StartsWith(name + " "));

    [Fact]
    public void StartBuildsTheScene()
    {
        string[] output = Play("");
        Camera camera = Camera.main;
        // Empty input sends no requests, so the camera line printed at the end comes first.
        Assert.Equal("camera (0.00, 0.00, -10.00)", output[0]);
        Assert.False(camera.orthographic);
        Assert.Equal(CameraClearFlags.SolidColor, camera.clearFlags);
        Assert.Equal(GO.ColorCloud, camera.backgroundColor);
        // The first three lines are the camera line and the lines for "Main Camera" and "Init",
        // which have no renderer. The colour is cut off because each line carries " color" after
        // the sprite size.
        Assert.Equal(new[] {
            "bg position (0.00, 0.00, 90.00) scale (69.00, 76.00, 0.00) sprite 256x256",
            "np position (0.00, 5.00, 1.00) scale (2.00, 2.00, 0.00) sprite 64x64",
            "backspace position (-3.00, 2.50, 0.00) scale (2.00, 2.00, 0.00) sprite 64x64",
            "question position (0.00, 2.50, 0.00) scale (2.00, 2.00, 0.00) sprite 64x64",
            "under position (0.00, 3.50, 1.00) scale (1.50, 1.50, 0.00) sprite 64x64",
            "ver2 position (3.00, 2.50, 0.00) scale (0.90, 0.90, 0.00) sprite 64x64",
            "ver1 position (3.10, 2.50, 0.00) scale (0.90, 0.90, 0.00) sprite 64x64",
            "ver0 position (3.20, 2.50, 0.00) scale (0.90, 0.90, 0.00) sprite 64x64" }, output.Skip(3).Select(line => line[..line.IndexOf(" color")]));
        // Only objects with a box collider can be hit by a click or a touch.
        Assert.Equal(new[] { "backspace", "question" }, GameObject.scene.Where(go => go.GetComponent<BoxCollider>() != null).Select(go => go.name));
    }

    [Fact]
    public void ButtonsOpenPagesAndShrinkForAMoment()
    {
        // The second click comes within the 0.3 s of the first and does nothing.
        string[] output = Play("mousedown 400 430\nmouseup 400 430\nmousedown 244 430\nwait 0.2");
        Assert.Equal(About, output[0]);
        Assert.StartsWith("question position (0.00, 2.50, 0.00) scale (1.82, 1.82, 0.00)", Line(output, "question"));
        Assert.StartsWith("backspace position (-3.00, 2.50, 0.00) scale (2.00, 2.00, 0.00)", Line(output, "backspace"));

        // Play starts a fresh scene, so the first test's clicks do not affect this one.
        output = Play("touch Began 244 430\ntouch Ended 244 430\nwait 0.3");
        Assert.Equal(Home, output[0]);
        Assert.StartsWith("backspace position (-3.00, 2.50, 0.00) scale (2.00, 2.00, 0.00)", Line(output, "backspace"));
    }

    [Fact]
    public void KeysOpenPagesAndQuit()
    {
        // After Quit the player reads no more lines, so the final "keydown H" gives nothing and
        // the camera line comes next. Each camera line is reduced to "camera" so the list can be
        // compared.
        Assert.Equal(new[] { About, Home, "Quit", "camera" }, Play("keydown H\nkeydown Backspace\nkeydown Escape\nkeydown H").Select(line => line.StartsWith("camera") ? "camera" : line).Take(4));
        Assert.Equal(new[] { "Quit", "camera (0.00, 0.00, -10.00)" }, Play("keydown Q\nkeydown H").Take(2));
    }

    [Fact]
    public void DragsAndArrowsPanTheCameraWithinLimits()
    {
        // Each Play starts with the camera at (0, 0, -10), so every expected position is measured
        // from there.
        Assert.Equal("camera (5.00, -1.00, -10.00)", Play("mousedown 600 100\nmousemove 300 150\nmouseup 0 150\nmousemove 0 600")[0]);
        Assert.Equal("camera (-1.00, -5.00, -10.00)", Play("touch Began 100 100\ntouch Moved 150 500\ntouch Moved 150 600")[0]);
        // "wait 0.1" runs round(0.1 / 0.02) = 5 frames, and "wait 1" runs 50 frames.
        Assert.Equal("camera (-0.12, 0.00, -10.00)", Play("keydown RightArrow\nwait 0.1\nkeyup RightArrow\nwait 1")[0]);
        Assert.Equal("camera (-0.14, -0.12, -10.00)", Play("keydown RightArrow\nkeydown UpArrow\nwait 0.1\nkeyup RightArrow UpArrow\nwait 1")[0]);

        Play("keydown DownArrow\nwait 5");
        // MathF.BitDecrement(3) is the largest float below 3, so after 250 frames the camera must
        // be close to 3 but not reach it.
        Assert.InRange(Camera.main.transform.position.y, 2.97f, MathF.BitDecrement(3));
    }

    [Fact]
    public void ErrorBarsShowAFailedStartAndTheFirstFailedFrame()
    {
        // This scene is built by hand with no camera and no Awake, unlike Player.Run.
        Player.NewScene();
        GameObject host = new GameObject("Init");
        host.AddComponent<Init>();
        host.SendMessage("Start");
        GameObject repStart = GameObject.Find("repStart");
        Assert.Equal("(0.00, 5.00, 1.00)", repStart.transform.position.ToString());
        Assert.Equal(440, repStart.GetComponent<SpriteRenderer>().sprite.rect.width);
        Assert.Equal(10, repStart.GetComponent<SpriteRenderer>().sprite.rect.height);
        Assert.Equal(GO.ColorRed, repStart.GetComponent<SpriteRenderer>().color);

        GO.OFFrepStart();
        Assert.Equal("(100.00, 10.00, 10.00)", repStart.transform.position.ToString());
        GO.ONrepStart();
        Assert.Equal("(0.00, 5.00, 1.00)", GameObject.Find("repStart").transform.position.ToString());
        // ONrepStart must reuse the object it moved away instead of making a second one.
        Assert.Single(GameObject.scene, go => go.name == "repStart");

        // With no camera, an arrow key makes the frame throw.
        Input.keysDown.Add(KeyCode.RightArrow);
        // No NextFrame runs here, so RightArrow stays in keysDown and the Update at the next call
        // sees it again.
        host.SendMessage("Update");
        GameObject repUpdate = GameObject.Find("repUpdate");
        Assert.Equal("(0.00, 4.90, 1.00)", repUpdate.transform.position.ToString());
        Assert.Equal(GO.ColorDarkViolet, repUpdate.GetComponent<SpriteRenderer>().color);
        GO.OFFrepUpdate();
        host.SendMessage("Update");
        // The second failing Update leaves the bar where OFFrepUpdate put it, so only the first
        // failed frame is shown.
        Assert.Equal("(100.00, 10.00, 10.00)", repUpdate.transform.position.ToString());
        GO.ONrepUpdate();
        Assert.Equal("(0.00, 4.90, 1.00)", repUpdate.transform.position.ToString());
        Assert.Single(GameObject.scene, go => go.name == "repUpdate");
    }

    [Fact]
    public void AclAppendsNonNullChildrenToTheSameList()
    {
        // Setting LstC or C adds the non-null entries to the list LstC already holds, and
        // assigning null leaves that list unchanged.
        ACL parent = new ACL(), first = new ACL(), second = new ACL();
        List<ACL> list = parent.LstC;
        parent.LstC = new List<ACL> { first, null };
        parent.C = second;
        parent.C = null;
        parent.LstC = null;
        Assert.Same(list, parent.LstC);
        Assert.Equal(new[] { first, second }, parent.LstC);
    }
}
