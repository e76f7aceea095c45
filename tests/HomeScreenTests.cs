/*
 * Runs the home-screen program through AppRun with TIZEN_WALLPAPER_HOME_SCREEN set or unset. The
 * tests check its log lines and the printed window text, including that the single full-window
 * ImageView follows the setting at start and after "wallpaper" input lines.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class HomeScreenTests
{
    /// <summary>
    /// This is the expected start of a printed window: the orientations joined with ", ", then the
    /// ImageView line indented two spaces for depth 1. Tests append the image path that should
    /// follow.
    /// </summary>
    private const string Window = "Window orientations: Landscape, LandscapeInverse, NoOrientationPreference, Portrait, PortraitInverse\n  ImageView FillToParent/FillToParent ";

    private static AppRun Start(string wallpaper) => new AppRun("001_HomeScreenApp", "HomeScreenApp", "TIZEN_WALLPAPER_HOME_SCREEN", wallpaper);

    [Fact]
    public void StartShowsOneFullWindowImageInEveryOrientation()
    {
        string output = Start("/tmp/pics/sea.jpg").End();
        Assert.Contains("I/HOMESCREEN: Program OnCreate", output);
        Assert.Contains(Window, output);
        // With no input lines the window prints once, so a single match means the window holds
        // exactly one ImageView.
        Assert.Single(Regex.Matches(output, "ImageView"));
    }

    [Fact]
    public void ScalingInfoComesFromTheDisplay()
    {
        AppRun run = Start("/tmp/pics/sea.jpg");
        // Waiting for the last scaling line keeps End from closing input before the log is
        // complete. The expected numbers are 100dp × 2 = 200px and 100sp × 2.5 = 250px.
        run.WaitFor("100sp => ");
        string output = run.End();
        foreach (string info in new[] { "ScalingFactor = 1.25", "Dpi = 320", "ScaledDpi = 400", "BaselineDpi = 160", "Density = 2", "ScaledDensity = 2.5", "100dp => 200px", "100sp => 250px" })
        {
            Assert.Contains("I/HOMESCREEN: Scalable Info: " + info + "\n", output);
        }
    }

    [Fact]
    public void WallpaperAtStartIsTheBundledDefaultOrTheSettingsImage()
    {
        string stock = Start("/opt/share/settings/Wallpapers/home_001.png").End();
        Assert.Contains("I/HOMESCREEN: *Resource*/images/default_bg.png\n", stock);
        Assert.Matches(Regex.Escape(Window) + @"/\S+/res/images/default_bg.png \(found\)", stock);
        // A real temporary file makes the printed status "found". It is deleted only after End has
        // returned.
        string image = Path.GetTempFileName();
        string other = Start(image).End();
        File.Delete(image);
        Assert.Contains("I/HOMESCREEN: " + image + "\n", other);
        Assert.Contains(Window + image + " (found)", other);
    }

    [Fact]
    public void WallpaperChangeShowsTheNewImage()
    {
        AppRun run = Start("/tmp/pics/sea.jpg");
        run.Send("wallpaper /tmp/pics/beach.png");
        string output = run.End();
        Assert.Contains("I/HOMESCREEN: /tmp/pics/beach.png\n", output);
        Assert.Contains(Window + "/tmp/pics/beach.png", output);
    }

    [Fact]
    public void UnreadableSettingIsLoggedAndALaterChangeStillShows()
    {
        // A null value unsets the variable, so reading the setting throws
        // InvalidOperationException.
        AppRun run = Start(null);
        run.Send("wallpaper /tmp/pics/beach.png");
        string output = run.End();
        Assert.Contains("E/HOMESCREEN: InvalidOperationException: ", output);
        Assert.Contains(Window + "/tmp/pics/beach.png", output);
    }
}
