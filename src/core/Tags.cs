/*
 * Holds the tag strings that objects are matched against, so code can compare tags through named
 * constants instead of literals. Most block tags repeat the BlockTypes names as text.
 */
namespace core
{
    public static class Tags
    {
        /// <summary>
        /// MainCamera is Unity's built-in tag for the main camera, the one Camera.main finds.
        /// </summary>
        public const string Camera = "MainCamera";
        public const string Player = "Player";
        public const string GameController = "GameController";
        public const string BlockNormal = "Normal";
        public const string BlockWallJumpable = "WallJumpable";
        public const string BlockWater = "Water";
        public const string BlockMagnetic = "MagneticFieldRegion";
        public const string BlockFans = "FansRegion";
        public const string BlockZipLinePoint = "ZipLinePoint";
        public const string BlockZipLineContainer = "ZipLineContainer";
        public const string BlockZipLinePiece = "ZipLinePiece";
        public const string Star = "Star";
        public const string Room = "Room";
        public const string StarSpawner = "StarSpawner";
        public const string EndGenerator = "EndGenerator";
        public const string Background1 = "Background1";
        public const string Background2 = "Background2";
    }
}
