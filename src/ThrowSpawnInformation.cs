/*
 * Records the spawn position, rotation and force of each object in a throw in three parallel
 * lists, which AddSpawnInfo keeps the same length. The last entry is read back as the bomb's
 * values and every earlier one as a jack's. ReusableString prints the data as C# source for the
 * float-array constructor, which reads it back in groups of ten floats.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ThrowSpawnInformation
{

    private List<Vector3> spawnPositions { get; set; }
    private List<Quaternion> spawnRotations { get; set; }
    private List<Vector3> spawnForces { get; set; }

    public string ReusableString
    {
        get
        {
            var toReturn = new StringBuilder();
            toReturn.Append(@"new ThrowSpawnInformation( new float[] {
");
            // Stops at the shortest list. Each line holds one entry as three position, four
            // rotation and three force values.
            for (int i = 0; i < spawnPositions.Count && i < spawnRotations.Count && i < spawnForces.Count; i++)
            {
                toReturn.Append("\t");
                commaSeparatedList(ref toReturn,
                    spawnPositions[i].x,
                    spawnPositions[i].y,
                    spawnPositions[i].z,
                    spawnRotations[i].x,
                    spawnRotations[i].y,
                    spawnRotations[i].z,
                    spawnRotations[i].w,
                    spawnForces[i].x,
                    spawnForces[i].y,
                    spawnForces[i].z);
                toReturn.AppendLine();
            }
            toReturn.AppendLine("}),");
            return toReturn.ToString();
        }
    }

    private void commaSeparatedList(ref StringBuilder builder, params float[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // Appends the float text of the invariant culture, so the source parses whatever the
            // device's culture.
            builder.Append(points[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Every value, the last one included, ends in "f,", which C# accepts as a trailing
            // comma in an array initializer.
            builder.Append("f,");
        }
    }

    public ThrowSpawnInformation()
    {
        spawnPositions = new List<Vector3>();
        spawnRotations = new List<Quaternion>();
        spawnForces = new List<Vector3>();
    }

    public ThrowSpawnInformation(params float[] points) : this()
    {
        // Reads whole groups of ten floats and ignores a trailing partial group. With 25 floats, i
        // takes 0 and 10, then 20 fails the test 20 < 16, giving two entries.
        for (int i = 0; i < points.Length - 9; i += 10)
        {
            var position = new Vector3(points[i], points[i + 1], points[i + 2]);
            var rotation = new Quaternion(points[i + 3], points[i + 4], points[i + 5], points[i + 6]);
            var force = new Vector3(points[i + 7], points[i + 8], points[i + 9]);
            AddSpawnInfo(position, rotation, force);
        }
    }

    public void AddSpawnInfo(Vector3 position, Quaternion rotation, Vector3 force)
    {
        spawnPositions.Add(position);
        spawnRotations.Add(rotation);
        spawnForces.Add(force);
    }

    public List<Vector3> JackSpawnPositions
    {
        get
        {
            // Returns all entries but the last, which is the bomb's. It needs at least one entry,
            // because an empty list gives a count of -1 and GetRange throws.
            return spawnPositions.GetRange(0, spawnPositions.Count - 1);
        }
    }

    public List<Quaternion> JackSpawnRotations
    {
        get
        {
            return spawnRotations.GetRange(0, spawnRotations.Count - 1);
        }
    }

    public List<Vector3> JackSpawnForces
    {
        get
        {
            return spawnForces.GetRange(0, spawnForces.Count - 1);
        }
    }

    public Vector3 BombSpawnPosition
    {
        get
        {
            // Returns the last entry; throws on an empty list.
            return spawnPositions[spawnPositions.Count - 1];
        }
    }

    public Quaternion BombSpawnRotation
    {
        get
        {
            return spawnRotations[spawnRotations.Count - 1];
        }
    }

    public Vector3 BombSpawnForce
    {
        get
        {
            return spawnForces[spawnForces.Count - 1];
        }
    }
}
