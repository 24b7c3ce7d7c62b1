/*
 * Generates pseudo-random numbers with a 32-bit linear congruential generator, seeded from the
 * clock or a given value.
 */
#region Using Directives
using UnityEngine;
using System;
using com.belvaro;
#endregion

public class RandGen
{
    private UInt32 mSeed;

    public RandGen()
    {
        mSeed = (UInt32)DateTime.Now.Ticks;
    }

    public RandGen(UInt32 seed)
    {
        mSeed = seed;
    }

    public static UInt32 GenerateSeed()
    {
        return (UInt32)DateTime.Now.Ticks;
    }

    //http://en.wikipedia.org/wiki/Linear_congruential_generator
    public UInt32 Next()
    {
        // The 64-bit product is truncated to 32 bits, and the top 16 bits are returned (0 to
        // 65535). Seed 0 gives state 1013904223 and returns 15470.
        UInt64 val = mSeed;
        val = (val * 1664525 + 1013904223);
        mSeed = (UInt32)val;
        return mSeed >> 16;
    }

    public int Next(int mod)
    {
        return (int)Math.Abs(Next() % mod);
    }

    public UInt32 Seed
    {
        get { return mSeed; }
    }
}
