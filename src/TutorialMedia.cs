/*
 * Serializable tutorial media entry: a VideoClip, a Sprite and a smallVideo flag.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

[Serializable]
public struct TutorialMedia
{
    public VideoClip videoClip;
    public bool smallVideo;
    public Sprite sprite;
}
