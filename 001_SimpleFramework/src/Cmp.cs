/*
 * Compares doubles with a fixed tolerance of 0.000001, so values closer than that count as equal
 * and strict orderings need a gap larger than it.
 */
using System;

namespace SimpleFramework;

public class Cmp
{
    public const double EPSILON = 0.000001;

    public const double NEG_EPSILON = -0.000001;

    public static double Abs(double value)
    {
        // A NaN fails this test and is returned unchanged.
        if (!(value < 0.0))
        {
            return value;
        }

        return 0.0 - value;
    }

    /// <summary>
    /// Example: EQ(1.0, 1.0000005) holds because the difference 5e-7 is under the tolerance, and LT
    /// on the same pair is false.
    /// </summary>
    public static bool EQ(double a, double b)
    {
        return Math.Abs(a - b) < EPSILON;
    }

    public static bool NE(double a, double b)
    {
        return !EQ(a, b);
    }

    public static bool LT(double a, double b)
    {
        return a < b - EPSILON;
    }

    public static bool GT(double a, double b)
    {
        return a > b + EPSILON;
    }

    public static bool LE(double a, double b)
    {
        if (!(a < b))
        {
            return EQ(a, b);
        }

        return true;
    }

    public static bool GE(double a, double b)
    {
        if (!(a > b))
        {
            return EQ(a, b);
        }

        return true;
    }
}
