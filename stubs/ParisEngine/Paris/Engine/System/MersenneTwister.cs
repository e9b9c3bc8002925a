// Engine stand-in: MersenneTwister, a seeded random stream (MT19937) that repeats for a seed.
using System;

namespace Paris.Engine.System
{
	/// <summary>
	/// The MT19937 generator behind System.Random's interface, so a seed always gives the same
	/// draws on every machine.
	/// </summary>
	public class MersenneTwister : Random
	{
		private const int N = 624;
		private const int M = 397;
		private const uint MATRIX_A = 0x9908b0df;
		private const uint UPPER_MASK = 0x80000000;
		private const uint LOWER_MASK = 0x7fffffff;

		private uint[] state = new uint[N];
		private int index;

		public MersenneTwister(int seed)
		{
			state[0] = (uint)seed;
			for (index = 1; index < N; index++)
			{
				state[index] = (uint)(1812433253 * (state[index - 1] ^ (state[index - 1] >> 30)) + index);
			}
		}

		/// <summary>
		/// The next 32 random bits.
		/// </summary>
		public uint NextUInt()
		{
			if (index >= N)
			{
				for (int k = 0; k < N; k++)
				{
					uint y = (state[k] & UPPER_MASK) | (state[(k + 1) % N] & LOWER_MASK);
					state[k] = state[(k + M) % N] ^ (y >> 1) ^ ((y & 1) != 0 ? MATRIX_A : 0);
				}
				index = 0;
			}

			uint x = state[index++];
			x ^= x >> 11;
			x ^= (x << 7) & 0x9d2c5680;
			x ^= (x << 15) & 0xefc60000;
			x ^= x >> 18;
			return x;
		}

		protected override double Sample()
		{
			return NextUInt() * (1.0 / 4294967296.0);
		}

		public override double NextDouble()
		{
			return Sample();
		}

		public override int Next()
		{
			return (int)(NextUInt() >> 1);
		}

		public override int Next(int maxValue)
		{
			return (int)(Sample() * maxValue);
		}

		public override int Next(int minValue, int maxValue)
		{
			return minValue + (int)(Sample() * ((long)maxValue - minValue));
		}

		public override void NextBytes(byte[] buffer)
		{
			for (int i = 0; i < buffer.Length; i++)
			{
				buffer[i] = (byte)NextUInt();
			}
		}
	}
}
