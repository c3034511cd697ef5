namespace Assets.Scripts.Logic
{
    /// <summary>
    /// Values shared by the stage logic.
    /// </summary>
    public static class LogicHelpers
    {
        /// <summary>
        /// One tile of the map in world units, the same as MainGameScript2.TILE_SIZE.
        /// </summary>
        public const float SIXTEEN_PIXELS = 16f;
    }
}
