/*
 * Static helpers for grid placement: in-place shuffling, rotating and flattening 2D arrays,
 * tolerance comparisons, step rounding, and random points in ranges, on meshes or around an inner
 * box. Methods that read SceneReferenceController.SR need that singleton and the objects it
 * references to be set up first. GridSpaceSize and the shared generator are static state seen by
 * every caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SYLALIAUtilities
{
    public static float coroutineTick = 1f;
    /// <summary>
    /// Only Shuffle uses this generator; the other random picks here use UnityEngine.Random, so
    /// seeding one does not affect the other.
    /// </summary>
    private static System.Random rng = new System.Random();

    public struct Range
    {
        public int min;
        public int max;

        public int range
        {
            // The count is inclusive: Range(3,5) gives 3 values, 3 through 5.
            get { return max - min + 1; }
        }

        public Range(int aMin, int aMax)
        {
            min = aMin;
            max = aMax;
        }
    }

    public static float GridSpaceSize { get; private set; }

    public static void SetGridSpaceSize(float f)
    {
        GridSpaceSize = f;
    }

    /// <summary>
    /// Fisher-Yates in place: n walks down from the last index, and each slot swaps with a random
    /// index from 0 to n inclusive. Lists with 0 or 1 items are left unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static int[,] RotateMatrixCounterClockwise(int[,] oldMatrix)
    {
        // The dimensions swap, so a 2x3 input becomes 3x2. The old last column becomes row 0:
        // [[1,2],[3,4]] becomes [[2,4],[1,3]].
        int[,] newMatrix = new int[oldMatrix.GetLength(1), oldMatrix.GetLength(0)];
        int newColumn;
        int newRow = 0;
        for (int oldColumn = oldMatrix.GetLength(1) - 1; oldColumn >= 0; oldColumn--)
        {
            newColumn = 0;
            for (int oldRow = 0; oldRow < oldMatrix.GetLength(0); oldRow++)
            {
                newMatrix[newRow, newColumn] = oldMatrix[oldRow, oldColumn];
                newColumn++;
            }
            newRow++;
        }
        return newMatrix;
    }

    public static int[,] RotateMatrixClockwise(int[,] oldMatrix)
    {
        // Old column 0 becomes row 0, read from the bottom row up: [[1,2],[3,4]] becomes
        // [[3,1],[4,2]].
        int[,] newMatrix = new int[oldMatrix.GetLength(1), oldMatrix.GetLength(0)];
        int newColumn;
        int newRow = 0;
        for (int oldColumn = 0; oldColumn < oldMatrix.GetLength(1); oldColumn++)
        {
            newColumn = 0;
            for (int oldRow = oldMatrix.GetLength(0) - 1; oldRow >= 0; oldRow--)
            {
                newMatrix[newRow, newColumn] = oldMatrix[oldRow, oldColumn];
                newColumn++;
            }
            newRow++;
        }
        return newMatrix;
    }

    public static bool[,] RotateMatrixCounterClockwise(bool[,] oldMatrix)
    {
        bool[,] newMatrix = new bool[oldMatrix.GetLength(1), oldMatrix.GetLength(0)];
        int newColumn;
        int newRow = 0;
        for (int oldColumn = oldMatrix.GetLength(1) - 1; oldColumn >= 0; oldColumn--)
        {
            newColumn = 0;
            for (int oldRow = 0; oldRow < oldMatrix.GetLength(0); oldRow++)
            {
                newMatrix[newRow, newColumn] = oldMatrix[oldRow, oldColumn];
                newColumn++;
            }
            newRow++;
        }
        return newMatrix;
    }

    /// <summary>
    /// Starts from the last first-dimension index, so [[1,2],[3,4]] flattens to [3,4,1,2].
    /// </summary>
    public static int[] MultiToSingle(int[,] array)
    {
        int index = 0;
        int width = array.GetLength(0);
        int height = array.GetLength(1);
        int[] single = new int[width * height];
        for (int x = width - 1; x >= 0; x--)
        {
            for (int y = 0; y < height; y++)
            {
                single[index] = array[x, y];
                index++;
            }
        }
        return single;
    }

    public static bool ColliderContainsPoint(Transform ColliderTransform, Vector3 Point, bool Enabled)
    {
        Vector3 localPos = ColliderTransform.InverseTransformPoint(Point);
        // Tests against a unit cube centred on the transform, in local space; the collider's own
        // size and centre are never read. The comparisons are strict, so a point on a face counts
        // as outside. Enabled set to false always gives false.
        if (Enabled && Mathf.Abs(localPos.x) < 0.5f && Mathf.Abs(localPos.y) < 0.5f && Mathf.Abs(localPos.z) < 0.5f)
            return true;

        return false;
    }

    public static bool EqualsWithErrorMargin(float first, float second, float margin = 0.1f)
    {
        // The test is inclusive: a difference exactly equal to margin counts as equal.
        return Mathf.Abs(first - second) <= margin;
    }

    public static bool EqualsWithErrorMargin(Vector3 first, Vector3 second, float margin)
    {
        // Each axis is checked separately, not by distance: (0,0,0) and (0.1,0.1,0.1) match at
        // margin 0.1 even though they are about 0.17 apart.
        return EqualsWithErrorMargin(first.x, second.x, margin) && EqualsWithErrorMargin(first.y, second.y, margin) && EqualsWithErrorMargin(first.z, second.z, margin);
    }

    public static bool EqualsWithErrorMargin(Color first, Color second, float margin)
    {
        // Alpha is not compared.
        return EqualsWithErrorMargin(first.r, second.r, margin) && EqualsWithErrorMargin(first.g, second.g, margin) && EqualsWithErrorMargin(first.b, second.b, margin);
    }

    public static bool IsInLayerMask(GameObject obj, LayerMask layerMask)
    {
        // Layer 3 gives bit value 8; any mask containing that bit returns true.
        int objLayerMask = 1 << obj.layer;
        if ((layerMask.value & objLayerMask) > 0)
            return true;

        return false;
    }

    public static Vector3 RotateVector(Vector3 input, float degrees)
    {
        // Converts degrees to radians, then rotates about Y in the XZ plane. At 90 degrees,
        // (1,0,0) goes to about (0,0,1), the opposite turn to Quaternion.Euler(0,90,0).
        float radians = degrees * 0.017453292f;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);
        float x = input.x;
        float z = input.z;
        return new Vector3(cos * x - sin * z, input.y, sin * x + cos * z);
    }

    public static Object CreateCopyScriptableObject(Object SC)
    {
        return Object.Instantiate(SC);
    }

    public static float GetTotalDistance(List<Vector3> points)
    {
        float total = 0f;
        for (int i = 0; i < points.Count - 1; i++)
        {
            total += Vector3.Distance(points[i], points[i + 1]);
        }
        return total;
    }

    public static BuildingTypesEnum ConvertToBTE(int index)
    {
        return SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings[index].buildingModule.buildingType;
    }

    public static void DeserializeTransform(this Transform t, SerializedTransform T)
    {
        // Needs three position entries, three scale entries and four rotation entries in x,y,z,w
        // order. Position and rotation are set in world space; scale is local.
        t.position = new Vector3(T.position[0], T.position[1], T.position[2]);
        t.rotation = new Quaternion(T.rotation[0], T.rotation[1], T.rotation[2], T.rotation[3]);
        t.localScale = new Vector3(T.scale[0], T.scale[1], T.scale[2]);
    }

    public static float DistanceLineSegmentPoint(Vector3 a, Vector3 b, Vector3 p)
    {
        if (a == b)
            return Vector3.Distance(a, p);

        Vector3 ba = b - a;
        Vector3 pa = a - p;
        // Subtracts pa's projection onto ba, leaving the perpendicular offset: a=(0,0,0),
        // b=(2,0,0), p=(1,1,0) gives 1. The equality guard above avoids dividing by zero.
        return (pa - ba * (Vector3.Dot(pa, ba) / Vector3.Dot(ba, ba))).magnitude;
    }

    public static float RoundUpToNearest(float passednumber, float roundto)
    {
        if (roundto == 0f)
            return passednumber;

        // With step 5, 7 gives 10 and -7 gives -5. A step of 0 returns the input unchanged.
        return Mathf.Ceil(passednumber / roundto) * roundto;
    }

    public static float RoundDownToNearest(float passednumber, float roundto)
    {
        if (roundto == 0f)
            return passednumber;

        // With step 5, 7 gives 5 and -7 gives -10.
        return Mathf.Floor(passednumber / roundto) * roundto;
    }

    public static float RoundToNearest(float passedNumber, float roundTo)
    {
        if (roundTo == 0f)
            return passedNumber;

        // Mathf.Round sends halves to the even integer, so 7.5 and 12.5 at step 5 both give 10.
        return Mathf.Round(passedNumber / roundTo) * roundTo;
    }

    public static bool CheckIfInBlockingLayer(Vector3 position, Vector3 extents, Quaternion rotation)
    {
        // extents are half-sizes. The result is true if any collider on the blocking layers
        // overlaps the box.
        return Physics.OverlapBox(position, extents, rotation, SceneReferenceController.SR.objectPlacement.blockingObjectsLayerMask).Length != 0;
    }

    public static Vector3 GetPointUsingExclusionBounds(Bounds outer, Bounds inner)
    {
        // The int casts truncate toward zero, and inclusive ranges let neighbouring bands share
        // edge values such as inner.min.x.
        Range leftX = new Range((int)outer.min.x, (int)inner.min.x);
        Range middleX = new Range((int)inner.min.x, (int)inner.max.x);
        Range rightX = new Range((int)inner.max.x, (int)outer.max.x);
        Range topZ = new Range((int)inner.max.z, (int)outer.max.z);
        Range middleZ = new Range((int)inner.min.z, (int)inner.max.z);
        Range bottomZ = new Range((int)outer.min.z, (int)inner.min.z);

        // Choices 0 and 2 both pick a side column, so x lies outside inner's x span two times in
        // three. Choice 1 keeps x inside that span but puts z above or below it. The returned y is
        // always 0.
        int choice = Random.Range(0, 3);
        float x, z;
        if (choice == 0 || choice == 2)
        {
            x = RandomValueFromRanges(new Range[] { leftX, rightX });
            z = RandomValueFromRanges(new Range[] { topZ, middleZ, bottomZ });
        }
        else
        {
            x = RandomValueFromRanges(new Range[] { middleX });
            z = RandomValueFromRanges(new Range[] { topZ, bottomZ });
        }
        return new Vector3(x, 0f, z);
    }

    public static int RandomValueFromRanges(params Range[] ranges)
    {
        if (ranges.Length == 0)
            return 0;

        int count = 0;
        foreach (Range r in ranges)
            count += r.range;

        // Picks are weighted by range size: with Range(0,1) and Range(10,12), count is 5. sel 0
        // and 1 map to 0 and 1, and sel 2 to 4 map to 10 to 12.
        int sel = Random.Range(0, count);
        foreach (Range r in ranges)
        {
            if (sel < r.range)
                return r.min + sel;

            sel -= r.range;
        }
        throw new System.Exception("This should never happen");
    }

    public static Vector3 GetCenterOfWorld()
    {
        // Treats the terrains as a square grid of equal tiles: four tiles of size 1000 give 1000
        // on x and z. The y of that product is replaced by the sampled terrain height.
        Vector3 center = SceneReferenceController.SR.objectPlacement.terrainGridHandler.gridTerrains[0].terrainData.size * (Mathf.Sqrt(SceneReferenceController.SR.objectPlacement.terrainGridHandler.gridTerrains.Count) / 2f);
        return new Vector3(center.x, SceneReferenceController.SR.terrainUtilities.SampleTerrainHeight(center), center.z);
    }

    /// <summary>
    /// Matches are appended without clearing output, so output must already exist and its earlier
    /// contents stay.
    /// </summary>
    public static void Where<T>(this List<T> list, ref List<T> output, System.Func<T, bool> filter)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (filter(list[i]))
                output.Add(list[i]);
        }
    }

    public static void Where<T>(this System.Collections.ObjectModel.Collection<T> list, ref List<T> output, System.Func<T, bool> filter)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (filter(list[i]))
                output.Add(list[i]);
        }
    }

    public static T First<T>(List<T> list, System.Func<T, bool> filter = null)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (filter == null || filter(list[i]))
                return list[i];
        }
        // default(T) is also returned for an empty list, so a stored default value cannot be told
        // apart from no match.
        return default(T);
    }

    public static Vector3 RandomPointOnMesh(Mesh mesh)
    {
        int[] triangles = mesh.triangles;
        // Picks a triangle by index, not by area, then blends its corners with two random weights.
        // The resulting point is in the mesh's local space.
        int triangleIndex = Mathf.FloorToInt(Random.value * (triangles.Length / 3));
        Vector3 a = mesh.vertices[triangles[triangleIndex * 3]];
        Vector3 b = mesh.vertices[triangles[triangleIndex * 3 + 1]];
        Vector3 c = mesh.vertices[triangles[triangleIndex * 3 + 2]];
        return Vector3.Lerp(a, Vector3.Lerp(b, c, Random.value), Random.value);
    }

    public static Vector3 RotateVector3(Vector3 point, Quaternion rot, Vector3 pivotPoint)
    {
        // Example: point (2,0,0) turned 180 degrees about Y around pivot (1,0,0) gives (0,0,0).
        return rot * (point - pivotPoint) + pivotPoint;
    }
}
