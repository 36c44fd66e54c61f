/*
 * Exercises the title screen's Facebook and Google Play buttons and the gallery photo in options
 * against the test server. Environment variables name the account each platform returns. Each test
 * starts fresh with its own server, and Press clicks a button, then runs a second so the login
 * chain can finish. Assert_Guest checks the state every sign-out must return to: guest binding,
 * owner 7, profile images hidden and both buttons' login images shown.
 */
using System;
using System.IO;
using System.Reflection;
using Engine;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>The logo's Facebook and Google Play sign-in and the options' gallery photo, on their stand-ins.</summary>
public class Sign_In_Tests : IDisposable
{
    readonly WebApplication FServer;

    public Sign_In_Tests()
    {
        Fresh();
        FServer = Server();
    }

    public void Dispose() { Game.Stop(FServer); }

    static void Press(string button)
    {
        // The click must hit an active button.
        Assert.True(Host.Click(button));
        Host.Run(1f);
    }

    static void Assert_Guest()
    {
        Assert.Equal((TClient.GUESTPLAYER, string.Empty), (TClient.Instance.Binding_Account, TClient.Instance.Binding_UID));
        Assert.Equal(7, TUsers.Instance.Owner.Id);
        Assert.False(Shown("FaceBook_ProFile_Image") || Shown("Google_ProFile_Image"));
        Assert.True(Shown("FaceBook_Login_Image0") && Shown("Google_Login_Image0"));
    }

    [Fact]
    public void Facebook_Button_Logs_In_With_The_Account_And_Out_Again()
    {
        Title();
        // The account's picture is one that the server stand-in serves.
        TClient.Instance.Req_Update_ProFile("Champ", 0, new Texture2D(3, 2, TextureFormat.ARGB32, false).EncodeToPNG());
        Host.Run(0.3f);
        // The variable holds id, name and picture address split by colons; the address may contain
        // colons itself.
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb123:Joe Fist:" + TUsers.Instance.Owner.Image_Url);
        Press("FaceBook_Button");
        Assert.Equal(("FacebookPlayer", "fb123", "Joe Fist"), (TClient.Instance.Binding_Account, TClient.Instance.Binding_UID, TClient.Instance.Binding_NickName));
        // The binding keeps the Graph picture address built from the uid, and the owner becomes
        // user 10 with the account's name.
        Assert.Equal("https://graph.facebook.com/fb123/picture?width=128&height=128", TClient.Instance.Binding_Image_Url);
        Assert.Equal((10, "Joe Fist"), (TUsers.Instance.Owner.Id, TUsers.Instance.Owner.NickName));
        Assert.True(Shown("FaceBook_ProFile_Image") && Shown("FaceBook_Login_Image1"));
        Assert.False(Shown("FaceBook_Login_Image0"));
        // The Graph answers the account's picture address, and that picture is downloaded and scaled.
        Assert.Equal((100, 100), (Get<Image>("FaceBook_ProFile_Image").sprite.texture.width, Get<Image>("FaceBook_ProFile_Image").sprite.texture.height));
        Host.Click("Options_Button");
        Host.Run(0.5f);
        // The options screen shows the same picture, also 100 wide.
        Assert.Equal(100, Get<Image>("Options_Plane/ProFile_Image").sprite.texture.width);
        Host.Click("Options_Plane/Back_Button");

        // A second press on a bound Facebook button signs out to the guest; with no account
        // variable set, a press leaves the guest as it is.
        Press("FaceBook_Button");
        Assert_Guest();

        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", null);
        Press("FaceBook_Button");
        Assert_Guest();
    }

    [Fact]
    public void Google_Button_Connects_Disconnects_And_Hands_Over_To_Facebook()
    {
        Environment.SetEnvironmentVariable("GOOGLE_PLAYER", "g-55:Gina");
        Title();
        Press("Google_Button");
        Assert.Equal(("GooglePlayer", "g-55", "Gina"), (TClient.Instance.Binding_Account, TClient.Instance.Binding_UID, TClient.Instance.Binding_NickName));
        Assert.Equal("Gina", TUsers.Instance.Owner.NickName);
        Assert.True(Shown("Google_ProFile_Image") && Shown("Google_Login_Image1"));

        // Pressing again returns to the guest and also disconnects Google Play.
        Press("Google_Button");
        Assert_Guest();
        Assert.False(GooglePlayConnection.Instance.IsConnected);

        Environment.SetEnvironmentVariable("GOOGLE_PLAYER", null);
        Press("Google_Button");
        Assert_Guest();

        Environment.SetEnvironmentVariable("GOOGLE_PLAYER", "g-55:Gina");
        Press("Google_Button");
        // With Google bound, a Facebook sign-in disconnects Google Play; this account value has no
        // picture part.
        Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb123:Joe Fist");
        Press("FaceBook_Button");
        Assert.False(GooglePlayConnection.Instance.IsConnected);
        Assert.Equal(("FacebookPlayer", "Joe Fist"), (TClient.Instance.Binding_Account, TUsers.Instance.Owner.NickName));
    }

    [Fact]
    public void A_Restart_Logs_In_Again_With_The_Kept_Binding()
    {
        Environment.SetEnvironmentVariable("GOOGLE_PLAYER", "g-55:Gina");
        Title();
        Press("Google_Button");
        int gina = TUsers.Instance.Owner.Id;

        // Restart keeps the settings file, so the stored Binding_Account brings back the Google
        // connection and the same owner without any press.
        Restart();
        Assert.Equal("GooglePlayer", PlayerPrefs.GetString("Binding_Account"));
        Assert.True(GooglePlayConnection.Instance.IsConnected);
        Assert.Equal(gina, TUsers.Instance.Owner.Id);
        Assert.True(Shown("Google_ProFile_Image"));
    }

    /// <summary>
    /// Counts the delegates on AndroidCamera's non-public OnImagePicked field; the test expects
    /// exactly one after repeated taps.
    /// </summary>
    static int Picked_Handlers()
    {
        FieldInfo f = typeof(AndroidCamera).GetField("OnImagePicked", BindingFlags.Instance | BindingFlags.NonPublic);
        return ((Delegate)f.GetValue(SA_Singleton<AndroidCamera>.Instance)).GetInvocationList().Length;
    }

    [Fact]
    public void A_Gallery_Photo_Is_Cut_To_128_Sent_As_JPG_And_Shown_From_The_Server()
    {
        Title();
        Host.Click("Options_Button");
        Host.Run(0.3f);
        Sprite before = Get<Image>("Options_Plane/ProFile_Image").sprite;
        Host.Click("Options_Plane/ProFile_Image");
        Host.Run(0.3f);
        // With GALLERY_PICTURE unset, the tap picks nothing, and the sprite stays the same object.
        Assert.Same(before, Get<Image>("Options_Plane/ProFile_Image").sprite);
        Assert.Equal(1, Picked_Handlers());

        // 64x128: blue bottom quarter, red top quarter; cut to 128x128 only the green middle stays.
        Texture2D photo = new Texture2D(64, 128, TextureFormat.ARGB32, false);
        // Rows below 32 are blue, rows 96 and above are red, and the 64 rows in between are green.
        for (int y = 0; y < 128; y++)
            for (int x = 0; x < 64; x++) photo.SetPixel(x, y, y < 32 ? new Color(0, 0, 1) : y >= 96 ? Color.red : Color.green);
        string file = Path.Combine(Path.GetTempPath(), "photo-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(file, photo.EncodeToPNG());
        Environment.SetEnvironmentVariable("GALLERY_PICTURE", file);
        Host.Click("Options_Plane/ProFile_Image");
        // A square cut of the 64 by 128 photo keeps rows 32 to 95, which are all green, so the
        // samples 2% from the bottom and the top are green after scaling to 128.
        Texture2D cut = Get<Image>("Options_Plane/ProFile_Image").sprite.texture;
        Assert.Equal((128, 128), (cut.width, cut.height));
        Assert.Equal(Color.green, cut.GetPixelBilinear(0.5f, 0.02f));
        Assert.Equal(Color.green, cut.GetPixelBilinear(0.5f, 0.98f));
        Assert.Equal(1, Picked_Handlers());

        Host.Run(0.3f);
        WWW sent = new WWW(TUsers.Instance.Owner.Image_Url);
        // Fetching the owner's new Image_Url returns the uploaded bytes, and FF D8 is the JPEG
        // start marker.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { sent.bytes[0], sent.bytes[1] });
        Host.Click("Options_Plane/Back_Button");
        Host.Click("Options_Button");
        Host.Run(0.3f);
        // Reopening options shows the picture at width 100, as downloaded pictures are, not the
        // 128 cut.
        Assert.Equal(100, Get<Image>("Options_Plane/ProFile_Image").sprite.texture.width);

        // Without an owner no photo is picked.
        TUsers.Instance.Owner = null;
        Host.Click("Options_Plane/Back_Button");
        Host.Click("Options_Button");
        Host.Run(0.3f);
        Assert.False(Host.Click("Options_Plane/ProFile_Image"));
    }
}
