/// <summary>
/// Random numbers drawn from a hash of the player, a name hash and a progress value: the same
/// three give the same sequence on every run.
/// </summary>
public class HashRandom
{
    private readonly uint playerId;
    private uint state;

    public HashRandom(int playerId, int nameHash, int progress)
    {
        this.playerId = (uint)playerId;
        Reset(nameHash, progress);
    }

    /// <summary>Starts the sequence of the same player with another name hash and progress.</summary>
    public void Reset(int nameHash, int progress)
    {
        state = Hash(Hash(playerId, (uint)nameHash), (uint)progress);
    }

    /// <summary>The next value, 0 to 1.</summary>
    public float Value()
    {
        state = Hash(state, 0x9E3779B9u);
        return (state >> 8) / 16777215f;
    }

    /// <summary>The next whole number from min up to, not including, maxExclusive.</summary>
    public int Range(int min, int maxExclusive)
    {
        if (maxExclusive <= min) return min;
        return min + System.Math.Min((int)(Value() * (maxExclusive - min)), maxExclusive - min - 1);
    }

    static uint Hash(uint a, uint b)
    {
        uint h = a ^ (b + 0x9E3779B9u + (a << 6) + (a >> 2));
        h ^= h >> 16;
        h *= 0x7FEB352Du;
        h ^= h >> 15;
        h *= 0x846CA68Bu;
        return h ^ (h >> 16);
    }
}
