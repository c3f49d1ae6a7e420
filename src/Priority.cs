/*
 * Three priorities whose values rise with rank: Low is 0, Medium 1 and High 2.
 */
using UnityEngine;

public enum Priority { Low, Medium, High }
