using System;

namespace QuateVia
{
    /// <summary>
    /// System.Random drawing from the MT19937 Mersenne Twister, seeded from the clock.
    /// </summary>
    public class MersenneTwister : Random
    {
        private const int N = 624, M = 397;
        private readonly uint[] mt = new uint[N];
        private int index = N;

        public MersenneTwister()
        {
            mt[0] = (uint)Environment.TickCount;
            for (int i = 1; i < N; i++)
            {
                mt[i] = (uint)(1812433253 * (mt[i - 1] ^ (mt[i - 1] >> 30)) + i);
            }
        }

        private uint NextUInt()
        {
            if (index >= N)
            {
                for (int i = 0; i < N; i++)
                {
                    uint y = (mt[i] & 0x80000000u) | (mt[(i + 1) % N] & 0x7fffffffu);
                    mt[i] = mt[(i + M) % N] ^ (y >> 1) ^ ((y & 1) * 0x9908b0dfu);
                }
                index = 0;
            }
            uint z = mt[index++];
            z ^= z >> 11;
            z ^= (z << 7) & 0x9d2c5680u;
            z ^= (z << 15) & 0xefc60000u;
            return z ^ (z >> 18);
        }

        /// <summary>
        /// Next, Next(int) and NextDouble of a derived Random all draw through this.
        /// </summary>
        protected override double Sample()
        {
            return NextUInt() / 4294967296.0;
        }
    }
}
