// Stand-in for PHP's mt_rand, as the game server (PHP 5) draws it: MT19937 seeded as mt_srand(seed) seeds it, PHP 5's twist, and mt_rand(min, max) scaled as PHP 5 scales it, so the client rolls what the server rolls.
public class PhpMtRand
{
	const int N = 624;
	const int M = 397;

	uint[] m_State = new uint[N];
	int m_Next;					// 次に渡す状態語 (N: 先に状態を作り直す)
	int m_Index;				// シードからの取り出し数
	bool m_bSeeded;

	/// <summary>mt_srand(seed): the seed as 32 bits, the state filled from it, and the first block made at once.</summary>
	public void SetSeed(int a_Seed)
	{
		m_State[0] = (uint)a_Seed;
		for (uint i = 1; i < N; i++)
		{
			m_State[i] = 1812433253u * (m_State[i - 1] ^ (m_State[i - 1] >> 30)) + i;
		}
		Reload();
		m_Index = 0;
		m_bSeeded = true;
	}

	/// <summary>MT19937's twist as PHP before 7.1 wrote it: the magic constant goes by the low bit of u (MT19937 proper takes v's).</summary>
	static uint Twist(uint a_M, uint a_U, uint a_V)
	{
		uint mix = (a_U & 0x80000000u) | (a_V & 0x7FFFFFFFu);
		return a_M ^ (mix >> 1) ^ ((a_U & 1u) != 0 ? 0x9908B0DFu : 0u);
	}

	void Reload()
	{
		for (int i = 0; i < N; i++)
		{
			m_State[i] = Twist(m_State[(i + M) % N], m_State[i], m_State[(i + 1) % N]);
		}
		m_Next = 0;
	}

	/// <summary>The next 32-bit output (tempered). Unseeded, it seeds itself first, as PHP does, from the engine's random numbers.</summary>
	public uint uint32()
	{
		if (!m_bSeeded)
		{
			SetSeed(UnityEngine.Random.Range(0, int.MaxValue));
		}
		if (m_Next >= N)
		{
			Reload();
		}
		uint y = m_State[m_Next++];
		y ^= y >> 11;
		y ^= (y << 7) & 0x9D2C5680u;
		y ^= (y << 15) & 0xEFC60000u;
		y ^= y >> 18;
		m_Index++;
		return y;
	}

	/// <summary>mt_rand(min, max), both ends included: one output, its top 31 bits scaled onto the range as PHP 5 does.</summary>
	public int Range(int a_Min, int a_Max)
	{
		long n = uint32() >> 1;
		return a_Min + (int)(long)(((double)a_Max - a_Min + 1.0) * (n / 2147483648.0));
	}

	/// <summary>How many outputs were drawn since the seed: SetSeed and that many uint32 calls come back to here.</summary>
	public int GetIndex()
	{
		return m_Index;
	}
}
