namespace Assets.Scripts
{
    /// <summary>
    /// Direction a shot or a dash leaves in, as the player aims it: straight ahead, up, the four
    /// diagonals, or low while crouched.
    /// </summary>
    public enum ShootDirection
    {
        Normal,
        Up,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight,
        Crouched
    }
}
