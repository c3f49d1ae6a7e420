/*
 * Records a placed piece with an integer type, optionally tied to a spline computer, its length
 * and its index. With a spline, position and slope are read from its world-space points; without
 * one, Position falls back to the piece's transform.
 */
using System;
using UnityEngine;

using Dreamteck.Splines;

[Serializable]
public class Segment
{
    [SerializeField]
    GameObject _piece;
    private SplineComputer _splineComputer;
    public int Type { get; private set; }
    public int SplineIndex { get; private set;}
    public GameObject Piece
    {
        get => _piece;
        private set => _piece = value;
    }

    public float SplineLength { get; private set; }

    public Segment(int _type, GameObject _piece)
    {
        Type = _type;
        Piece = _piece;
    }

    public Segment(int _type, GameObject _piece, SplineComputer splineComputer, float splineLength, int splineIndex) : this(_type, _piece)
    {
        _splineComputer = splineComputer;
        SplineIndex = splineIndex;
        SplineLength = splineLength;
    }

    public Vector3 Position()
    {
        if (_splineComputer != null)
        {
            return _splineComputer.GetPoint(3, SplineComputer.Space.World).position;
        }
        return Piece.transform.position;
    }

    public float GetSlopeAngle()
    {
        // Needs the spline constructor. Returns the angle in degrees between the step from point 2
        // to point 1 and its flat projection; for example, a rise of 3 over a run of 4 gives about
        // 36.87.
        var firstNode = _splineComputer.GetPoint(1, SplineComputer.Space.World).position;
        var secondNode = _splineComputer.GetPoint(2, SplineComputer.Space.World).position;

        var currentAngleNormalVector = firstNode - secondNode;
        var normalSurfaceVector = new Vector3(firstNode.x, 0, firstNode.z) - new Vector3(secondNode.x, 0, secondNode.z);

        return Vector3.Angle(currentAngleNormalVector, normalSurfaceVector);
    }

    public Segment Copy()
    {
        // Makes a new Segment that shares the same piece object and spline computer.
        if (_splineComputer != null)
        {
            return new Segment(Type, Piece, _splineComputer, SplineLength, SplineIndex);
        }
        return new Segment(Type, Piece);
    }
}
