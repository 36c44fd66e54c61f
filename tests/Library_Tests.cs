/*
 * Builds single components or small object trees with Host.Build and checks their behaviour frame
 * by frame with Host.Step or Host.Run. Each test starts from Game.Fresh in the constructor, so
 * objects, session and cached users from another test do not carry over. The Near helpers compare
 * colours and rectangles with a small tolerance wherever eased or lerped values are not exact.
 * Other Facts call THelper and the TClient picture cache directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Components and calls that no scene reaches, built as a caller would hand them the objects.</summary>
public class Library_Tests
{
    public Library_Tests() { Game.Fresh(); }

    /// <summary>
    /// Sums the absolute differences of red, green and blue, ignoring alpha; the total must stay
    /// under 1e-4.
    /// </summary>
    static void Near(Color expected, Color actual)
    {
        Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b) < 1e-4f, expected + " but " + actual);
    }

    /// <summary>
    /// Uses the same tolerance idea for rectangles, summing the four position and size differences
    /// against 1e-3.
    /// </summary>
    static void Near(Rect expected, Rect actual)
    {
        Assert.True(Math.Abs(expected.x - actual.x) + Math.Abs(expected.y - actual.y) + Math.Abs(expected.width - actual.width) + Math.Abs(expected.height - actual.height) < 1e-3f, expected + " but " + actual);
    }

    /// <summary>
    /// Child lines for twelve Image spokes named Loading_Image0 to Loading_Image11, indented one
    /// level so they sit under the object they are appended to.
    /// </summary>
    static string Spokes()
    {
        return string.Concat(Enumerable.Range(0, 12).Select(i => "\n  Loading_Image" + i + ": RectTransform Image"));
    }

    [Fact]
    public void Flash_Text_Fades_In_Holds_And_Fades_Out_In_Its_Colour()
    {
        Color orange = THelper.HexToColor("FF8000");
        TFlash_Text flash = Host.Build("Flash: RectTransform Text(color=#FF8000) TFlash_Text(Flash_Time=2)").GetComponent<TFlash_Text>();
        Text text = flash.GetComponent<Text>();
        // With Flash_Time 2, the assertion expects the colour 0.1 s in to be 20% of the way from
        // black to orange.
        Host.Step(0.1f);
        Near(Color.Lerp(Color.black, orange, 0.2f), text.color);
        Host.Step(0.9f);
        Assert.Equal(orange, text.color);
        // At 1.9 s, which is 0.1 s before the 2 s Flash_Time ends, the fade out is back at the
        // same 20% mix, mirroring the fade in.
        Host.Step(0.9f);
        Near(Color.Lerp(Color.black, orange, 0.2f), text.color);

        // Setting color after the start changes what the next cycle shows: red, not the orange the
        // Text was built with.
        flash.color = Color.red;
        Host.Step(1.1f);
        Assert.Equal(Color.red, text.color);
    }

    [Fact]
    public void Snap_Scroll_Rect_Settles_On_Stops_With_Its_Ease()
    {
        // Builds a horizontal scroll with five items. The asserts below expect stops at normalized
        // positions 0, 0.25, 0.5, 0.75 and 1, a quarter apart.
        GameObject go = Host.Build("Snap: RectTransform ScrollRect(content=@Content) SnapScrollRect(time=0.5)\n  Content: RectTransform"
            + string.Concat(Enumerable.Range(0, 5).Select(i => "\n    Item" + i + ": RectTransform")));
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        SnapScrollRect snap = go.GetComponent<SnapScrollRect>();
        List<int> centered = new List<int>();
        snap.OnItemCentered += i => centered.Add(i);
        // ScrollRect's own inertia is expected off once SnapScrollRect is on the object, so after
        // a release only the snap moves the content.
        Assert.False(scroll.inertia);
        Assert.Equal(5, snap.Max_Index);

        // A drag forward to 0.3 settles on the next stop, 0.5, easing out.
        snap.OnBeginDrag(new PointerEventData());
        scroll.horizontalNormalizedPosition = 0.3f;
        snap.OnEndDrag(new PointerEventData());
        // At release the callback reports 1, the stop nearest 0.3; the snap still heads forward to
        // index 2 at 0.5, which it reports when it settles.
        Assert.Equal(1, centered.Last());
        Host.Step(0.25f);
        // Half of the 0.5 s time in, a linear move from 0.3 would be at 0.4; an ease-out has
        // covered more, so the assertion wants 0.45 or more.
        Assert.InRange(scroll.horizontalNormalizedPosition, 0.45f, 0.5f);
        Host.Step(0.3f);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 4);
        // After 0.55 s in all, the snap has finished exactly on 0.5 to four decimal places.
        Assert.Equal((2, 2), (centered.Last(), snap.Index));

        // Next and previous move one stop each: from 0.5 to 0.75, then back to 0.5.
        snap.ScrollTo_Next();
        Host.Step(0.6f);
        Assert.Equal(0.75f, scroll.horizontalNormalizedPosition, 4);
        Assert.Equal(3, centered.Last());
        snap.ScrollTo_Prv();
        Host.Step(0.6f);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 4);
        // After a press on next, a short drag back settles on the stop before.
        snap.ScrollTo_Next();
        Host.Step(0.6f);
        snap.OnBeginDrag(new PointerEventData());
        // From the stop at 0.75, a drag back to 0.7 is less than one step and is nearer 0.75, yet
        // it settles on 0.5, so the drag's direction decides the stop.
        scroll.horizontalNormalizedPosition = 0.7f;
        snap.OnEndDrag(new PointerEventData());
        Host.Step(0.6f);
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 4);

        // A new drag stops a running snap; a drag back settles on the stop before.
        snap.ScrollTo_Next();
        // A 0.01 s step starts the snap toward 0.75; the drag that begins next must freeze it, so
        // the position stays put while 0.6 s pass.
        Host.Step(0.01f);
        snap.OnBeginDrag(new PointerEventData());
        float held = scroll.horizontalNormalizedPosition;
        Host.Step(0.6f);
        Assert.Equal(held, scroll.horizontalNormalizedPosition);
        // 0.45 lies below the held position, which makes this a backward drag, so the release
        // settles on the stop before it, 0.25, and reports index 1.
        scroll.horizontalNormalizedPosition = 0.45f;
        snap.OnEndDrag(new PointerEventData());
        Host.Step(0.6f);
        Assert.Equal(0.25f, scroll.horizontalNormalizedPosition, 4);
        Assert.Equal(1, centered.Last());

        // Setting Index moves at once, with no frame stepped: index 4, the last of five stops, is
        // position 1.
        snap.Index = 4;
        Assert.Equal(1f, scroll.horizontalNormalizedPosition);
    }

    [Fact]
    public void A_Failed_Picture_Recorded_Twice_Keeps_The_Sprite_Cached_For_Its_Address()
    {
        Sprite picture = Sprite.Create(new Texture2D(2, 2, TextureFormat.ARGB32, false), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        // Recording null twice for one address must leave the lookup answering null.
        TClient.Instance.Add_Url_Sprite("http://pictures.example/1", null);
        TClient.Instance.Add_Url_Sprite("http://pictures.example/1", null);
        Assert.Null(TClient.Instance.Get_Url_Sprite("http://pictures.example/1"));
        // A null recorded after a good sprite does not replace it, and the lookup still returns
        // the first sprite.
        TClient.Instance.Add_Url_Sprite("http://pictures.example/2", picture);
        TClient.Instance.Add_Url_Sprite("http://pictures.example/2", null);
        Assert.Same(picture, TClient.Instance.Get_Url_Sprite("http://pictures.example/2"));
    }

    [Fact]
    public void Music_Stopped_Plays_Again_When_Asked_For_By_The_Same_Name()
    {
        // PlayMusic, StopMusic, then PlayMusic again with the same name must play. Each call gets
        // a 0.1 s frame to take effect.
        THelper.PlayMusic("bgm/title");
        Host.Step(0.1f);
        THelper.StopMusic();
        Host.Step(0.1f);
        Assert.False(THelper.isPlayMusic());
        THelper.PlayMusic("bgm/title");
        Host.Step(0.1f);
        Assert.True(THelper.isPlayMusic());
    }

    [Fact]
    public void Level_Button_Takes_Its_Level_From_Its_Name()
    {
        // These are the six children the button expects by name. Level_Text is the first Text
        // under the button, so it is the one the asserts read.
        string children = "\n  Locked_Image: RectTransform Image\n  Level_Text: RectTransform Text\n  ProFile_Image: RectTransform Image TProFile_Image"
            + "\n  Image: RectTransform Image\n  Level_Pass_CC_Text: RectTransform Text\n  Diamond_Image: RectTransform Image";
        // The trailing digits of the object's name become the level, 12 here, and a name without
        // digits gives 0.
        Assert.Equal("12", Host.Build("Level_Button12: RectTransform Image Button TLevel_Button" + children).transform.GetComponentsInChildren<Text>()[0].text);
        Assert.Equal("0", Host.Build("Bonus_Button: RectTransform Image Button TLevel_Button" + children).transform.GetComponentsInChildren<Text>()[0].text);
    }

    [Fact]
    public void Ads_Plane_Is_A_Band_Pinned_To_The_Top_While_Ads_Are_On()
    {
        // After one frame the plane under its Canvas is shown. On the 1080 by 1920 screen it spans
        // the full width in a band 108 high at the top, starting at y 1812.
        Host.Build("Canvas: RectTransform\n  Ads_Plane: RectTransform TAds_Plane");
        Host.Step(0.1f);
        GameObject plane = Host.Find("Ads_Plane");
        Assert.True(plane.activeSelf);
        Near(new Rect(0, 1920 - 108, 1080, 108), THelper.GetScreenRect(plane.GetComponent<RectTransform>()));
    }

    [Fact]
    public void Animation_Sounds_Play_And_The_Spinner_Goes_Round_Once_A_Second()
    {
        Host.Build("Main_Camera: Camera AudioListener");
        // The animator text names the two clip events at 0.2 and 0.6 s, inside the 0.9 s run; the
        // Host log must list the show sound, then the eat sound.
        Host.Build("Logo: Animator(Show=1 Play_Show_AudioClip@0.2 Play_Eat_AudioClip@0.6) TTitle_Anime_Sound(Eat_AudioClip=clip:sound/eat; Show_AudioClip=clip:sound/show)");
        Host.Run(0.9f);
        Assert.Equal(new[] { "sound sound/show", "sound sound/eat" }, Host.Log.Where(l => l.StartsWith("sound")));

        GameObject busy = Host.Build("Busy_Image: RectTransform TBusy_Image" + Spokes());
        Image[] spokes = busy.transform.GetComponentsInChildren<Image>();
        // Gives the index of the spoke with the highest red value, which the test takes as the lit
        // one.
        Func<int> brightest = () => Array.IndexOf(spokes, spokes.OrderByDescending(s => s.color.r).First());
        // Steps to 0.54 s past a whole second, whatever time earlier frames left, so the turn is
        // always sampled at the same phase: at time 3.2 the step is 1.34, reaching 4.54.
        Host.Step(1.54f - Time.time % 1f);
        int half = brightest();
        // A quarter second is a quarter turn of twelve spokes, three positions on; after the full
        // second the same spoke is lit again.
        Host.Step(0.25f);
        Assert.Equal((half + 3) % 12, brightest());
        Host.Step(0.75f);
        Assert.Equal(half, brightest());
    }

    [Fact]
    public void Client_Picture_Cache_Finds_And_Replaces_By_Address()
    {
        Sprite first = Sprite.Create(new Texture2D(2, 2, TextureFormat.ARGB32, false), new Rect(0, 0, 2, 2), Vector2.zero);
        Sprite second = Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 4, 4), Vector2.zero);
        // A unique address makes sure the first lookup meets no earlier entry.
        string url = "http://pictures.example/" + Guid.NewGuid().ToString("N");
        Assert.Null(TClient.Instance.Get_Url_Sprite(url));
        TClient.Instance.Add_Url_Sprite(url, first);
        Assert.Same(first, TClient.Instance.Get_Url_Sprite(url));
        // A second non-null sprite for the same address replaces the first, unlike a null one.
        TClient.Instance.Add_Url_Sprite(url, second);
        Assert.Same(second, TClient.Instance.Get_Url_Sprite(url));
        // Lookup matches the whole address, so a longer address misses.
        Assert.Null(TClient.Instance.Get_Url_Sprite(url + "x"));
    }

    [Fact]
    public void Helper_Time_Calls()
    {
        long now = THelper.UnixTimeNow();
        // The millisecond clock divided by 1000 must match the seconds clock within one second,
        // since the clock may tick between the two calls.
        Assert.InRange(THelper.UnixMillisecondsNow() / 1000 - now, 0, 1);
        Assert.InRange((DateTime.Now - THelper.UnixTimeStampToDateTime(now)).TotalSeconds, 0, 2);
        // The int overload takes a Unix time in seconds, and 610 s back prints as 10 minutes.
        Assert.Equal("10 minutes ago", THelper.Print_DateTime((int)(now - 610)));

        // Counts down to a future timestamp in hours, minutes and seconds, so 3661.8 s ahead
        // prints 01:01:01. A past time prints zeros, and a non-date gives a message containing not
        // recognized.
        Assert.Equal("01:01:01", THelper.Print_Waiting_Time(DateTime.Now.AddSeconds(3661.8).ToString("yyyy-MM-dd HH:mm:ss.fff")));
        Assert.Equal("00:00:00", THelper.Print_Waiting_Time(DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss")));
        Assert.Contains("not recognized", THelper.Print_Waiting_Time("soon"));
    }

    [Fact]
    public void Helper_Decodes_The_Data_Of_A_Reply_Or_Nothing()
    {
        // Returns the object under the data key, and JSON integers come back as long; no data key,
        // or a body that is not JSON, gives null.
        SimpleJson.JsonObject data = (SimpleJson.JsonObject)THelper.Decode_WWW_Data("{\"data\": {\"url\": \"http://pictures.example/1.png\", \"w\": 2}}");
        Assert.Equal(("http://pictures.example/1.png", 2L), ((string)data["url"], (long)data["w"]));
        Assert.Null(THelper.Decode_WWW_Data("{\"other\": 1}"));
        Assert.Null(THelper.Decode_WWW_Data("<html>not json"));
    }

    [Fact]
    public void Helper_Colour_And_Angle_Calls()
    {
        // Scales red, green and blue by the factor and keeps alpha, so 1, 0.5 and 0.2 at 0.5 give
        // 0.5, 0.25 and 0.1. A factor of 3 on white gives no more than white.
        Color c = THelper.Get_Larp_Color(new Color(1f, 0.5f, 0.2f, 0.7f), 0.5f);
        Assert.Equal((0.5f, 0.25f, 0.1f, 0.7f), (c.r, c.g, c.b, c.a));
        Assert.Equal(Color.white, THelper.Get_Larp_Color(Color.white, 3f));
        Assert.Equal(0.3f, THelper.SetColorAlhpa(Color.red, 0.3f).a);
        // ClampAngle wraps into the range 0 to 360: -30 gives 330, and 725 gives 5.
        Assert.Equal(330f, THelper.ClampAngle(-30f));
        Assert.Equal(5f, THelper.ClampAngle(725f));
        Assert.Equal(90f, THelper.ClampAngle(90f));
    }

    [Fact]
    public void Helper_Screen_Geometry()
    {
        Host.Build("Main_Camera: Camera\nCanvas: RectTransform\n  Form: RectTransform");
        RectTransform form = Host.Find("Form").GetComponent<RectTransform>();
        THelper.Show_Form(form);
        // With no margins the form fills the width and leaves 170 off the 1920 height at the top.
        // With 0.1 and 0.25 it is inset by 108 on each side and by 480 top and bottom, plus the
        // same 170.
        Near(new Rect(0, 0, 1080, 1920 - 170), THelper.GetScreenRect(form));
        THelper.Show_Form(form, 0.1f, 0.25f);
        Near(new Rect(108, 480, 1080 - 216, 1920 - 960 - 170), THelper.GetScreenRect(form));
        Assert.True(THelper.isVisible(Camera.main, form));
        // Moving the form 2000 to the right puts it outside the 1080-wide view.
        form.anchoredPosition = new Vector2(2000, 0);
        Assert.False(THelper.isVisible(Camera.main, form));
    }

    [Fact]
    public void Helper_Get_Component_Finds_Or_Throws()
    {
        Host.Build("Score: Text(text=\"12\")");
        Assert.Equal("12", THelper.Get_Component<Text>("Score").text);
        // The throwing form gives the same message for a missing object and for an object that
        // lacks the component; passing false returns null in both cases instead.
        Assert.Equal("Score(game object) is null !!!", Assert.Throws<Exception>(() => THelper.Get_Component<Image>("Score")).Message);
        Assert.Equal("Nobody(game object) is null !!!", Assert.Throws<Exception>(() => THelper.Get_Component<Text>("Nobody")).Message);
        Assert.Null(THelper.Get_Component<Text>("Nobody", false));
        Assert.Null(THelper.Get_Component<Image>("Score", false));
    }
}
