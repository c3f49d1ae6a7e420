/*
 * An empty MonoBehaviour with no fields or methods, so attaching it changes nothing.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalisationController : MonoBehaviour
{
}
