using UnityEngine;

/// <summary>
/// Where a throw's jacks and bomb start: the jacks spread around the spawn position, pushed
/// outwards, and the bomb last, in the middle (the order ThrowSpawnInformation reads).
/// </summary>
public static class SpawnOptions
{
    /// <summary>
    /// Distance from the spawn position at which the jacks start, for a spread of 1.
    /// </summary>
    private const float JACK_RADIUS = 0.3f;

    /// <summary>
    /// The outward push given to each jack, for a spread of 1.
    /// </summary>
    private const float JACK_FORCE = 40f;

    /// <summary>
    /// Jacks go round the spawn position evenly, or at random angles, distances and turns when
    /// randomize is set; spread scales how far out they start and how hard they are pushed.
    /// </summary>
    public static ThrowSpawnInformation GetRandomSpawnLocation(bool randomize, short jackCount, Vector3 spawnPosition, int spread)
    {
        ThrowSpawnInformation spawnInfo = new ThrowSpawnInformation();
        for (int i = 0; i < jackCount; i++)
        {
            float angle = randomize ? Random.Range(0f, 360f) : 360f * i / jackCount;
            float distance = JACK_RADIUS * spread * (randomize ? Random.Range(0.5f, 1f) : 1f);
            Quaternion turn = Quaternion.Euler(new Vector3(0, angle, 0));
            Vector3 outwards = turn * Vector3.forward;
            Quaternion rotation = randomize ? Quaternion.Euler(new Vector3(Random.Range(0f, 360f), angle, Random.Range(0f, 360f))) : turn;
            spawnInfo.AddSpawnInfo(spawnPosition + outwards * distance, rotation, outwards * (JACK_FORCE * spread));
        }
        spawnInfo.AddSpawnInfo(spawnPosition, Quaternion.identity, Vector3.zero);
        return spawnInfo;
    }
}
