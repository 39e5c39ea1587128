/*
 * Two int-backed enums of animation presets: a gender-neutral avatar set numbered 0 to 19, and a
 * five-value player set.
 */
namespace GameStateManagement
{
    public enum AvatarGenderNeutralAnimationPreset : int
    {
        Celebrate = 0,
        Clap = 1,
        Angry = 2,
        Confused = 3,
        Cry = 4,
        CheckHand = 5,
        LookAround = 6,
        ShiftWeight = 7,
        Laugh = 8,
        Surpise = 9,
        Yawn = 10,
        Stand0 = 11,
        Stand1 = 12,
        Stand2 = 13,
        Stand3 = 14,
        Stand4 = 15,
        Stand5 = 16,
        Stand6 = 17,
        Stand7 = 18,
        Wave = 19,
    }
    /// <summary>
    /// Celebrate, Clap and Angry have the same values as in the larger enum, but Wave is 4 here and
    /// 19 there. Casting a value from one enum to the other therefore does not keep its meaning.
    /// </summary>
    public enum PlayerAvatarPreset : int
    {
        Celebrate = 0,
        Clap = 1,
        Angry = 2,
        Idle = 3,
        Wave = 4
    }
}
