/*
 * Checks THelper's formatting calls against exact expected strings: relative times, ordinal ranks,
 * short K/M/G numbers, chip amounts, timers, address and email checks, an MD5 digest and hex
 * colours. Each Fact calls the static helpers directly, with no scene or server.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>THelper's calls that turn values into what the screens print.</summary>
public class Helper_Tests
{
    /// <summary>
    /// Builds a moment that lies the given span in the past, so a negative span gives a future
    /// time, which the first assertion expects printed as Now.
    /// </summary>
    static string Ago(TimeSpan span) { return THelper.Print_DateTime(DateTime.Now - span); }

    [Fact]
    public void Print_DateTime_Tells_How_Long_Ago()
    {
        Assert.Equal("Now", Ago(TimeSpan.FromMinutes(-5)));
        Assert.Equal("30 seconds ago", Ago(TimeSpan.FromSeconds(30.2)));
        Assert.Equal("a minute ago", Ago(TimeSpan.FromSeconds(90)));
        Assert.Equal("10 minutes ago", Ago(TimeSpan.FromMinutes(10.1)));
        Assert.Equal("an hour ago", Ago(TimeSpan.FromMinutes(60)));
        Assert.Equal("5 hours ago", Ago(TimeSpan.FromHours(5.1)));
        Assert.Equal("yesterday", Ago(TimeSpan.FromHours(30)));
        Assert.Equal("2 days ago", Ago(TimeSpan.FromHours(50)));
        // A date years in the past is printed as a full timestamp rather than as relative text.
        DateTime old = new DateTime(2020, 3, 8, 15, 4, 5);
        Assert.Equal("2020/03/08 15:04:05", THelper.Print_DateTime(old));

        // The string overload parses a timestamp in this format and prints it like the DateTime
        // overload, while an unparsable string gives an empty result.
        Assert.Equal("3 hours ago", THelper.Print_DateTime(DateTime.Now.AddHours(-3.2).ToString("yyyy-MM-dd HH:mm:ss")));
        Assert.Equal(string.Empty, THelper.Print_DateTime("not a date"));
    }

    [Fact]
    public void Ranks_Print_As_Ordinals()
    {
        Assert.Equal("1st", THelper.Print_Rank(1));
        Assert.Equal("3rd", THelper.Print_Rank(3));
        Assert.Equal("9th", THelper.Print_Rank(9));
        // Print_Rank gives ordinals only for 1 to 9; from 10 on it prints a hash before the
        // number, and 0 prints a fixed text.
        Assert.Equal("#10", THelper.Print_Rank(10));
        Assert.Equal("無紀錄", THelper.Print_Rank(0));

        // Get_Rank_String differs for the same inputs: 0 gives two dashes, and 12 still prints as
        // an ordinal.
        Assert.Equal("--", THelper.Get_Rank_String(0));
        Assert.Equal("2nd", THelper.Get_Rank_String(2));
        Assert.Equal("12th", THelper.Get_Rank_String(12));
    }

    [Fact]
    public void Numbers_Print_Short_With_K_M_And_G()
    {
        Assert.Equal("999", THelper.Print_KM_Number(999));
        Assert.Equal("1.5K", THelper.Print_KM_Number(1500));
        Assert.Equal("2.25M", THelper.Print_KM_Number(2250000));
        Assert.Equal("3G", THelper.Print_KM_Number(3000000000L));

        // Print_Chip puts a dollar sign before the shortened number and keeps the minus in front
        // of the dollar sign.
        Assert.Equal("$12K", THelper.Print_Chip(12000));
        Assert.Equal("-$500", THelper.Print_Chip(-500));

        // Print_Win_Chip spells the sign with a space, groups thousands with commas and does not
        // shorten.
        Assert.Equal("$ 0", THelper.Print_Win_Chip(0));
        Assert.Equal("+ $1,234", THelper.Print_Win_Chip(1234));
        Assert.Equal("- $56", THelper.Print_Win_Chip(-56));
    }

    [Fact]
    public void Timers_Print_Minutes_Seconds_And_Hours()
    {
        // 65.5 seconds prints as minutes, seconds and hundredths; Print_Hour_Time clamps a
        // negative to zero, and 36 hours prints as days with one decimal.
        Assert.Equal("01:05.50", THelper.Print_Timer(65.5f));
        Assert.Equal("00:00:00", THelper.Print_Hour_Time(-1));
        Assert.Equal("01:01:01", THelper.Print_Hour_Time(3661));
        Assert.Equal("1.5天", THelper.Print_Hour_Time(60 * 60 * 36));
    }

    [Fact]
    public void Addresses_Hashes_And_Colours()
    {
        Assert.True(THelper.IsUrl("https://graph.example.com/12/picture"));
        Assert.False(THelper.IsUrl("Default"));
        Assert.False(THelper.IsUrl(null));
        Assert.True(THelper.IsEmail("boxer_1@mail.example.com"));
        Assert.False(THelper.IsEmail("boxer@"));

        // Expects the lowercase hex form of the MD5 digest of abc.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", THelper.MD5Hash("abc"));

        Color c = THelper.HexToColor("FF8000");
        Assert.Equal((1f, 128 / 255f, 0f, 1f), (c.r, c.g, c.b, c.a));
        Assert.Equal("FF8000", THelper.ColorToHex(c));
    }
}
