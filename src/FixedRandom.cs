/*
 * A seeded random source of its own, apart from UnityEngine.Random: the same seed gives the same
 * numbers (SplitMix64).
 */
public class FixedRandom
{
    private ulong _seed, state;

    public ulong seed
    {
        get { return _seed; }
        set { _seed = state = value; }
    }

    private ulong Next()
    {
        ulong z = state += 0x9E3779B97F4A7C15ul;
        z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ul;
        z = (z ^ (z >> 27)) * 0x94D049BB133111EBul;
        return z ^ (z >> 31);
    }

    // In [0, 1).
    public float value { get { return (Next() >> 40) / 16777216f; } }

    public float Range(float min, float max) { return min + value * (max - min); }

    // max exclusive; min when max <= min.
    public int Range(int min, int max) { return max <= min ? min : min + (int)(Next() % (ulong)((long)max - min)); }
}
