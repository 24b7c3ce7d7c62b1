using System;

namespace com.belvaro
{
    /// <summary>
    /// The game's seeded random numbers (xorshift): the same seed gives the same game.
    /// </summary>
    public class QualeniaRandom
    {
        private uint mState;

        public QualeniaRandom() : this(GenerateRandomSeed())
        {
        }

        public QualeniaRandom(int seed)
        {
            mState = (uint)seed * 2654435761u + 0x9E3779B9u;
            if (mState == 0)
            {
                mState = 1;
            }
        }

        public static int GenerateRandomSeed()
        {
            return (int)(DateTime.Now.Ticks & 0x7FFFFFFF);
        }

        public uint NextUInt()
        {
            mState ^= mState << 13;
            mState ^= mState >> 17;
            mState ^= mState << 5;
            return mState;
        }

        /// <summary>
        /// From 0 up to max (exclusive).
        /// </summary>
        public int Next(int max)
        {
            return max <= 0 ? 0 : (int)(NextUInt() % (uint)max);
        }

        public int Next(int min, int max)
        {
            return min + Next(max - min);
        }
    }
}
