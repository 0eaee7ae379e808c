/*
 * Two fixed value lists for content views: one steps from 0 to 200 in tens, the other covers 0 to
 * 100 with finer steps at the low end.
 */
namespace BRATAZO.Dalie64PlugIn
{
    /// <summary>
    /// Twenty-one members; each member's number equals the value in its name, so casting to int
    /// gives that number directly.
    /// </summary>
    public enum TimeSpanEnum
    {
        TimeSpan0 = 0,
        TimeSpan10 = 10,
        TimeSpan20 = 20,
        TimeSpan30 = 30,
        TimeSpan40 = 40,
        TimeSpan50 = 50,
        TimeSpan60 = 60,
        TimeSpan70 = 70,
        TimeSpan80 = 80,
        TimeSpan90 = 90,
        TimeSpan100 = 100,
        TimeSpan110 = 110,
        TimeSpan120 = 120,
        TimeSpan130 = 130,
        TimeSpan140 = 140,
        TimeSpan150 = 150,
        TimeSpan160 = 160,
        TimeSpan170 = 170,
        TimeSpan180 = 180,
        TimeSpan190 = 190,
        TimeSpan200 = 200
    }

    /// <summary>
    /// Single steps from 0 to 10, then steps of five up to 100, 29 members in all; each numeric
    /// value matches its name.
    /// </summary>
    public enum ItemValueEnum
    {
        Percent0 = 0,
        Percent1 = 1,
        Percent2 = 2,
        Percent3 = 3,
        Percent4 = 4,
        Percent5 = 5,
        Percent6 = 6,
        Percent7 = 7,
        Percent8 = 8,
        Percent9 = 9,
        Percent10 = 10,
        Percent15 = 15,
        Percent20 = 20,
        Percent25 = 25,
        Percent30 = 30,
        Percent35 = 35,
        Percent40 = 40,
        Percent45 = 45,
        Percent50 = 50,
        Percent55 = 55,
        Percent60 = 60,
        Percent65 = 65,
        Percent70 = 70,
        Percent75 = 75,
        Percent80 = 80,
        Percent85 = 85,
        Percent90 = 90,
        Percent95 = 95,
        Percent100 = 100
    }
}
