using UnityEngine;

/// <summary>
/// The kind of level and its clock. A normal game has no clock; time and box games count minutes and
/// seconds down.
/// </summary>
public class LevelSettings : MonoBehaviour
{
    public enum ComponentType { normalGame, timeGame, boxGame }

    public ComponentType type;

    // In the alternative variant a box game is won, not lost, when the time runs out.
    public bool boxGameAlternativeVariant;

    public float minutes;

    public float seconds;
}
